namespace Game.Data
{
	/// <summary>
	/// 掉落货币类型
	/// </summary>
	public enum LOOT_MONEY_TYPE
	{
		/// <summary>
		/// Starts at 1; 0 matches no loot money type.
		/// </summary>
		MONEY		= 1,	// 金钱
		CRYSTAL		= 2,	// 水晶
		FRIEND_POINT= 3,	// 友情点
	}
}
