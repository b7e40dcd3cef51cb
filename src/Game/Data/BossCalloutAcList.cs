/*
 * Stores an ID with the acIdList of uint IDs and a separate count.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct BossCalloutAcList
	{
		public uint			id;
		
		public int			count;
		
		public List<uint>	acIdList;
	}
}
