namespace Game.Data
{
	/// <summary>
	/// Effects (file DataSet_Fx), by id.
	/// </summary>
	public class DataSet_Fx : DataSet<string, FxData>
	{
		protected override string GetKey(FxData row)
		{
			return row.id;
		}
	}
}
