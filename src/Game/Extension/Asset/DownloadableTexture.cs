using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Extension.Asset
{
    /// <summary>
    /// A texture fetched from a URL (e.g. a profile picture), shared by its users: each user calls
    /// AddRef once it shows the texture and DecRef when done, and the last DecRef frees it.
    /// </summary>
    public class DownloadableTexture : DownloadableObject
    {
        public DownloadableTexture(string url)
        {
            _Url = url;
            _Name = url;
        }

        public void AddRef()
        {
            AddReference();
        }

        public void DecRef()
        {
            Release();
            if (IsObjectUnloaded()) AssetManager.RemoveTexture(this);
        }

        protected override Object OnDownloaded(WWW www)
        {
            return www.texture;
        }

        protected override void OnUnload()
        {
            Object.Destroy(_CachedObject);
        }
    }
}
