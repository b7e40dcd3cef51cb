/*
 * Holds an app version, its AssetBundle entries and a clearCache integer.
 */
using System.Collections.Generic;

namespace Game.Data
{
	public struct PatchInfo
	{
		public string						appVersion;
		
		public List<PatchAssetBundleInfo>	assetBundleList;
		
		public int							clearCache;
	}

}
