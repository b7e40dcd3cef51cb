namespace Game.Data
{
	/// <summary>
	/// 装备槽类型
	/// </summary>
	public enum EQUIP_SLOT_TYPE
	{
		WEAPON		= 1,			// 武器
		ARMOR		= 2,			// 护甲
		NECKLACE	= 3,			// 上饰
		RING		= 4,			// 下饰
		/// <summary>
		/// MAX shares value 4 with RING; slots run 1 to MAX inclusive.
		/// </summary>
		MAX			= 4,
	}
}
