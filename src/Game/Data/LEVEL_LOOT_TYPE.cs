namespace Game.Data
{
	/// <summary>
	/// 掉落类型
	/// </summary>
	public enum LEVEL_LOOT_TYPE
	{
		/// <summary>
		/// Starts at 1; a zeroed BoxLootData.levelLootType matches none.
		/// </summary>
		NORMAL					= 1,	// 普通
		SENIOR					= 2,	// 精英
		RARE					= 3,	// 稀有
		FIRST_FINISH_LEVEL		= 4,	// 首次通关
	}
}
