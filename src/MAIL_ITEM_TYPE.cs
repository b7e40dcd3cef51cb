/// <summary>
/// 邮件奖品项类型
/// </summary>
public enum MAIL_ITEM_TYPE
{
	MONEY				= 0,	// 货币
	SPECIFYHERO			= 1,	// 指定英雄
	RANDHERO			= 2,	// 随机英雄
	SPECIFYEQUIPMENT	= 3,	// 指定装备
	RANDEQUIPMENT		= 4,	// 随机装备
	EXPSOLUTION			= 5,	// 经验药剂
	VIP					= 6,    // VIP
	RANDSUITE			= 7,	// 随机套装
	FRAGMENT			= 8,	// 招募碎片
	/// <summary>
	/// MAX is 9, one past FRAGMENT; valid item types are 0 through 8.
	/// </summary>
	MAX					= 9,	// 上限
}
