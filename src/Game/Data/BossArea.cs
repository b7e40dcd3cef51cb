/*
 * Defines a numbered rectangle on the X-Z plane by its minimum and maximum bounds.
 */
namespace Game.Data
{
	public struct BossArea
	{
		public int id;

		public float xMin;
		
		public float xMax;
		
		public float zMin;
		
		public float zMax;
	}
}
