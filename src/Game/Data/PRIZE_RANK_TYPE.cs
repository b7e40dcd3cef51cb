namespace Game.Data
{
	/// <summary>
	/// 竞技场类型
	/// </summary>
	public enum PRIZE_RANK_TYPE
	{
		/// <summary>
		/// Same values as RANK_TYPE: ENDLESS 0 to PVPMASTER 3, MAX 4.
		/// </summary>
		ENDLESS			= 0,	// 末日
		BOSS			= 1,	// boss
		PVPNEW			= 2,	// 新手场
		PVPMASTER		= 3,	// 大师场
		MAX				= 4,	// 类型上限
	}
}
