using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Extension.Asset
{
    /// <summary>
    /// Asset bundles by name and dynamic textures by URL. Each LoadFromCacheOrDownload takes one
    /// reference to the bundle and each Release gives one back; a bundle nobody holds is unloaded,
    /// unless it is static. Downloads run asynchronously on DownloadManager.
    /// </summary>
    public static class AssetManager
    {
        private static Dictionary<string, AssetBundleEx> bundles = new Dictionary<string, AssetBundleEx>();
        private static Dictionary<string, DownloadableTexture> textures = new Dictionary<string, DownloadableTexture>();

        /// <summary>
        /// Registers the bundle at url under its name (see AssetBundleEx); registering a name again
        /// replaces its URL and version while the bundle is unloaded.
        /// </summary>
        public static AssetBundleEx AddInfo(string url, int version, DOWNLOAD_SOURCE source)
        {
            AssetBundleEx info = new AssetBundleEx(url, version, source);
            AssetBundleEx old = null;
            if (bundles.TryGetValue(info._Name, out old) && !old.IsObjectUnloaded())
            {
                return old;
            }
            bundles[info._Name] = info;
            return info;
        }

        /// <summary>
        /// Takes a reference to the bundle and calls back when it is loaded. A name no patch entry
        /// registered is looked for at the asset root, as a bundle loaded on demand.
        /// </summary>
        public static void LoadFromCacheOrDownload(string name, Action<DownloadableObject> callback)
        {
            AssetBundleEx info = null;
            if (!bundles.TryGetValue(name, out info))
            {
                info = new AssetBundleEx(GlobalMonoSingleton<AppManager>._Get.GetAssetRootUrl() + name, 0, DOWNLOAD_SOURCE.DOWNLOAD_CACHE);
                bundles[name] = info;
            }
            info.AddReference();
            info.Request(callback);
        }

        /// <summary>
        /// Loads an asset out of a loaded bundle; with no bundle name, out of Resources.
        /// </summary>
        public static Object Load(string bundleName, string name, Type type)
        {
            if (string.IsNullOrEmpty(bundleName))
            {
                return Resources.Load(name, type);
            }
            AssetBundleEx info = null;
            if (!bundles.TryGetValue(bundleName, out info) || info.IsObjectUnloaded())
            {
                Debug.LogError("# AssetBundle is not loaded: " + bundleName);
                return null;
            }
            return info.Load(name, type);
        }

        /// <summary>
        /// Calls back with the texture at url, downloading it the first time.
        /// </summary>
        public static void LoadDynamicTexture(string url, Action<DownloadableTexture> callback)
        {
            DownloadableTexture texture = null;
            if (!textures.TryGetValue(url, out texture))
            {
                texture = new DownloadableTexture(url);
                textures.Add(url, texture);
            }
            texture.Request((obj) =>
            {
                if (null != callback) callback(obj.IsObjectUnloaded() ? null : (DownloadableTexture)obj);
            });
        }

        /// <summary>
        /// Gives back one reference taken by LoadFromCacheOrDownload.
        /// </summary>
        public static void Release(string name)
        {
            AssetBundleEx info = null;
            if (bundles.TryGetValue(name, out info)) info.Release();
        }

        /// <summary>
        /// Unloads the bundle whoever holds it.
        /// </summary>
        public static void UnLoad(string name)
        {
            AssetBundleEx info = null;
            if (bundles.TryGetValue(name, out info)) info.Unload();
        }

        /// <summary>
        /// Unloads every bundle that is not static, and drops the textures nobody holds.
        /// </summary>
        public static void UnloadDynamic()
        {
            foreach (AssetBundleEx info in bundles.Values)
            {
                if (!info.IsStatic()) info.Unload();
            }
            List<DownloadableTexture> unused = new List<DownloadableTexture>();
            foreach (DownloadableTexture texture in textures.Values)
            {
                if (texture._RefCount == 0) unused.Add(texture);
            }
            for (int i = 0; i < unused.Count; i++)
            {
                unused[i].Unload();
                RemoveTexture(unused[i]);
            }
        }

        internal static void RemoveTexture(DownloadableTexture texture)
        {
            DownloadableTexture current = null;
            if (textures.TryGetValue(texture._Name, out current) && current == texture) textures.Remove(texture._Name);
        }
    }
}
