/*
 * Stores a string ID with a list of callout IDs and a separate count.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct BossCalloutDataList
	{
		public string		 id;
		
		public int		 count;
		
		public List<uint>  calloutIdList;
	}
}
