namespace Game.Data
{
	/// <summary>
	/// Camera settings of the level areas (file DataSet_Camera), by ID.
	/// </summary>
	public class DataSet_Camera : DataSet<string, CameraData>
	{
		protected override string GetKey(CameraData row)
		{
			return row.ID;
		}
	}
}
