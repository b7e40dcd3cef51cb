namespace Game.Data
{
	/// <summary>
	/// Boss attack area lists (file DataSet_AreaList), by id.
	/// </summary>
	public class DataSet_BossAreaList : DataSet<int, BossAreaList>
	{
		protected override int GetKey(BossAreaList row)
		{
			return row.id;
		}
	}
}
