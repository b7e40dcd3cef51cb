namespace Game.Data
{
	/// <summary>
	/// Activities (file DataSet_Act), by ID.
	/// </summary>
	public class DataSet_Activity : DataSet<uint, ActivityData>
	{
		protected override uint GetKey(ActivityData row)
		{
			return row.ID;
		}

		public ActivityData[] GetActivityList()
		{
			return _Rows.ToArray();
		}
	}
}
