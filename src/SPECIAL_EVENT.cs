/// <summary>
/// 活动类型
/// </summary>
public enum SPECIAL_EVENT
{
	RAIDSKEY = 0,		//扫荡券活动
	SURVIVE = 1,		//末日求生
	WORLDBOSS = 2,		//世界Boss
	PVPNEW = 3,			//pvp新手
	PVPMASTERS = 4,		//pvp宗师
	/// <summary>
	/// MAX is 5, one past PVPMASTERS; valid events are 0 to 4.
	/// </summary>
	MAX = 5,
}
