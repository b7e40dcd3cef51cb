/*
 * Configures a chest object: name, bundle, asset and skin names, key event ID, life, defence and
 * scale.
 */
namespace Game.Data
{
	public struct ChestData
	{
		public int id;
		
		public string name;
		
		public string bundleName;
		
		public string assetName;

		public string skinName;

		public string keyEventId;
		
		public int life;
		
		public int defence;

		public float scale;
	}
}
