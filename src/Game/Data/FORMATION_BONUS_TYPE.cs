namespace Game.Data
{
	/// <summary>
	/// 组建加成类型
	/// </summary>
	public enum FORMATION_BONUS_TYPE
	{
		/// <summary>
		/// STAR_LEVEL is 0 and is the default bonus type.
		/// </summary>
		STAR_LEVEL		= 0,		// 星级加成
		PROFESSIONAL	= 1,		// 职业加成
	}
}
