/// <summary>
/// 奖励卡的奖品来源类型
/// </summary>
public enum REWARD_SOURCE_TYPE
{
	/// <summary>
	/// NONE is 0, so an unset source reads as no source.
	/// </summary>
	NONE      = 0,
	MISSION   = 1,	//来自任务
	MAIL	  = 2,	//来自邮箱
	SHOP	  = 3,	//对应打开商店
}
