/// <summary>
/// 战利品类型
/// </summary>
public enum LOOT_TYPE
{
	/// <summary>
	/// LT_NONE is 0, so a zero-initialised loot field reads as no loot.
	/// </summary>
	LT_NONE			= 0,	// 无
	LT_SILVER 		= 1,	// 银币
	LT_EQUIPMENT	= 2,	// 装备
	LT_HERO			= 3,	// 英雄
	LT_LEVELCARD1	= 4,	// 低级招募卡
	LT_LEVELCARD2	= 5,	// 中级招募卡
	LT_LEVELCARD3	= 6,	// 高级招募卡
	LT_EQUIPMENTFRAG = 7,	// 装备碎片
}
