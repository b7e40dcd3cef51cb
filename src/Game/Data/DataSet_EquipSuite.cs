namespace Game.Data
{
	/// <summary>
	/// Equipment suites (file DataSet_EquipSuite), by id.
	/// </summary>
	public class DataSet_EquipSuite : DataSet<uint, EquipSuiteData>
	{
		protected override uint GetKey(EquipSuiteData row)
		{
			return row.id;
		}
	}
}
