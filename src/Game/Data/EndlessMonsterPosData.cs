/*
 * Gives an X-Z position tagged with an area index.
 */
namespace Game.Data
{
	public struct EndlessMonsterPosData
	{
		public float	x;
		
		public float	z;

		public int		areaIndex;
	}
}
