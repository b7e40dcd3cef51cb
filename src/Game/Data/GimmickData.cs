/*
 * Configures a gimmick: warning, sound and gimmick effect IDs, life and delay times, hit data ID
 * and radius.
 */
namespace Game.Data
{
	public struct GimmickData
	{
		public int		id;
		
		public string	warningEfxId;
		
		public string	sfxId;
		
		public float	lifeTime;
		
		public float	delayTime;
		
		public string	gimmickEfxId;
		
		public uint		hitData;
		
		public float	radius;
	}
}
