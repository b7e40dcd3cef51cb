/*
 * Holds a level's loot amounts, plus normal, senior and rare item IDs, each paired with a list of
 * in-box rates.
 */
using System.Collections.Generic;

namespace Game.Data
{
	/// <summary>
	/// 战利品数据
	/// </summary>
	public struct LevelLootData
	{
		public string id;

		public uint exp;

		public uint money;

		public uint crystal;

		public uint score;

		public int normalItemId;

		public List<int> normalInBoxRate;

		public int seniorItemId;

		public List<int> seniorInBoxRate;

		public int rareItemId;

		public List<int> rareInBoxRate;

		// 首次通关奖励材料组ID
		public int itemIdFirstFinishLevel;
	}
}
