namespace Game.Data
{
	/// <summary>
	/// Equipment (file DataSet_Equip), by id.
	/// </summary>
	public class DataSet_Equip : DataSet<uint, EquipData>
	{
		protected override uint GetKey(EquipData row)
		{
			return row.id;
		}
	}
}
