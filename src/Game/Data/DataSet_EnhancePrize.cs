namespace Game.Data
{
	/// <summary>
	/// Hero enhance costs (file DataSet_EnhancePrize), by id (an enhance row's costId).
	/// </summary>
	public class DataSet_EnhancePrize : DataSet<string, EnhancePrizeData>
	{
		protected override string GetKey(EnhancePrizeData row)
		{
			return row.id;
		}
	}
}
