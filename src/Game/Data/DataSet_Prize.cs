namespace Game.Data
{
	/// <summary>
	/// Ranking and joining prizes of the challenges (file DataSet_PrizeData), by id.
	/// </summary>
	public class DataSet_Prize : DataSet<uint, PrizeData>
	{
		protected override uint GetKey(PrizeData row)
		{
			return row.id;
		}

		public PrizeData[] GetDataFromCategory(PRIZE_RANK_TYPE rankType, PRIZE_TYPE prizeType)
		{
			return _Rows.FindAll(row => row.rankType == (int)rankType && row.prizeType == (int)prizeType).ToArray();
		}
	}
}
