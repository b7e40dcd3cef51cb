/*
 * Holds a quality and a level-to-experience table keyed by level.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct LevelUpData
	{
		public string				id;

		public int					quality;	// 品质

		public Dictionary<int, int>	expTable;	// 格式：<等级，经验>
	}
}
