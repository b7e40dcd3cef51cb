namespace Game.Data
{
	/// <summary>
	/// 任务类别
	/// </summary>
	public enum MISSION_CATEGORY
	{
		INVALID			= -1,	// 无效
		DUNGEON			= 0,	// 地下城
        MAIN            = 1,    // 主线
        DAILY           = 2,    // 日常
        ACCOMPLISHMENT  = 3,    // 成就
		/// <summary>
		/// MAX is 4, one past ACCOMPLISHMENT; categories run 0 to 3.
		/// </summary>
		MAX				= 4,	// 类型上限
	}
}
