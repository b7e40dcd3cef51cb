namespace Game.Data
{
	/// <summary>
	/// Boss area attacks (file DataSet_Area), by id.
	/// </summary>
	public class DataSet_BossAreaAttack : DataSet<int, BossAreaAttackData>
	{
		protected override int GetKey(BossAreaAttackData row)
		{
			return row.id;
		}
	}
}
