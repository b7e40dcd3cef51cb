namespace Game.Data
{
	/// <summary>
	/// Equipment properties (file DataSet_EquipStatus), by id.
	/// </summary>
	public class DataSet_EquipStatus : DataSet<uint, EquipStatusData>
	{
		protected override uint GetKey(EquipStatusData row)
		{
			return row.id;
		}
	}
}
