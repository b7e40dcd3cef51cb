namespace Game.Data
{
	/// <summary>
	/// Waves of the endless mode (file DataSet_EndlessWave), by id.
	/// </summary>
	public class DataSet_EndlessWave : DataSet<int, EndlessWaveData>
	{
		protected override int GetKey(EndlessWaveData row)
		{
			return row.id;
		}
	}
}
