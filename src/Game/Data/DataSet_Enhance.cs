namespace Game.Data
{
	/// <summary>
	/// Hero enhance rates (file DataSet_Enhance), by id (an actor's RoleEnhanceID).
	/// </summary>
	public class DataSet_Enhance : DataSet<string, EnhanceData>
	{
		protected override string GetKey(EnhanceData row)
		{
			return row.id;
		}
	}
}
