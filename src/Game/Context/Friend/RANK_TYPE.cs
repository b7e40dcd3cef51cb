namespace Game.Context.Friend
{
	/// <summary>
	/// 排行榜类型
	/// </summary>
	public enum RANK_TYPE
	{
		/// <summary>
		/// Same values as PRIZE_RANK_TYPE: ENDLESS 0 through PVP_MASTER 3, MAX 4.
		/// </summary>
		ENDLESS				= 0,	// 末日
		BOSS				= 1,	// boss
		PVP_NEW				= 2,	// 新手场
		PVP_MASTER			= 3,	// 大师场
		MAX					= 4,	// 类型上限
	}
}
