/*
 * One bounty target: ID, REWARD_TASK_TYPE, two arguments, a name and a reward ID array.
 */
namespace Game.Data
{
	public struct BountyMonsterData
	{
		public uint					ID;
		public REWARD_TASK_TYPE		rewradTaskType;	// 任务类型
		public uint					arg1;
		public uint					arg2;
		public string				name;
		public uint[]				rewards;		// 奖励
	}
}
