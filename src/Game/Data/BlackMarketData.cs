/*
 * One black-market entry: its ID, price in a MONEY_TYPE, goods type and three parameters.
 */
namespace Game.Data
{
	public struct BlackMarketData
	{
		public	uint			ID;
		public	MONEY_TYPE		moneyType;
		public	uint			cost;
		public	SHOP_GOODS_TYPE	goodsType;
		public	uint			param1;
		public	uint			param2;
		public	uint			param3;
	}
}
