/*
 * Lists area IDs with a time step and a count stored beside them.
 */
using System.Collections.Generic;
namespace Game.Data
{
	public struct BossAreaList
	{
		public int		id;
		
		public float	deltaTime;
		
		public int		num;        
		
		public List<int>  areaId;  
	} 
}
