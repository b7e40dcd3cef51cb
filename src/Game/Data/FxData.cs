/*
 * Maps an effect ID to its asset, its bundle and a move speed.
 */
using UnityEngine;

namespace Game.Data
{
	public struct FxData
	{
		public string id;
	
		public string assetName;
		
		public string assetBundleName;
		
		public float moveSpeed;
	}
}
