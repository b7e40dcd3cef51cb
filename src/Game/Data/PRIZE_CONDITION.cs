namespace Game.Data
{
	/// <summary>
	/// 竞技场领取奖励条件
	/// </summary>
	public enum PRIZE_CONDITION
	{
		BY_RANK			= 0,	// 按排名判断
		BY_PERCENT		= 1,	// 按比分判断
		BY_COUNT		= 2,	// 按次数判断
		/// <summary>
		/// MAX is 3, one past BY_COUNT; conditions run 0 to 2.
		/// </summary>
		MAX				= 3,	// 上限
	}
}
