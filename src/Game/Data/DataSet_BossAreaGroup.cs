namespace Game.Data
{
	/// <summary>
	/// Groups of boss attack area lists (file DataSet_AreaGroup), by id.
	/// </summary>
	public class DataSet_BossAreaGroup : DataSet<string, BossAreaGroup>
	{
		protected override string GetKey(BossAreaGroup row)
		{
			return row.id;
		}
	}
}
