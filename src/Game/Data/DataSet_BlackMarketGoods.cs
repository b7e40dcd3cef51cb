namespace Game.Data
{
	/// <summary>
	/// Black market goods (file DataSet_BlackMarketGoods), by ID.
	/// </summary>
	public class DataSet_BlackMarketGoods : DataSet<uint, BlackMarketData>
	{
		protected override uint GetKey(BlackMarketData row)
		{
			return row.ID;
		}
	}
}
