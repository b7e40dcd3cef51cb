namespace Game.Data
{
	/// <summary>
	/// Level completion loot (file DataSet_Loot), by id (a level's completedDrop).
	/// </summary>
	public class DataSet_LevelLoot : DataSet<string, LevelLootData>
	{
		protected override string GetKey(LevelLootData row)
		{
			return row.id;
		}
	}
}
