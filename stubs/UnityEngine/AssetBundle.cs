// Stand-in for Unity's UnityEngine.AssetBundle (see README); no bundles are built: bundle X holds what Resources/X/ holds.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string bundleName) { name = bundleName; }

		public Object Load(string name, Type type)
		{
			return m_Destroyed ? null : Resources.Load(this.name + "/" + name, type ?? typeof(Object));
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}
}
