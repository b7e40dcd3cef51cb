/*
 * Starts the client in a fixed order: device and quality settings, loggers chosen by build mode,
 * audio and network managers plus the client state machine, then the platform SDK and
 * notifications. After startup it resolves asset URLs from the configured source, compares app
 * versions for forced updates, and handles back and home keys with an exit prompt. Each frame it
 * ticks the state machine and matches screen orientation to the device's landscape orientation.
 * QuitApplication is the single exit path; when an SDK exists, quitting waits for that SDK's
 * logout callback.
 */
using Engine.Utility;
using Game.Context;
using Game.Context.Friend;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// 游戏的启动器。
/// 职责：
/// (1).加载设备参数。设置游戏画质，屏幕尺寸等参数。
/// (2).开启错误日志。
/// (3).初始化游戏框架，声音管理器，控制台等系统。
/// (4).设置资源加载方式，及地址。
/// (5).加载平台 SDK ，及相关参数。
/// </summary>
public sealed class AppManager : GlobalMonoSingleton<AppManager>
{
    public AppSetting settings;                      //游戏设置
    private Logger errorLogger;                      //错误日志
    private Logger gameLogger;                       //本地游戏日志

    public Game.Framework.ClientStateMachine _StateMachine { get; private set; }      //客户端状态机

    /// <summary>
    /// If the device check fails, nothing is set up: no loggers, no state machine and no SDK, so
    /// OnUpdate only runs the key and orientation handling.
    /// </summary>
    public void Init()
    {
        if (DeviceInfo.IsDeviceSupport())
        {
            InitSettings();
            InitEnvironment();
            InitFramework();
            InitPlatform();
        }
    }

    private void InitSettings()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        Application.targetFrameRate = GlobalConfigs._FPSLevel;
        Application.runInBackground = true;

        QualitySettings.SetQualityLevel(GlobalConfigs._QualityLevel);
        // With vSyncCount set to 0, Unity uses targetFrameRate instead of the display refresh
        // rate, so the configured FPS level takes effect.
        QualitySettings.vSyncCount = 0;

