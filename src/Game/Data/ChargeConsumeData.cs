/*
 * Holds a charge or consume reward row: ID, condition, type, step, and reward type and parameter
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Data
{
	public struct ChargeConsumeData
	{
		public uint		ID;
		public uint		condition;
		public uint		type;
		public uint		step;
		public List<byte>		rewardTypes;
		public List<uint>		param1;
		public List<uint>		param2;
	}
}
