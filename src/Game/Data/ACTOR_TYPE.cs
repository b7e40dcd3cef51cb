namespace Game.Data
{
	/// <summary>
	/// 游戏角色类型
	/// </summary>
	public enum ACTOR_TYPE
	{
		/// <summary>
		/// No member is 0; default(ACTOR_TYPE) matches none of these.
		/// </summary>
		PLAYER		= 1,	// 玩家
		MONSTER		= 2,	// 小怪
		MINI_BOSS	= 3,	// 小boss
		BOSS		= 4,	// boss
		WORLD_BOSS	= 5,	// 世界boss
	}
}
