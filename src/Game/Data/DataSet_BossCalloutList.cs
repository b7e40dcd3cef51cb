namespace Game.Data
{
	/// <summary>
	/// Callout lists of a boss (file DataSet_CallOutList), by id.
	/// </summary>
	public class DataSet_BossCalloutList : DataSet<string, BossCalloutDataList>
	{
		protected override string GetKey(BossCalloutDataList row)
		{
			return row.id;
		}
	}
}
