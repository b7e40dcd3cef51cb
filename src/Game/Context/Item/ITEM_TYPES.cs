namespace Game.Context.Item
{
	/// <summary>
	/// 物品类型
	/// </summary>
	public enum ITEM_TYPES
	{
		HERO	= 0,	// 英雄
		EQUIPMENT,		// 装备
		TASK,			// 任务
		MAIL,			// 邮件
		TEAM,			// 小队
		FRIEND,			// 友情
		/// <summary>
		/// MAX is implicitly 6, one past FRIEND.
		/// </summary>
		MAX
	}
}
