namespace Game.Data
{
	/// <summary>
	/// Sign-in calendars (file DataSet_LandReward), by ID. A calendar lists one reward per day
	/// and, after the last day, the full-attendance reward.
	/// </summary>
	public class DataSet_LandReward : DataSet<int, LandRewardData>
	{
		/// <summary>
		/// Days of a calendar; the sign bits of a calendar fit in one uint.
		/// </summary>
		public const int MAX_REWARD = 30;

		protected override int GetKey(LandRewardData row)
		{
			return row.ID;
		}
	}
}
