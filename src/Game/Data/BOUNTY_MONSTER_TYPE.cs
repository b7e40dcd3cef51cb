namespace Game.Data
{
	/// <summary>
	/// 征伐悬赏目标ID
	/// </summary>
	public enum BOUNTY_MONSTER_TYPE
	{
		/// <summary>
		/// BOX is fixed at 10 and is the only member.
		/// </summary>
		BOX			= 10,	// 宝箱ID
	}
}
