namespace Game.Data
{
	/// <summary>
	/// Gimmicks of the endless and boss levels (file DataSet_Gimmick), by id.
	/// </summary>
	public class DataSet_Gimmick : DataSet<int, GimmickData>
	{
		protected override int GetKey(GimmickData row)
		{
			return row.id;
		}
	}
}
