namespace Game.Data
{
	public enum ITEM_TYPE
	{
		/// <summary>
		/// Starts at 1, so 0 is not an item type.
		/// </summary>
		MONEY			= 1,	//金钱
		CRYSTAL			= 2,	//钻石
		KEY				= 3,	//扫荡卷
		FRIEND_POINT	= 4,	//友情卷
		ENDLESS_SCORE	= 5,	//末日积分
		FRESH_SCORE		= 6,	//新手积分
		EXPORT_SCORE	= 7,	//出口积分
		WORLD_BOSS_SCORE = 8,	//世界boss积分
		ACTOR			= 9,	//角色
		EQUIP			= 10,	//装备
	}
}
