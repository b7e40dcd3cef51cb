namespace Game.Context.Mission
{
	/// <summary>
	/// 任务状态
	/// </summary>
	public enum MISSION_STATUS
	{
		INCOMPLETE			= 0,	// 任务未达成
		COMPLETE			= 1,	// 任务已达成,但奖励未领取
		REWARD_RECEIVED		= 2,	// 任务已达成，奖励已领取
		/// <summary>
		/// NONE is 3, not 0; a zeroed status reads INCOMPLETE.
		/// </summary>
		NONE				= 3,	// 故意设置的状态位(目前用于设置的默认值)
	}
}
