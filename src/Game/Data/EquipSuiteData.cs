/*
 * Lists a suite's part IDs and status types, with maxStatus stored beside them.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EquipSuiteData
	{
		public uint				id;
		public List<uint>		 suitePartList;
		public int				maxStatus;
		public List<uint>		statusTypeList;
	}
}
