namespace Game.Data
{
	/// <summary>
	/// 逻辑层
	/// </summary>
	public enum LOGIC_ACTION
	{
		/// <summary>
		/// Values start at 100, apart from the low-numbered enums.
		/// </summary>
		NONE		= 100,	// 空动作，用于消除部分业务逻辑歧义
		ENHANCE		= 101,  // 强化
		SYNTHESIS	= 102,	// 合成
		PVP			= 103,	// 血量比较
	}
}
