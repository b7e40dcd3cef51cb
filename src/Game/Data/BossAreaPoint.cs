/*
 * Holds a numbered point given only by its X and Z coordinates.
 */
namespace Game.Data
{
	public struct BossAreaPoint
	{
		public int		id;
		public float  x;
		public float  z;
	}
}
