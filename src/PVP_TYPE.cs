/// <summary>
/// 竞技场类型
/// </summary>
public enum PVP_TYPE
{
	SURVIVIOR = 0,		//末日求生
	/// <summary>
	/// NEWPLAYER is 1 here, but PVP_MODE numbers it 0.
	/// </summary>
	NEWPLAYER = 1,		//新手竞技场
	MASTER = 2,			//宗师竞技场
	BOSS = 3,			//排行榜
	MAX = 4,
}
