namespace Game.Data
{
	/// <summary>
	/// 任务类型暂废弃（悬赏任务客户端暂时没有创建了，可能先存在某些场合处理时会用到）
	/// </summary>
	public enum MISSION_TYPE
	{
		/// <summary>
		/// NORMAL is 0 and is the default mission type.
		/// </summary>
		NORMAL			= 0,	// 普通任务
		BOUNTY			= 1,	// 悬赏任务
	}
}
