/*
 * One formation bonus row: ID, FORMATION_BONUS_TYPE, three conditions and a list of results.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct FormationBonusData
	{
		public	uint					id;
		public	FORMATION_BONUS_TYPE	bonusType;
		public	uint					condition1;
		public	uint					condition2;
		public	uint					condition3;
		public	List<uint>				results;			// 效果
	}
}
