namespace Game.Data
{
	/// <summary>
	/// Monster groups placed in the level areas (file DataSet_Monster), by ID.
	/// </summary>
	public class DataSet_Monster : DataSet<string, MonsterData>
	{
		protected override string GetKey(MonsterData row)
		{
			return row.ID;
		}
	}
}
