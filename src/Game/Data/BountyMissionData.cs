/*
 * One bounty mission: an ID and a MISSION_REWARD type with two parameters.
 */
namespace Game.Data
{
	public struct BountyMissionData
	{
		public	uint					ID;
		public	MISSION_REWARD			rewardType;
		public	uint					param1;
		public	uint					param2;
	}
}
