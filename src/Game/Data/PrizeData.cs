/*
 * A prize row with rank and prize types, three conditions, and two booty types that each have a
 * list of numbers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	public struct PrizeData
	{
		public uint	id;
		public int	rankType;
		public int	prizeType;
		public int	condition1;
		public int	condition2;
		public int	condition3;
		public int	bootyType1;
		public int	bootyType2;
		public List<int> bootyNum1;
		public List<int> bootyNum2;
	}
}
