/*
 * Describes a loot box's drops: loot type, money rate and range, hero, item and card rates with ID
 * lists or count ranges, and equipment fragment rate, ID and count range.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct BoxLootData
	{
		public	string						id;
		public	LEVEL_LOOT_TYPE				levelLootType;
		public	int							moneyRate;
		public	int							num;
		public	float						min;
		public	float						max;
		public	int							heroRate;
		public	List<uint>					heroIdList;
		public	int							itemRate;//此字段用来判定是否为碎片事物 1为碎片 0为正常物品
		public	List<uint>					itemIdList;//装备碎片的ID字段
		public	int							cardRate;
		public	int							cardType;
		public	int							cardNumMin;
		public	int							cardNumMax;
		public  int							equipFragmentRate;//装备碎片概率
		public  int							equipId;//装备碎片id
		public  int							equipNumMin;//最小值
		public  int							equipNumMax;//最大值
	}
}
