namespace Game.Data
{
	/// <summary>
	/// 职业
	/// </summary>
	public enum PROFESSIONAL
	{
		/// <summary>
		/// ATTACK is 0, so a zeroed profession reads as attack.
		/// </summary>
		ATTACK		= 0,	// 进攻
		DEFENCE		= 1,	// 防御
		TREATMENT	= 2,	// 治疗
		COMPLEX		= 3,	// 综合
	}
}
