namespace Game.Data
{
	/// <summary>
	/// 服务器状态
	/// </summary>
	public enum SERVER_STATE
	{
		/// <summary>
		/// CLOSED is -1, so a zeroed state reads NORMAL.
		/// </summary>
		CLOSED	= -1,
        NORMAL	= 0,	// 流畅
        HOT		= 1,	// 火爆
        NEW		= 2,	// 新区
	}
}
