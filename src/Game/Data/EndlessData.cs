/*
 * Lists the wave IDs of one endless run, with size stored beside them.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct EndlessData
	{
		public string	id;
		
		public int		size;
		
		public List<int>	waveId;
	}
}
