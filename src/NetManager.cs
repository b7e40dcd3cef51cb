/*
 * Central singleton for server selection, named TCP connections and HTTP requests. InitServerList
 * parses a JSON server list and selects the recommended entry, which sets the URL that later
 * online requests go to. TCP connections are TcpInstance components created as children of this
 * object and cached by name until deleted. Request either hands a JSON message to a local offline
 * or tutorial manager or, when online, queues an HttpRequest. WWWCoroutine sends queued requests
 * one at a time, retrying failures and showing an error box when retries run out. Init must run
 * first because it creates the cache and the queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Net.HTTP;
using Game.Context.Tutorial;
using Game.Context.DataCommunication;
using Game.Extension.Utils;
using Game.Extension;
using Game.Context;
using Game.Data;

public class NetManager : GlobalMonoSingleton<NetManager>
{ 
	#region SERVER_INFO
	/// <summary>
	/// Keyed by the name given to RegisterTcpInstance. Each entry's GameObject is a child of this
	/// manager.
	/// </summary>
	private Dictionary<string, TcpInstance> tcpCache;
	public string _ServerUrl { get; private set; }
	public int _ServerID { get; private set; }
	#endregion
	
	#region NETWORK ENVIRONMENT
	public enum NET_ENVIRONMENT
	{
		NET_NONE	= -1,
		NET_WIFI	= 0,
		NET_23G		= 1,
	}
	public NET_ENVIRONMENT netEnvironment = NET_ENVIRONMENT.NET_NONE;
	#endregion
	
	#region HTTP CONNECTION
	public int maxHttpRequestCount = 3;
	/// <summary>
	/// Pending online requests in FIFO order. A failed request that may retry is cloned onto the
	/// back.
	/// </summary>
	private Queue<HttpRequest> httpRequestQueue;
    #endregion

    #region SERVER NET MSG
    public static int NetProtocolHeadLength = 4;
    private HttpRequest currentRequest;
    private ServerDataSet serverInfo;
    #endregion
    /// <summary>
    /// True while WWWCoroutine is draining the queue, so Request starts at most one coroutine at a
    /// time.
    /// </summary>
    private bool isLoading;


    #region API
    public List<ServerData> GetServerList()
    {
        // Returns a copy of the list, so callers can add or remove entries without changing
        // serverInfo.
        List<ServerData> result = new List<ServerData>();
        for(int i = 0; i < serverInfo.serverList.Count; i++)
        {
            result.Add(serverInfo.serverList[i]);
        }
        return result;
    }

    public ServerData GetServerData(int id)
    {
        // When no entry matches id, the freshly constructed ServerData is returned rather than any
        // failure signal.
        ServerData result = new ServerData();
        for(int i = 0; i < serverInfo.serverList.Count; i++)
        {
            if(id == serverInfo.serverList[i].id)
            {
                result = serverInfo.serverList[i];
                break;
            }
        }
        return result;
    }
    #endregion

    #region PUBLIC METHODS

    public void Init()
    {
		tcpCache = new Dictionary<string, TcpInstance>();
        httpRequestQueue = new Queue<HttpRequest>();
        currentRequest = null;
    }
	
	public void InitServerList(string content)
	{
        serverInfo = LitJson.JsonMapper.ToObject<ServerDataSet>(content);
        // The default is the entry whose id equals the recommend field and whose state is not -1.
        ServerData defaultServer = serverInfo.serverList.Find(data => serverInfo.recommend == data.id && -1 != data.state);
        SelectServer(ref defaultServer);
    }
    
    public void SelectServer(ref ServerData serverData)
    {
        _ServerID = serverData.id;
        // Built as host:port. Every online HttpRequest takes this URL when it is created, so
        // selecting a server affects only requests queued afterwards.
        _ServerUrl = serverData.host + ":" + serverData.port;
        Debug.Log("# Select server info:" + _ServerUrl + ", Name:" + serverData.name);
    }
    
	public void GetNetworkEnvirounent()
	{
		// Each of the three NetworkReachability values is mapped, so netEnvironment is always
		// updated here.
		switch (Application.internetReachability) 
		{
		case NetworkReachability.NotReachable:          
			netEnvironment = NET_ENVIRONMENT.NET_NONE;
			break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			netEnvironment = NET_ENVIRONMENT.NET_WIFI;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			netEnvironment = NET_ENVIRONMENT.NET_23G;
			break;
		}
	}

	public TcpInstance RegisterTcpInstance(string name)
	{
		TcpInstance result = null;
		// Repeat calls with the same name return the cached instance instead of creating another
		// child.
		if(!tcpCache.TryGetValue(name, out result))
		{
			result = UnityUtils.AddComponentAsChild<TcpInstance>(name, _CachedGameObject);
			result.Init(name);
			tcpCache.Add(name, result);
		}
		return result;
	}

	public TcpInstance GetTcpInstance(string name, bool registerIfNull = true)
	{
		TcpInstance result = null;
		// With registerIfNull false, an unknown name yields null instead of a new instance.
		if(!tcpCache.TryGetValue(name, out result) && registerIfNull)
		{
			result = RegisterTcpInstance(name);
		}
		return result;
	}

	public void DeleteTcpInstance(string name)
	{
		if(tcpCache.ContainsKey(name))
		{
			// The cache entry is removed before the GameObject is destroyed, so a later lookup for
			// the name creates a fresh instance.
			TcpInstance instance = tcpCache[name];
			tcpCache.Remove(name);
			UnityUtils.Destroy(instance._CachedGameObject);
		}
	}

	public void DeleteTcpInstance(TcpInstance instance)
	{
		if(null != instance)
		{
			DeleteTcpInstance(instance._Name);
		}
	}

    public void PopupNetException(System.Action callback)
    {
        // The guide is closed and the message box moved to the front before it opens. The callback
        // runs only when the box reports a true result.
        if (InterfaceManager.IsInterfaceShown<GuideInterface>())
        {
            InterfaceManager.CloseInterface<GuideInterface>();
        }
        string content = Localization.Localize("NET_EXCEPTION");
        MessageInterface messageInterface = InterfaceManager.GetInterface<MessageInterface>();
        messageInterface.MoveToFront();
        messageInterface.ShowMessageBox(content, MESSAGE_BOX_TYPE.OK, (bool result) =>
        {
            if (result)
            {
                GeneralUtils.Invoke(ref callback, true);
            }
            return true;
        });
    }

    public void Request(int msgId, string msg, Action<int, string, string> onResponse, bool showWaiting = false)
    {
        // Play modes other than the three listed do nothing with the request.
        switch (GlobalConfigs._GamePlayMode)
        {
            case GAME_PLAY_MODE.OFFLINE:
                // Offline and tutorial modes never touch the network. The message is decoded as
                // JSON into a Hashtable, and the matching manager answers through onResponse.
                GlobalMonoSingleton<OfflineDataManager>._Get.HandleRequest(MiniJSON.jsonDecode(msg) as Hashtable, onResponse);
                break;
            case GAME_PLAY_MODE.TUTORIAL:
                GlobalMonoSingleton<TutorialDataManager>._Get.HandleRequest(MiniJSON.jsonDecode(msg) as Hashtable, onResponse);
                break;
            case GAME_PLAY_MODE.ONLINE:
               GlobalMonoSingleton<AppManager>._Get.WriteLog(string.Format("Http request is queued, id:{0}", msgId));
                byte[] data = GeneralUtils.StringToUtf8Bytes(msg);
                HttpRequest request = new HttpRequest(msgId, _ServerUrl, data, onResponse, showWaiting);
                httpRequestQueue.Enqueue(request);
                // Only the first request into an idle queue starts the coroutine. Later ones are
                // picked up by its while loop.
                if (!isLoading)
                {
                    isLoading = true;
                    StartCoroutine("WWWCoroutine");
                }
                break;
        }
    }

    /// <summary>
    /// one request at one time.
    /// </summary>
    IEnumerator WWWCoroutine()
    {
        // Requests run strictly one after another, and requests added while one is in flight wait
        // in the queue.
        while(httpRequestQueue.Count > 0)
        {
            // DateTime.MaxValue.Second is 59, so a request is abandoned once its progress has not
            // grown for more than 59 seconds.
            double timeOutLimit = DateTime.MaxValue.Second;
            DateTime startTime = DateTime.Now;
            DateTime prevTime = DateTime.Now;
            currentRequest = httpRequestQueue.Dequeue();
            // The waiting indicator is a counter. This +1 is balanced by the -1 in the finally
            // block, even when handling throws.
            if(currentRequest._ShowWaiting)
            {
                InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(1);
            }
            GlobalMonoSingleton<AppManager>._Get.WriteLog(string.Format("Http request, id:{0}", currentRequest._MsgId));
            using (WWW www = currentRequest.Execute())
            {
                float prevProcess = www.progress;
                string timeoutError = null;
                // The loop ends when the request finishes, reports an error, or stalls past the
                // limit. A stall is handled below in the same way as a failed request.
                while (!www.isDone && string.IsNullOrEmpty(www.error))
                {
                    // Any rise in progress resets the stall clock. Only time without progress
                    // counts toward the limit.
                    if(www.progress > prevProcess)
                    {
                        prevTime = DateTime.Now;
                        prevProcess = www.progress;
                    }
                    else
                    {
                        TimeSpan span = DateTime.Now - prevTime;
                        if (span.TotalSeconds > timeOutLimit)
                        {
                            string msg = string.Format("HTTP request timeout, IsDone:{0}", www.isDone);
                            Debug.LogWarning(msg);
                            timeoutError = msg;
                            break;
                        }
                    }

                    yield return null;
                }

                try
                {
                    if (www.isDone || null != timeoutError)
                    {
                        TimeSpan span = DateTime.Now - startTime;
                        if (null != timeoutError || !string.IsNullOrEmpty(www.error))
                        {
                            // A retry is a clone put at the back of the queue, so requests already
                            // waiting run before it.
                            if (currentRequest.CanRetry(this.maxHttpRequestCount))
                            {
                                Debug.Log("# Retry http request.");
                                string.Format("# Retry http request. id:{0}", currentRequest._MsgId);
                                HttpRequest newRequest = (HttpRequest)currentRequest.Clone();
                                httpRequestQueue.Enqueue(newRequest);
                            }
                            else
                            {
                                Debug.Log("# HTTP failed, time cost:" + span.TotalSeconds);
                                // On a stall, the response text is empty and the error is the
                                // timeout message. Otherwise the WWW text and error are passed on.
                                currentRequest.DoCompleted(null != timeoutError ? string.Empty : www.text, timeoutError ?? www.error);
                                if (InterfaceManager.IsInterfaceShown<GuideInterface>())
                                {
                                    InterfaceManager.CloseInterface<GuideInterface>();
                                }
                                // After the final failure, the player is sent back to the launch
                                // state once the error box is confirmed.
                                this.PopupNetException(
                                    () => TSingleton<CoreContext>._Get.ExitLevel(HashParameters.Build("state", "LAUNCH"))
                                    );

                            }
                        }
                        else
                        {
                            Debug.Log("# HTTP successed, time cost:" + span.TotalSeconds);
                            GlobalMonoSingleton<AppManager>._Get.WriteLog(string.Format("# Receive msg id {0}, length {1}", currentRequest._MsgId, www.bytes.Length));
                            byte[] responseBytes = null;
                            // Successful bodies are LZMA-compressed. They are decompressed and
                            // then decoded as UTF-8 before reaching the caller, who gets an empty
                            // error string.
                            responseBytes = GeneralUtils.DecompressLzmaToBytes(www.bytes);
                            string response = GeneralUtils.Utf8BytesToString(responseBytes);
                            GlobalMonoSingleton<AppManager>._Get.WriteLog(string.Format("# HTTP successed, id:{0}\n time cost:{1}", currentRequest._MsgId, span.TotalSeconds));
                            currentRequest.DoCompleted(response, string.Empty);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    string error = "# Exception catched," + ex.Message + ex.StackTrace;
                    Debug.LogError(error);
                    GlobalMonoSingleton<AppManager>._Get.WriteLog(error);
                }
                finally
                {
                    if (currentRequest._ShowWaiting)
                    {
                        InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(-1);
                    }
                    // Runs on success, failure, retry and exception alike, so currentRequest never
                    // outlives its iteration. A retried request lives on only as its clone.
                    GeneralUtils.Destroy(ref currentRequest);
                }
            }
        }
        // Cleared only once the queue is empty, which lets the next Request start a new coroutine.
        isLoading = false;
    }
    #endregion
}
