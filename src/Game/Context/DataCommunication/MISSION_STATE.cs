using Game.Context.Mission;

namespace Game.Context.DataCommunication
{
	/// <summary>
	/// "State" of a task list entry, read by the client as MISSION_STATUS.
	/// </summary>
	public enum MISSION_STATE
	{
		MS_COMPLETE		= (int)MISSION_STATUS.COMPLETE,			// 任务已达成,但奖励未领取
		MS_REWARRED		= (int)MISSION_STATUS.REWARD_RECEIVED,	// 任务已达成，奖励已领取
	}
}
