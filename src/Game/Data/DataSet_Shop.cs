namespace Game.Data
{
	/// <summary>
	/// Shop goods (file DataSet_CashShop), by id.
	/// </summary>
	public class DataSet_Shop : DataSet<int, ShopData>
	{
		protected override int GetKey(ShopData row)
		{
			return row.id;
		}

		/// <summary>
		/// The goods of a shop tab in table order; the shop filters and sorts them itself.
		/// </summary>
		public ShopData[] GetDataByType(SHOP_ITEM_CATEGORY category)
		{
			return _Rows.FindAll(row => row.type == category).ToArray();
		}
	}
}
