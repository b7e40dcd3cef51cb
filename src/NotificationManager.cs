/*
 * Manages local notifications through AndroidPlugin calls on the current activity. Init cancels
 * any scheduled and shown notifications, and PushNotification forwards a notification request
 * built from HashParameters.
 */
using Game.Extension;

/// <summary>
/// 管理本地消息通告
/// </summary>
public class NotificationManager : GlobalMonoSingleton<NotificationManager>
{
    public void Init()
    {
        ClearNotification();
    }

    #region 系统通知事件
    /// <summary>
    /// 核心系统通知触发事件
    /// </summary>
    public void DoAppPause(bool isPaused)
    {

    }
    #endregion


    #region 本地消息通告
    private void PushNotification(HashParameters args)
    {
        // The activity method name comes from the arguments themselves, and id, title, message and
        // seconds are passed in that order.
        string method = args.Get<string>("method");
        int id = args.Get<int>("id");
        string title = args.Get<string>("title");
        string message = args.Get<string>("message");
        int seconds = args.Get<int>("seconds");

        AndroidPlugin.Call(method, id, title, message, seconds);
    }
    private void ClearNotification()
    {
        AndroidPlugin.Call("UnRegisterScheduleNotification");
        AndroidPlugin.Call("CancelAllNotification");
    }
    #endregion
}
