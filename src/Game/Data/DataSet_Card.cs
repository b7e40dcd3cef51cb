namespace Game.Data
{
	/// <summary>
	/// Level-up card costs (file DataSet_Card), by hero star level and role level.
	/// </summary>
	public class DataSet_Card : DataSet<(int, int), CardData>
	{
		protected override (int, int) GetKey(CardData row)
		{
			return (row.starLevel, row.roleLevel);
		}

		public CardData GetData(int starLevel, int roleLevel)
		{
			return GetData((starLevel, roleLevel));
		}
	}
}
