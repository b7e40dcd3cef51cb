namespace Game.Data
{
	/// <summary>
	/// 竞技场奖励
	/// </summary>
	public enum PRIZE_REWARD
	{
		/// <summary>
		/// NONE is 0, so a zeroed reward means no reward.
		/// </summary>
		NONE			= 0,	// 没有奖励
		COIN			= 1,	// 金币
		DIAMOND			= 2,	// 钻石
		HONOR			= 3,	// 荣耀
		RAND_HERO		= 4,	// 随机英雄
		RAND_EQUIP		= 5,	// 随机装备
		HERO			= 6,	// 英雄
		EQUIP			= 7,	// 装备
		RANK_SUITE		= 8,	// 排行奖励组
		MAX				= 9,	// 上限
	}
}
