using Game.Data;

namespace Game.Context.DataCommunication
{
	/// <summary>
	/// shopType of the buy request (TCPT_MONEYSHOP_CG), the values of SHOP_TYPE.
	/// </summary>
	public static class TCPShopTypeDefine
	{
		public const int TYPE_ITEM			= (int)SHOP_TYPE.NORMAL;
		public const int TYPE_BLACKMARKET	= (int)SHOP_TYPE.BLACKMARKET;
	}
}
