namespace Game.Context.Item
{
	/// <summary>
	/// 碎片类型
	/// </summary>
	public enum FRAGMENT_TYPE
	{
		/// <summary>
		/// Implicit values: EQUIPMENT 0, HERO 1; reordering swaps them.
		/// </summary>
		EQUIPMENT,		// 装备碎片
		HERO,			// 英雄碎片
	}
}
