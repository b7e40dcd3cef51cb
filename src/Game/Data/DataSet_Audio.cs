namespace Game.Data
{
	/// <summary>
	/// Sounds (file DataSet_Audio), by id.
	/// </summary>
	public class DataSet_Audio : DataSet<string, AudioData>
	{
		protected override string GetKey(AudioData row)
		{
			return row.id;
		}
	}
}
