namespace Game.Data
{
	/// <summary>
	/// Bounty mission rewards (file DataSet_GoldTaskReward), by ID.
	/// </summary>
	public class DataSet_GoldTaskReward : DataSet<uint, BountyMissionData>
	{
		protected override uint GetKey(BountyMissionData row)
		{
			return row.ID;
		}
	}
}
