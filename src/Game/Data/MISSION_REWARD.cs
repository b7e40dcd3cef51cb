namespace Game.Data
{
	/// <summary>
	/// 任务奖励类型
	/// </summary>
	public enum MISSION_REWARD
	{
		/// <summary>
		/// Values run 1 to 14, with no 0 and no MAX member.
		/// </summary>
		GOLD		= 1,	// 金币
		DIAMONDS	= 2,	// 钻石
		KEY			= 3,	// 扫荡券
		HERO		= 4,	// 英雄
		EQUIPMENT	= 5,	// 装备
		RAND_HERO	= 6,	// 随机英雄
		RAND_EQUIPMENT = 7,	// 随机装备
		LVCARD1		= 8,	// 1级招募卡
		LVCARD2		= 9,	// 2级招募卡
		LVCARD3		= 10,	// 3级招募卡
		FRIEND_SHIP = 11,	// 友情点
		HERO_FRAG	= 12,	// 英雄碎片
		EQUIP_FRAG	= 13,	// 装备碎片
		KNIFE_MONEY	= 14,	// 刀币
	}
}
