/*
 * Runs two download coroutines against the asset root URL. ServerChecking loads the server list
 * into NetManager and fires the server listener. VersionChecking reads the patch description,
 * forces a quit prompt when the major app version differs, and otherwise waits for Unity's cache
 * before queueing bundle downloads. Queued downloads are counted in _TotalCount, progress is
 * polled every 0.05 seconds, and the completion listener fires when the counter passes the total.
 * A network failure in either check shows an error popup whose action quits the application.
 */
using System.Collections;

using Game.Data;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;

using LitJson;

using UnityEngine;

/// <summary>
/// 游戏补丁管理器，负责将补丁程序更新到本地数据库。
/// 启动游戏时，会读取远程补丁包的信息(PatchData)，并且遍历本地数据库(cache db)对比版本号，如果本地没有该文件，或者版本号不对应，就会更新到本地。
/// </summary>
public sealed class PatchManager : MonoSingleton<PatchManager>
{
    /// <summary>
    /// _TotalCount counts only entries that actually need loading in this run, not every bundle in
    /// the list.
    /// </summary>
    public int _TotalCount { get; private set; }                 //需要更新文件总个数
    public int _CurrentIndex { get; private set; }               //目前需要更新的文件个数
    
    private bool isLoading;                                     //是否正在加载

    private PatchInfo info;                                     //补丁包数据

    public System.Action _ServerCheckListener;
    public System.Action _PatchStartListener;                   //开始更新补丁包
    public System.Action<float> _ProgressListener;              //补丁包下载进度
    public System.Action<bool> _PatchCompletedListener;         //补丁包更新完成

    public void StartPatch()
    {
        _CurrentIndex = 0;
        _TotalCount = 0;

        StopCoroutine("VersionChecking");
        // Stopping by name first means a repeated call restarts the check instead of running two
        // copies at once.
        StartCoroutine("VersionChecking");
    }

    public void StartGetServerData()
    {
        StopCoroutine("ServerChecking");
        StartCoroutine("ServerChecking");
    }

    private IEnumerator ServerChecking()
    {
        string path = AppManager._Get.GetAssetRootUrl() + "ServerData.json";
        using (var www = new WWW(path))
        {
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                string content = www.text;
                // An empty server file fires no listener and shows no error, so the caller keeps
                // waiting.
                if (!string.IsNullOrEmpty(content))
                {
                    NetManager._Get.InitServerList(content);
                    GeneralUtils.Invoke(ref _ServerCheckListener, true);
                }
            }
            else
            {
                NetManager._Get.PopupNetException(()=>{AppManager._Get.QuitApplication();});
            }
        }
    }

    private IEnumerator VersionChecking()
    {
        string path = AppManager._Get.GetAssetRootUrl() + "PatchData.json";

        using (var www = new WWW(path))
        {
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                string content = www.text;
                if (!string.IsNullOrEmpty(content))
                {
                    info = JsonMapper.ToObject<PatchInfo>(content);
                    // A forced update stops the patch flow, and confirming the message box quits
                    // the application.
                    if (AppManager._Get.CanUpdateForce(info.appVersion))
                    {
                        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UPDATE"), MESSAGE_BOX_TYPE.OK, (result) =>
                        {
                            if (result) AppManager._Get.QuitApplication();
                            return true;
                        });
                    }
                    else
                    {
                        // The loop yields one frame at a time until the cache is ready, because
                        // version checks against the cache are not valid before that.
                        while (!Caching.ready) //随时等待Cache启动完成，如果没有启动，则所有和Cache有关的 API 无效
                        {
                            Debug.Log("# Wait cache ready.");
                            yield return null;
                        }
                        Download(info.assetBundleList);
                    }
                }
                else
                {
                    Debug.LogError("<Error> The content of patch data is empty.");
                }
            }
            else
            {
                NetManager._Get.PopupNetException(()=>{AppManager._Get.QuitApplication();});
                Debug.LogError("<Error> " + www.error);
            }
        }
    }

    /// <summary>
    /// 对比文件版本，如果和本地数据库中的版本不同，下载更新到本地数据库
    /// </summary>
    private void Download(System.Collections.Generic.List<PatchAssetBundleInfo> list)
    {
        string path = string.Empty;
        string root = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            PatchAssetBundleInfo info = list[i];
            DOWNLOAD_SOURCE source = (DOWNLOAD_SOURCE)info.source;
            bool isCache = (source == DOWNLOAD_SOURCE.DOWNLOAD_CACHE);

            // Cache entries are fetched from the asset root with their version number, while other
            // sources use the streaming directory with version -1.
            root = isCache ? AppManager._Get.GetAssetRootUrl() : GeneralUtils._StreamingDirectory;
            path = root + info.name;

            AssetBundleEx assetInfo = AssetManager.AddInfo(path, isCache ? info.version : -1, source);

            // A non-cache entry never counts as an outdated version; it is queued only when it is
            // static and its object is unloaded.
            bool isInvalidVersion = isCache && !Caching.IsVersionCached(path, info.version);
            bool needLoadFromResources = assetInfo.IsStatic() && assetInfo.IsObjectUnloaded();
            if (isInvalidVersion || needLoadFromResources)
            {
                _TotalCount += 1;
                Debug.Log("# Add download task: " + assetInfo._Url + " \n # Version:" + assetInfo._Version.ToString());
                AssetManager.LoadFromCacheOrDownload(assetInfo._Name, Finish);
            }
        }

        if (_TotalCount > 0)
        {
            isLoading = true;

            // The counter starts at 1, so with three tasks the Finish calls raise it to 2, 3 and
            // 4, and only the third call passes the total of 3 and completes the patch.
            _CurrentIndex += 1;
            GeneralUtils.Invoke(_PatchStartListener, true);
            UnityUtils.Invoke(this, "ProgressTick", 0f, 0.05f); //Start sync progress each 0.05 second
        }
        else
        {
            // With nothing to load, completion is reported at once and the progress polling is
            // never started.
            GeneralUtils.Invoke(_PatchCompletedListener, true, true);
        }
    }

    private void ProgressTick()
    {
        // The reported progress comes from the DownloadManager as a whole, not from the task
        // counter.
        if (isLoading) GeneralUtils.Invoke(_ProgressListener, DownloadManager._Get._Progress, false);
    }

    private void Finish(DownloadableObject obj)
    {
        // Downloaded non-static objects are released right away, while static ones stay loaded.
        if (!obj.IsStatic()) obj.Release();

        if (++_CurrentIndex > _TotalCount)
        {
            isLoading = false;
            Debug.Log("# Finish patch.");
            GeneralUtils.Invoke(_PatchCompletedListener, true, true);
            UnityUtils.CancelInvoke(this, "ProgressTick");
        }
    }

    protected override void OnRelease()
    {
        GeneralUtils.Destroy(ref info);
        _PatchStartListener = null;
        _ProgressListener = null;
        _PatchCompletedListener = null;
    }
}
