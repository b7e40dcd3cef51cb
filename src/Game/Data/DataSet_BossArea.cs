namespace Game.Data
{
	/// <summary>
	/// Areas of the boss level a boss can attack (file DataSet_BossBoatArea); BossController walks them.
	/// </summary>
	public class DataSet_BossArea : DataSet<int, BossArea>
	{
		protected override int GetKey(BossArea row)
		{
			return row.id;
		}
	}
}
