namespace Game.Context
{
	/// <summary>
	/// 游戏会话子模式(征伐模式子模式)
	/// </summary>
	public enum GAME_SUB_MODE
	{
		/// <summary>
		/// NONE is -1, so a zeroed sub-mode means BOUNTY, not none.
		/// </summary>
		NONE	= -1,	// 无效
		BOUNTY	= 0,	// 征伐悬赏
	}
}
