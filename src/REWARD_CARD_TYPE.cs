/// <summary>
/// 奖励卡类型
/// </summary>
public enum REWARD_CARD_TYPE
{
	/// <summary>
	/// HERO is 0, the value an unset card type takes.
	/// </summary>
	HERO		  = 0,	// 英雄卡
	EQUIPMENT     = 1,  // 装备卡
}
