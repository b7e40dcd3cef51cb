namespace Game.Context.Friend
{
	/// <summary>
	/// 排行榜类别
	/// </summary>
	public enum RANK_CATEGORY
	{
		WORLD					= 0,	// 世界
		FRIEND					= 1,	// 好友
		/// <summary>
		/// MAX is 2, one past FRIEND, and names no board.
		/// </summary>
		MAX						= 2,	// 类型上限
	}
}
