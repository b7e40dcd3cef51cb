namespace Game.Data
{
	/// <summary>
	/// 关卡类型
	/// </summary>
	public enum LEVEL_TYPE
	{
		/// <summary>
		/// Starts at 1, unlike GAME_MODE, where DUNGEON is 0.
		/// </summary>
		DUNGEON		= 1,	//地下城
		PVP			= 2,	//竞技场
		BOSS		= 3,	//boss
		ENDLESS		= 4,	//末日
	}
}
