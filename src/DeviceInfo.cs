/*
 * Answers platform questions for the rest of the client. IsMobileDevice and IsDeviceSupport return
 * true in every case, IsIOS always returns false and IsAndroid always returns true, so
 * GetPlatformString returns "Android". AppManager uses these answers to pick asset URLs, key
 * handling and whether to start notifications.
 */
using UnityEngine;

/// <summary>
/// 获取设备信息（手机，相机）
/// </summary>
public static class DeviceInfo
{
    private static string PLATFORM_IOS = "IOS";
    private static string PLATFORM_ANDROID = "Android";
    private static string PLATFORM_WIN = "Windows";

    public static bool IsMobileDevice()
    {
        return true;
    }

    public static string GetPlatformString()
    {
        if (IsIOS()) return PLATFORM_IOS;
        if (IsAndroid()) return PLATFORM_ANDROID;
        return PLATFORM_WIN;
    }

    public static bool IsIOS()
    {
        bool isIOS = false;
        if (!IsMobileDevice()) return isIOS;
        return isIOS;
    }

    public static bool IsAndroid()
    {
        bool isAndroid = false;
        if (!IsMobileDevice()) return isAndroid;

        isAndroid = true;
        return isAndroid;
    }

    public static bool IsDeviceSupport()
    {
        return true;
    }

    public static string GetDeviceUniqueId()
    {
        // Returns Unity's device identifier unchanged.
        return SystemInfo.deviceUniqueIdentifier;
    }
}
