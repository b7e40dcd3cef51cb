namespace Game.Data
{
	/// <summary>
	/// 强化类型
	/// </summary>
	public enum ENHANCE_TYPE
	{
		/// <summary>
		/// Order is HP, ATTACK, DEFENCE, unlike PROPERTY_TYPE's ATTACK, DEFENCE, HP.
		/// </summary>
		HP		= 0,		// 加HP
		ATTACK	= 1,		// 加攻击
		DEFENCE = 2,		// 加防御
		MAX		= 3,		// 上限
	}
}
