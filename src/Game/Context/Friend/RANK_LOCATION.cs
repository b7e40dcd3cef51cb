namespace Game.Context.Friend
{
	/// <summary>
	/// 显示在排行榜的哪里
	/// </summary>
	public enum RANK_LOCATION
	{
		/// <summary>
		/// FIRST_ONES is 0, so it is the default location.
		/// </summary>
		FIRST_ONES			= 0,	// 前10、20、30名
		MY_POS				= 1,	// 我的排行
	}
}
