namespace Game.Data
{
	/// <summary>
	/// Tutorial rewards (file DataSet_Newbie), by the tutorial id.
	/// </summary>
	public class DataSet_TutorialReward : DataSet<int, TutorialRewardData>
	{
		protected override int GetKey(TutorialRewardData row)
		{
			return row.targetTutorialId;
		}
	}
}
