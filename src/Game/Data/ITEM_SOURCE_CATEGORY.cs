namespace Game.Data
{
	public enum ITEM_SOURCE_CATEGORY
	{
		/// <summary>
		/// Starts at 1; a zeroed source category matches no member.
		/// </summary>
		COMPOSITE		= 1,	//合成
		DROP			= 2,	//掉落
		ENDLESS_REWARD	= 3,	//末日奖励
		FRESH_REWARD	= 4,	//新手奖励
		EXPORT_REWARD	= 5,	//出口奖励
		WORLD_BOSS_REWARD = 6,	//世界boss奖励
		GAMBLE			= 7,	//招募
		SPECIAL_GAMBLE	= 8,	//特殊招募
    }
}
