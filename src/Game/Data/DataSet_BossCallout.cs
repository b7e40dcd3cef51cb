namespace Game.Data
{
	/// <summary>
	/// Actors a boss calls out (file DataSet_CallOut), by id.
	/// </summary>
	public class DataSet_BossCallout : DataSet<uint, BossCalloutAcList>
	{
		protected override uint GetKey(BossCalloutAcList row)
		{
			return row.id;
		}
	}
}
