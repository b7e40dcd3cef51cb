/*
 * Holds a condition and three separate reward lists, for types, IDs and counts.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct BlessAchievementData
	{
		public uint					  condition;
		public List<byte>			  rewardTypes;
		public List<uint>			  rewardIDs;
		public List<uint>			  rewardCounts;
	}
}
