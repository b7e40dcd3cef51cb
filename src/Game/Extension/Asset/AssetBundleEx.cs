using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Extension.Asset
{
    /// <summary>
    /// An asset bundle at a URL. Bundles from the app's streaming assets are static; bundles that
    /// are downloaded into the cache carry their version and load on demand.
    /// </summary>
    public class AssetBundleEx : DownloadableObject
    {
        private DOWNLOAD_SOURCE source;

        public int _Version { get; private set; }

        /// <summary>
        /// The bundle's name is its file name without the extension, e.g. ".../Level_1.unity3d"
        /// gives "Level_1".
        /// </summary>
        public AssetBundleEx(string url, int version, DOWNLOAD_SOURCE source)
        {
            _Url = url;
            _Name = Path.GetFileNameWithoutExtension(url);
            _Version = version;
            this.source = source;
        }

        public override bool IsStatic()
        {
            return source == DOWNLOAD_SOURCE.STREAMING_ASSETS;
        }

        public override Object Load(string name, Type type)
        {
            AssetBundle bundle = _CachedObject as AssetBundle;
            return null != bundle ? bundle.Load(name, type) : null;
        }

        protected override Object OnDownloaded(WWW www)
        {
            return www.assetBundle;
        }

        protected override void OnUnload()
        {
            AssetBundle bundle = _CachedObject as AssetBundle;
            if (null != bundle) bundle.Unload(false);
        }
    }
}
