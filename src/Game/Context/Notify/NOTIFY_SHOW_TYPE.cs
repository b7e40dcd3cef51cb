namespace Game.Context.Notify
{
	/// <summary>
	/// 推送显示类型
	/// </summary>
	public enum NOTIFY_SHOW_TYPE
	{
		NOTIFY_SHOW_NONE	= 0,	// 不显示
		/// <summary>
		/// CHAT, RUN and POP use separate bits 1, 2 and 4; 3 has no member.
		/// </summary>
		NOTIFY_SHOW_CHAT	= 1,	// 聊天栏
		NOTIFY_SHOW_RUN		= 2,	// 跑马灯
		NOTIFY_SHOW_POP		= 4,	// 弹框
		NOTIFY_SHOW_MAX		= 5,	
	}
}
