/*
 * Wraps a list of EndlessMonsterPosData positions in a struct.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EndlessMonsterPosList
	{
		public List<EndlessMonsterPosData> monsterDataList;
	}
}
