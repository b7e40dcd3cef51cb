namespace Game.Data
{
	/// <summary>
	/// Loot boxes (file DataSet_LootList), by id.
	/// </summary>
	public class DataSet_LootList : DataSet<string, BoxLootData>
	{
		protected override string GetKey(BoxLootData row)
		{
			return row.id;
		}
	}
}
