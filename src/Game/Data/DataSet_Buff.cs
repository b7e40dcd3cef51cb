namespace Game.Data
{
	/// <summary>
	/// Buffs (file DataSet_Buff), by id.
	/// </summary>
	public class DataSet_Buff : DataSet<uint, BuffData>
	{
		protected override uint GetKey(BuffData row)
		{
			return row.id;
		}
	}
}
