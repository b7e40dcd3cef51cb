namespace Game.Data
{
	/// <summary>
	/// Animation key events of the actors (file DataSet_Animation), by EventID.
	/// </summary>
	public class DataSet_Animation : DataSet<string, AnimationData>
	{
		protected override string GetKey(AnimationData row)
		{
			return row.EventID;
		}
	}
}
