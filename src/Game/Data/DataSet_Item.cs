namespace Game.Data
{
	/// <summary>
	/// Item lists (file DataSet_DataList), by id.
	/// </summary>
	public class DataSet_Item : DataSet<string, ItemData>
	{
		protected override string GetKey(ItemData row)
		{
			return row.id;
		}
	}
}
