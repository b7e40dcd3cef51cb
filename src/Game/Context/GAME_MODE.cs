namespace Game.Context
{
	/// <summary>
	/// 游戏模式
	/// </summary>
	public enum GAME_MODE
	{
		/// <summary>
		/// INVALID is -1, so a zeroed mode means DUNGEON, not invalid.
		/// </summary>
		INVALID = -1,		// 无效
		DUNGEON = 0,		// 征讨
		ENDLESS = 1,		// 末日余生
		PVP		= 2,		// 竞技场
		BOSS	= 3,		// 【删】世界BOSS
	}
}
