/*
 * Forwards named method calls from Unity to the current Android activity through the Java bridge,
 * and always posts them onto the activity's UI thread. The activity reference is read once from
 * UnityPlayer and kept in a static field until Dispose hands it to GeneralUtils.Destroy.
 * Exceptions raised while posting the call are logged as warnings instead of being rethrown.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 第三方接口
/// </summary>
public static class AndroidPlugin
{
    private static AndroidJavaObject _androidActivity;
    private static AndroidJavaObject GetCurrentActivity()
    {
        if (_androidActivity == null)
        {
            // The UnityPlayer class handle is disposed as soon as currentActivity has been read;
            // only the activity object is kept.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                _androidActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
        return _androidActivity;
    }
    /// <summary>
    /// 调用 Android 方法
    /// </summary>
    /// <param name="method">方法</param>
    /// <param name="args">参数</param>
    public static void Call(string method, params object[] args)
    {
        try
        {
            // The inner call runs later on the Android UI thread, so this try/catch only covers
            // scheduling the runnable, not the named method itself.
            GetCurrentActivity().Call("runOnUiThread", new AndroidJavaRunnable(()=>
            {
                GetCurrentActivity().Call(method, args);
            }));
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    public static void Dispose()
    {
        GeneralUtils.Destroy(ref _androidActivity);
    }
}
