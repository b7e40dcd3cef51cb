namespace Game.Context.DataCommunication
{
	/// <summary>
	/// 查询玩家类型
	/// </summary>
	public enum GET_PLAYERINFO
	{
		/// <summary>
		/// PLAYERINFO_NONE is 0, so the real query kinds run 1 to 3.
		/// </summary>
		PLAYERINFO_NONE			= 0,	// 没有类型
		PLAYERINFO_SHOW			= 1,	// 展示玩家
		PLAYERINFO_HOME			= 2,	// 查看母舰对应英雄
		PLAYERINFO_PLAYHERO		= 3,	// 查看英雄对应母舰
		MAX						= 4,
	}
}
