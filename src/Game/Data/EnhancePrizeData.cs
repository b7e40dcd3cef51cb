/*
 * Maps an enhance prize ID to a list of prize values.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EnhancePrizeData
	{
		public string	id;

		public List<uint> prizeList;
	}
}
