using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Extension.Asset
{
    /// <summary>
    /// Something fetched through WWW from a URL and kept while it is referenced: the loaded object
    /// is _CachedObject, null while unloaded. Static objects ship with the app and stay loaded.
    /// </summary>
    public abstract class DownloadableObject
    {
        private int refCount;
        private bool isLoading;
        private List<Action<DownloadableObject>> listeners = new List<Action<DownloadableObject>>();

        public string _Name { get; protected set; }
        public string _Url { get; protected set; }
        public Object _CachedObject { get; protected set; }

        internal int _RefCount { get { return refCount; } }

        public virtual bool IsStatic() { return false; }

        public bool IsObjectUnloaded() { return null == _CachedObject; }

        /// <summary>
        /// Loads one asset out of the downloaded object.
        /// </summary>
        public virtual Object Load(string name, Type type) { return null; }

        /// <summary>
        /// Drops one reference; the last one unloads the object unless it is static.
        /// </summary>
        public void Release()
        {
            if (refCount > 0) refCount--;
            if (refCount == 0 && !IsStatic()) Unload();
        }

        internal void AddReference() { refCount++; }

        /// <summary>
        /// Unloads the object whatever its references.
        /// </summary>
        internal void Unload()
        {
            refCount = 0;
            if (null != _CachedObject)
            {
                OnUnload();
                _CachedObject = null;
            }
        }

        /// <summary>
        /// Calls back at once when loaded; otherwise once the download ends, with _CachedObject
        /// still null when it failed. Only one download of an object runs at a time.
        /// </summary>
        internal void Request(Action<DownloadableObject> callback)
        {
            if (!IsObjectUnloaded())
            {
                if (null != callback) callback(this);
                return;
            }
            listeners.Add(callback);
            if (isLoading) return;
            isLoading = true;
            GlobalMonoSingleton<DownloadManager>._Get.Download(this);
        }

        /// <summary>
        /// Called by DownloadManager when the download is done, with its error or null.
        /// </summary>
        internal void FinishDownload(WWW www)
        {
            isLoading = false;
            if (string.IsNullOrEmpty(www.error))
            {
                _CachedObject = OnDownloaded(www);
            }
            if (null == _CachedObject)
            {
                Debug.LogError("# Can NOT download " + _Url + ": " + www.error);
            }

            Action<DownloadableObject>[] current = listeners.ToArray();
            listeners.Clear();
            for (int i = 0; i < current.Length; i++)
            {
                if (null != current[i]) current[i](this);
            }
        }

        protected abstract Object OnDownloaded(WWW www);

        protected abstract void OnUnload();
    }
}
