namespace Game.Data
{
	/// <summary>
	/// 角色所属阵营
	/// </summary>
	public enum ACTOR_CATEGORY
	{
		/// <summary>
		/// Starts at 1, so a zeroed category is no member.
		/// </summary>
		SHU	= 1,	// 蜀国
		WEI	= 2,	// 魏国
		WU	= 3,	// 吴国
		QUN	= 4,	// 群众
	}
}
