/*
 * Creates the platform SDK component chosen by the provider setting as a child of this manager,
 * calls InitSDK on it, and publishes it through the static _SDK property. Four providers have an
 * implementation. For the remaining listed values no SDK is created, _SDK keeps its previous
 * value, and AppManager then quits without a logout step. On deletion, the SDK is logged out with
 * no callback and then released.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 平台 SDK 管理器
/// </summary>
public class PlatformManager : GlobalMonoSingleton<PlatformManager>
{
    //平台类型
    public PLATFORM_PROVIDER platform;

    /// <summary>
    /// The property is static, so the SDK can be reached as PlatformManager._SDK without going
    /// through the singleton instance.
    /// </summary>
    public static PlatformSDK _SDK { get; private set;}

    public void Init(PLATFORM_PROVIDER platform)
    {
        this.platform = platform;
        switch (platform)
        {
            case PLATFORM_PROVIDER.INTERNAL:
                _SDK = UnityUtils.AddComponentAsChild<PlatformSDK_Internal>("_Internal", _CachedGameObject, false);
                _SDK.InitSDK();
                break;
            case PLATFORM_PROVIDER.FGwan:
                _SDK = UnityUtils.AddComponentAsChild<FGWanAndroid>("_FGWanAndroid", _CachedGameObject, false);
                _SDK.InitSDK();
                break;
            case PLATFORM_PROVIDER._91_Android:
                _SDK = UnityUtils.AddComponentAsChild<Nd91Android>("_Nd91Android", _CachedGameObject, false);
                _SDK.InitSDK();
                break;
            case PLATFORM_PROVIDER.UC_Android:
                _SDK = UnityUtils.AddComponentAsChild<UcAndroid>("_UcAndroid", _CachedGameObject, false);
                _SDK.InitSDK();
                break;
            case PLATFORM_PROVIDER.DC_Android:
                break;
            case PLATFORM_PROVIDER.PPS_Android:
                break;
            case PLATFORM_PROVIDER.Oppo_Android:
                break;
            case PLATFORM_PROVIDER.MIgame_Android:
                break;
            case PLATFORM_PROVIDER._360_Android:
                break;
        }
    }

    protected override void OnDelete()
    {
        if(null != _SDK)
        {
            // Passing null means nothing waits on this logout's result.
            _SDK.Logout(null);
            _SDK.Release();
        }
    }
}
