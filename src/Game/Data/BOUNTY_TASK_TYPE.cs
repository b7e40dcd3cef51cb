namespace Game.Data
{
	/// <summary>
	/// 征伐悬赏任务类型
	/// </summary>
	public enum BOUNTY_TASK_TYPE
	{
		KILL_MONSTERS		= 0,		// 击杀怪物
		KILL_CHEST			= 1,		// 击碎宝箱
		ACTION				= 2,		// 执行其它操作
		/// <summary>
		/// INVALID is 3, after the real types, as in REWARD_TASK_TYPE.
		/// </summary>
		INVALID				= 3,		
	}
}
