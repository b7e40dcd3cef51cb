namespace Game.Data
{
	/// <summary>
	/// Monster lists of the endless waves (file DataSet_MosterEndlessData), by id.
	/// </summary>
	public class DataSet_EndlessMonster : DataSet<string, EndlessMonsterList>
	{
		protected override string GetKey(EndlessMonsterList row)
		{
			return row.id;
		}
	}
}
