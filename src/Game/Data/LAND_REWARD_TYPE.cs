namespace Game.Data
{
	/// <summary>
	/// 匿名登陆奖励
	/// </summary>
	public enum LAND_REWARD_TYPE
	{
		/// <summary>
		/// Matches ACTIVITY_REWARD_TYPE value for value, COIN 0 to FRIENDPOINT 10.
		/// </summary>
		COIN				= 0,	// 金币
		DIAMOND				= 1,	// 钻石
		RAIDKEY				= 2,	// 扫荡
		HERO				= 3,	// 英雄
		EQUIPMENT			= 4,	// 装备
		RANDHERO			= 5,	// 随机英雄
		RANDEQUIPMENT		= 6,	// 随机装备
		LOWLVCARD			= 7,	// 初级卡
		MEDIUMLVCARD		= 8,	// 中级卡
		HIGHLVCARD			= 9,	// 高级卡
		FRIENDPOINT			= 10,	// 友情值
	}
}
