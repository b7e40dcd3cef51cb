/*
 * Maps an audio config ID to the AssetBundle and the asset inside it.
 */
using System;

namespace Game.Data
{
	public struct AudioData
	{
		public String id;			// 配置ID
		public String bundleName;	// AssetBundle名称
		public String assetName;	// 资源名称
	}
}
