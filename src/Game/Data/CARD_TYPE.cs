namespace Game.Data
{
	/// <summary>
    /// 英雄卡片类型
  	/// </summary>
	public enum CARD_TYPE
	{
		/// <summary>
		/// Zero-based tiers: LOW 0, NORMAL 1, HIGH 2; LOW is the default.
		/// </summary>
		LOW		= 0,	//低级卡片
		NORMAL	= 1,	//中级卡片
		HIGH	= 2,	//高级卡片
	}
}
