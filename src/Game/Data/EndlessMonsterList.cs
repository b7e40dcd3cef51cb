/*
 * Names a list of EndlessMonsterData entries, with num stored beside it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	public struct EndlessMonsterList
	{
		public string				id;
		
		public int					num;
		
		public List<EndlessMonsterData>	monsterDataList;
	}
}
