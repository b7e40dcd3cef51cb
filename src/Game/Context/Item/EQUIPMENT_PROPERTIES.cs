namespace Game.Context.Item
{
	/// <summary>
	/// 装备作用
	/// </summary>
	public enum EQUIPMENT_PROPERTIES
	{
		/// <summary>
		/// Zero-based, so PROPERTY_n holds n-1; MAX is the count, 2.
		/// </summary>
		PROPERTY_1			= 0,	// 装备属性1
		PROPERTY_2			= 1,	// 装备属性2
		MAX					= 2,
	}
}
