namespace Game.Data
{
	/// <summary>
	/// Chests (file DataSet_Chest), by id.
	/// </summary>
	public class DataSet_Chest : DataSet<int, ChestData>
	{
		protected override int GetKey(ChestData row)
		{
			return row.id;
		}
	}
}
