namespace Game.Context.Item
{
	/// <summary>
	/// 物品操作类型 (废弃，暂时接收作为出售类型接收)
	/// </summary>
	public enum ITEM_DEAL_TYPE
	{
		IDT_SELL = 0,		// 物品出售
		/// <summary>
		/// IDT_DISCARD takes 1 implicitly, right after IDT_SELL.
		/// </summary>
		IDT_DISCARD,		// 物品丢弃
	}
}
