/*
 * Names a group of area list IDs, with num stored beside the list.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct BossAreaGroup
	{
		public string	id;
		
		public int		num;
		
		public List<int> areaListId;
	}
}
