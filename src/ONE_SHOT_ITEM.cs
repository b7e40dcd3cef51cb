public enum ONE_SHOT_ITEM
{
	INVALID 	= 0x0000,	//无效

	/// <summary>
	/// Each item is its own bit, so a set combines by OR: AUTOCAST|SKIP is 0x0009.
	/// </summary>
	AUTOCAST 	= 0x0001,	//自动施法
	ATTACKBUFF 	= 0x0002,	//攻击提升
	DEFENSEBUFF = 0x0004,	//防御提升
	SKIP		= 0x0008,	//扫荡
	ADDHELPTIME	= 0X0010,	//延长支援时间
	RAND_ATT1	= 0X0020,	//普通1的伤害随机增加
	RAND_DEF1	= 0X0040,	//普通1的伤害随机降低
	RAND_ATT2	= 0X0080,	//普通2的伤害随机增加
	RAND_DEF2	= 0X0100,	//普通2的伤害随机降低
	FRIENDHELP  = 0X0200,	//好友支援
	RAND_F1     = 0X0400,	//箱子必出的随机道具
	RAND_HP2    = 0X0800,	//普通2的生命随机增加
}
