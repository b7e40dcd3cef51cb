namespace Game.Data
{
	/// <summary>
	/// 竞技场奖励类型
	/// </summary>
	public enum PRIZE_TYPE
	{
		/// <summary>
		/// RANK is 0 and the default; MAX, at 2, is the count.
		/// </summary>
		RANK		= 0,	// 排名
		JOIN		= 1,	// 参与
		MAX			= 2,	// 上限
	}
}
