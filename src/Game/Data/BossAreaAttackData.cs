/*
 * Configures a boss area attack by its effect IDs, timings, hit data and area list.
 */
namespace Game.Data
{
	public struct BossAreaAttackData
	{
		public int   id;
		
		public string sfxId;
		
		public float  lifeTime;
		
		public float  delayTime;
		
		public string areaEfxId;
		
		public uint  hitData;
		
		public string areaListId;
	}
}
