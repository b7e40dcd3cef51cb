/*
 * Pairs a monster ID with the group it belongs to.
 */
using System;

namespace Game.Data
{
	public struct EndlessMonsterData
	{
		public UInt32 monsterId;
		
		public int	  groupId;
	}
}
