namespace Game.Context.DataCommunication
{
	/// <summary>
	/// 扩容类型
	/// </summary>
	public enum LIMIT_EXPAND_TYPE
	{
		EQUIPMENT		= 0,	// 装备
		HERO			= 1,	// 英雄
		FRIEND			= 2,	// 好友
		TEAM			= 3,	// 小队
		/// <summary>
		/// MAX is 4, one past TEAM; expandable kinds are 0 to 3.
		/// </summary>
		MAX				= 4,
	}
}
