/*
 * Holds success rates, a lucky list and a cost ID for one enhance ID.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EnhanceData
	{
		public string id;
		
		public List<float>	succRates;
		
		public List<int>	luckyList;
		
		public string		costId;
	}
}
