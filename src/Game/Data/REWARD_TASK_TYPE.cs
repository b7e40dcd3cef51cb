namespace Game.Data
{
	/// <summary>
	/// 征伐悬赏任务类型
	/// </summary>
	public enum REWARD_TASK_TYPE
	{
		CRUSADE				= 0,	// 讨伐
		TREASURE			= 1,	// 挖宝
		EXPLORE				= 2,	// 探查
		/// <summary>
		/// INVALID is 3, after the valid types, not 0.
		/// </summary>
		INVALID				= 3,		
	}
}
