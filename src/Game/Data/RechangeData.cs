/*
 * Holds four UInt32 fields: mainCommander, secondCommander, enhancType and result1.
 */
using System;

namespace Game.Data
{
	public struct RechangeData
	{
		public UInt32 mainCommander;
		public  UInt32 secondCommander;
		public  UInt32 enhancType;
		public UInt32 result1;
	}
}