        // Casting the tick count to int keeps only its low 32 bits, which still differ between
        // launches.
        Random.seed = (int)System.DateTime.Now.Ticks;
        Time.timeScale = 1;
    }

    private void InitEnvironment()
    {
        // Both debug modes create the same two loggers, and DEBUG_INTERNAL also starts the debug
        // overlay. The release modes create neither logger, so WriteLog does nothing in them.
        switch (settings._Mode)
        {
            case APP_MODE.DEBUG:
                errorLogger = UnityUtils.AddComponent<Logger>(_CachedGameObject, false);
                // The file name is the start time with dots instead of colons, so it is a valid
                // file name, and each launch gets its own file.
                errorLogger.Init(Application.persistentDataPath + "/Error/", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".txt");
                // Every Unity log message is routed to the error logger, which writes only errors,
                // asserts and exceptions.
                Application.RegisterLogCallback(errorLogger.ErrorCallback);

                gameLogger = UnityUtils.AddComponent<Logger>(_CachedGameObject, true);
                gameLogger.Init(Application.persistentDataPath + "/Log/", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".txt");
                break;
            case APP_MODE.DEBUG_INTERNAL:
                DebugManager._Get.Init();
                errorLogger = UnityUtils.AddComponent<Logger>(_CachedGameObject, false);
                errorLogger.Init(Application.persistentDataPath + "/Error/", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".txt");
                Application.RegisterLogCallback(errorLogger.ErrorCallback);

                gameLogger = UnityUtils.AddComponent<Logger>(_CachedGameObject, true);
                gameLogger.Init(Application.persistentDataPath + "/Log/", System.DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") + ".txt");
                break;
            case APP_MODE.RELEASE_INTERNAL:
            case APP_MODE.RELEASE:
                break;
        }
    }

    private void InitFramework()
    {
        // Audio and network are initialised before the state machine exists, so states entered by
        // PushState can already use them.
        AudioManager._Get.Init();
        NetManager._Get.Init();

        //游戏启动，初始化状态机
        _StateMachine = new global::Game.Framework.ClientStateMachine();

        global::Game.Framework.LaunchState launch = new global::Game.Framework.LaunchState();
        // States are registered under string keys, and PushState below must use one of these exact
        // keys.
        _StateMachine.RegisterState("LAUNCH", launch);

        global::Game.Framework.LoadingState load = new global::Game.Framework.LoadingState();
        _StateMachine.RegisterState("LOADING", load);

        global::Game.Framework.LobbyState lobby = new global::Game.Framework.LobbyState();
        _StateMachine.RegisterState("LOBBY", lobby);

        global::Game.Framework.BattleState battle = new global::Game.Framework.BattleState();
        _StateMachine.RegisterState("BATTLE", battle);

        _StateMachine.PushState("LAUNCH");
    }

    private void InitPlatform()
    {
        // The SDK is created before notifications, and QuitApplication later relies on
        // PlatformManager._SDK to decide how to quit.
        PlatformManager._Get.Init(settings._Platform);
        if (DeviceInfo.IsMobileDevice()) //如果是移动平台，初始化通知中心
        {
            NotificationManager._Get.Init();
        }
    }

    public string GetAssetRootUrl()
    {
        // LOCAL gives the streaming assets directory. ONLINE gives a host root plus the platform
        // folder. EDITOR gives a fixed editor host. Any other value gives an empty string.
        switch (settings._AssetSource)
        {
            case ASSET_SOURCE.LOCAL:
                return GeneralUtils._StreamingDirectory;
            case ASSET_SOURCE.ONLINE:                
                // Because IsMobileDevice always returns true, the first root is always chosen, and
                // GetPlatformString yields "Android", so the result ends with "Android/".
                string root = DeviceInfo.IsMobileDevice() ?
                    "http://cdn.game.example/assets/" :
                    "http://192.168.7.13/";

                return root + DeviceInfo.GetPlatformString() + "/";
            case ASSET_SOURCE.EDITOR:
                return "http://192.168.7.180/Web/LevelEditor/";
        }
        return string.Empty;
    }

    public string GetActivityUrl()
    {
        return GetAssetRootUrl() + "Activity/";
    }

    //只是用于读取情况
    public DATA_SOURCE GetDataSource()
    {
        return settings._DataSource;
    }

    public string GetAppVersion()
    {
        return settings._AppVersion;
    }

    /// <summary>
    /// Only a change in the first version part forces an update. For example "1.2.3" against
    /// "1.4.0" gives false, "1.2.3" against "2.0.0" gives true, and "1.2" against "1.2.3" logs an
    /// error and gives true because the part counts differ.
    /// </summary>
    public bool CanUpdateForce(string ver)
    {
        bool value = false;

        if(settings._AppVersion.IsStringEqual(ver)) value = false;

        char[] fmt = { '.' };
        string[] current = settings._AppVersion.Split(fmt);
        string[] target = ver.Split(fmt);
        if (current.Length != target.Length)
        {
            Debug.LogError("Invalid version. AppVersion:" + settings._AppVersion + ", PatchAppVersion:" + ver);
            value = true;
        }
        else if (!current[0].IsStringEqual(target[0])) value = true;

        return value;
    }

    #region 平台事件处理

    /// <summary>
    /// Pause and resume are forwarded first to the game context and then to the notification
    /// manager.
    /// </summary>
    protected override void OnPause(bool isPause)
    {
        CoreContext._Get.PauseGame(isPause);
        NotificationManager._Get.DoAppPause(isPause);
    }

    protected override void OnUpdate()
    {
        // Escape opens the exit prompt on any device; Home does so only when IsMobileDevice is
        // true.
        if(Input.GetKeyDown(KeyCode.Escape) || (Input.GetKeyDown(KeyCode.Home) && DeviceInfo.IsMobileDevice()))
        {
            var friendMgr = FriendManager._Get;
            var userData = friendMgr.userData;
            // The key count is read on every matching key press, before the input and guide
            // checks.
            uint raidsKey = userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);

            //新手引导中不能退出游戏
            if (InterfaceManager.CanHandleInput() && !InterfaceManager.IsInterfaceShown<GuideInterface>())
            {
                string title = Localization.Localize("EXIT");
                // With keys left, the prompt uses the EXIT_HAS_KEY text with the count filled in,
                // for example 3 keys fills {0} with 3.
                if (raidsKey > 0)
                {
                    title = string.Format(Localization.Localize("EXIT_HAS_KEY"), raidsKey);
                }
                InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(title, MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
                {
                    if (result)
                    {
                        QuitApplication();
                    }
                    return true;
                });
            }
        }

        // The null check covers frames before InitFramework has run or when the device check
        // skipped it.
        if (_StateMachine != null) _StateMachine.Update();

        // Only the two landscape device orientations are mirrored, and portrait or flat
        // orientations leave the screen as it is. The inequality checks avoid assigning
        // Screen.orientation every frame.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)  //设备屏幕 向右横屏
        {
            if (Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)  //设备屏幕 向左横屏
        {
            if (Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight;
        }
    }
    public void QuitApplication()
    {
        // Unregistering first keeps shutdown messages out of the error log.
        Application.RegisterLogCallback(null);
        if(null!=PlatformManager._SDK)
        {
            // The application quits only when the SDK invokes this callback. FGWanAndroid does so
            // only when its logout result is "TRUE", while PlatformSDK_Internal does so
            // immediately.
            PlatformManager._SDK.Logout((HashParameters param)=>
            {
                Application.Quit();
            });
        }else
        {
            Application.Quit();
        }
    }

    private void OnApplicationQuit()
    {
        QuitApplication();
    }
    #endregion

    #region 模块管理

    public void WriteLog(string content)
    {
        // gameLogger exists only in the debug modes, so in release builds this call is silently
        // ignored.
        if (null != gameLogger)
        {
            content = GeneralUtils.GetNowTime() + content;
            gameLogger.Write(content);
        }
    }
    public void Vibrate()
    {
        // Vibration needs both the game setting and hardware support.
        if (!GlobalConfigs._Vibrate) return;
        if (SystemInfo.supportsVibration) Handheld.Vibrate();
    }
    #endregion
}
