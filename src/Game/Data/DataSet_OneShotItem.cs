namespace Game.Data
{
	/// <summary>
	/// One-shot battle items (file DataSet_OneShot), by id.
	/// </summary>
	public class DataSet_OneShotItem : DataSet<uint, OneShotItem>
	{
		protected override uint GetKey(OneShotItem row)
		{
			return row.id;
		}
	}
}
