namespace Game.Context.Notify
{
	/// <summary>
	/// 系统子事件类型
	/// </summary>
	public enum NOTIFY_SYSTEM_SUBEVENT
	{
		SYSTEM_EVENT_NONE	= 0,	// 无效系统事件
		SYSTEM_EVENT_NOTIFY	= 1,	// 通知类
		SYSTEM_EVENT_SPECIAL= 2,	// 特殊属性需要特定处理的
		ESYS_EVENT_CLOSEACT	= 3,	// 关闭活动
		ESYS_EVENT_NOSPEACK	= 4,	// 只是在聊天框显示右边，不会播放语音
		/// <summary>
		/// MAX is 5, one past ESYS_EVENT_NOSPEACK; real subevents are 1 to 4.
		/// </summary>
		SYSTEM_EVENT_MAX	= 5,		
	}
}
