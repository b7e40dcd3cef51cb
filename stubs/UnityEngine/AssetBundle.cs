// Stand-in for Unity's UnityEngine.AssetBundle (see README); no bundles are built: bundle X holds what Resources/X/ holds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// Bundles loaded and not unloaded: a scene in one of them can be loaded by name (see Application).
		internal static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

		internal AssetBundle(string bundleName) { name = bundleName; s_Loaded.Add(this); }

		public Object Load(string name, Type type)
		{
			return m_Destroyed ? null : Resources.Load(this.name + "/" + name, type ?? typeof(Object));
		}

		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; s_Loaded.Remove(this); }

		// A scene the bundle holds: the prefab Resources/<bundle>/<scene>, whose copy is the scene's objects.
		internal static GameObject FindScene(string scene)
		{
			foreach (AssetBundle b in s_Loaded.ToArray())
				if (b.Load(scene, typeof(GameObject)) is GameObject go) return go;
			return null;
		}
	}
}
