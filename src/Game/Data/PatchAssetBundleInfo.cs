/*
 * Records one AssetBundle's name, source value and version number.
 */
namespace Game.Data
{
	public struct PatchAssetBundleInfo
	{
		public string	name;
		
		public int		source;
		
		public int		version;
	}
}
