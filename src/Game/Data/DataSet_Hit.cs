namespace Game.Data
{
	/// <summary>
	/// Skill hits (file DataSet_Hit), by id.
	/// </summary>
	public class DataSet_Hit : DataSet<uint, HitData>
	{
		protected override uint GetKey(HitData row)
		{
			return row.id;
		}
	}
}
