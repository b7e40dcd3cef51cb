/*
 * Defines an item pool: source category, item type, maxCount, and ItemDetail entries that each
 * carry a chance.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct ItemData
	{
		public string					id;
		
		public ITEM_SOURCE_CATEGORY		itemSourceType;
		
		public ITEM_TYPE				itemType;
		
		public int						maxCount;
		
		public List<ItemDetail>			items;
	}
}
