/// <summary>
/// Values run from 0 upward, so MT_MAX is 13, the count of kinds before it.
/// </summary>
public enum MONEY_TYPE
{
	MT_RAIDSKEY			,	// 扫荡券
	MT_SLIVER			,	// 银币
	MT_GOLD				,	// 金币
	MT_FRIEND			,	// 友情币(好友赠送的积分)
	MT_HONOR			,	
	MT_WORLDBOSS		,	
	MT_SURVIVE			,
	MT_NEW				,	
	MT_MASTERS			,	
	MT_JUNIOR_CARD		,
	MT_MEDIUM_CARD		,
	MT_SENIOR_CARD		,
	MT_DAO				,	// 相当于英雄的刀
	MT_MAX,
}
