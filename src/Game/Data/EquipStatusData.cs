/*
 * Defines an equipment stat: ID, name, description, type and a minimum-to-maximum value range.
 */
using System;

namespace Game.Data
{
	public struct EquipStatusData
	{
		public UInt32	id;
		public string	name;
		public string	desc;
		public Int32	type;
		public int		minValue;
		public int		maxValue;
	}
}
