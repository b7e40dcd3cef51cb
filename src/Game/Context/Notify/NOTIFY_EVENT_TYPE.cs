namespace Game.Context.Notify
{
	/// <summary>
	/// 推送事件类型
	/// </summary>
	public enum NOTIFY_EVENT_TYPE
	{
		EVENT_TYPE_NONE		= 0,		// 无效类型
		EVENT_TYPE_SYSTEM	= 1,		// 系统事件
		EVENT_TYPE_SELF		= 2,		// 自己的事情
		EVENT_TYPE_FRIEND	= 3,		// 好友事件
		/// <summary>
		/// EVENT_TYPE_MAX is 4, one past FRIEND; NONE at 0 is no event.
		/// </summary>
		EVENT_TYPE_MAX		= 4,		
	}
}
