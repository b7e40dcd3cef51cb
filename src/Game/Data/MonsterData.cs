/*
 * Names a monster layout of GroupData entries, with Num stored beside them.
 */
using System;
using System.Collections.Generic;

namespace Game.Data
{
	public struct MonsterData
	{
		public String ID;

		public Int32 Num;

		public List<GroupData> groupData;
	}
}
