/*
 * Implements the platform SDK by sending commands to the Android activity through AndroidPlugin
 * and handling results in private one-string handlers. That single-string shape matches Unity
 * messages sent from Java to the GameObject whose name InitSDK registers. Login, Pay and Logout
 * each store their callback in a field before sending the command, and each new request replaces
 * the previous callback. The matching handler parses the comma-separated or TRUE/FALSE result
 * string and invokes that stored callback.
 */
using System.IO.Compression;

using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;
using Game.Context;


/// <summary>
/// Android 平台核心接口
/// </summary>
public class FGWanAndroid : PlatformSDK
{
    // 登录事件
    private System.Action<HashParameters> loginCallback;
    // 支付事件
    private System.Action<HashParameters> payCallback;
    // 登出事件
    private System.Action<HashParameters> logoutCallback;

    /// <summary>
    /// 初始化SDK
    /// </summary>
    public override bool InitSDK() //回调到 Onfunction 的代码
    {
        // The GameObject name is passed to the Java side so it knows which object should receive
        // the result messages; this must happen before Login, Pay or Logout can get answers.
        AndroidPlugin.Call("SetUnityListener", new object[] { _CachedGameObject.name });
        return true;
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="callback">登录回调</param>
    public override void Login(System.Action<HashParameters> callback)
    {
        loginCallback = callback;

        AndroidPlugin.Call("Login");
    }


    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="callback">充值回调</param>
    public override void Pay(string productName, int productId, int num, System.Action<HashParameters> callback)
    {
        payCallback = callback;

        // The product id is sent as text and the server id as "S" plus the last server id, so last
        // server 12 becomes "S12". The quantity stays an int.
        AndroidPlugin.Call("Pay", productName, productId.ToString(), "S"+GlobalConfigs._LastServerID.ToString(), num);
    }


    //提交角色信息
    public override void SubmitRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel)
    {
        AndroidPlugin.Call("SubmitRoleInfo", serverId, serverName, roleId, roleName, roleLevel);
    }



    /// <summary>
    /// 登出
    /// </summary>
    public override void Logout(System.Action<HashParameters> callback)
    {
        logoutCallback = callback;

        AndroidPlugin.Call("Logout");
    }

    /// <summary>
    /// 切换账户返回
    /// </summary>
    /// <param name="param"></param>
    private void OnSwitchAccountResult(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            Debug.LogError("The parameters of OnSwitchAccountResult is null.");
            return;
        }

        string[] arr = param.SplitString(',');
        if(null == arr || arr.Length == 0)
        {
            Debug.LogError("The parameters of OnLoginResult is invalid:" + param);
            return;
        }

        // Only the first field decides the outcome. The app id and token are read but only the
        // context's account switch is triggered.
        string result = arr[0];
        if (result.IsStringEqual("TRUE"))
        {
            string appId = arr[1];
            string token = arr[2];

            TSingleton<CoreContext>._Get.SwitchAccount();
        }
        else
        {
            Debug.LogError("# Switch account failed.");
        }
    }

    /// <summary>
    /// 登录平台返回
    /// </summary>
    /// <param name="param">登录结果 'TRUE,appid,token,username','False'</param>
    private void OnLoginResult(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            Debug.LogError("The parameters of OnLoginResult is null.");
            return;
        }

        string[] arr = param.SplitString(',');
        if (null == arr || arr.Length == 0)
        {    
            Debug.LogError("The parameters of OnLoginResult is invalid:" + param);
            return;
        }

        // The expected form is "TRUE,appId,token,account", so "TRUE,a1,t9,bob" gives appId a1,
        // token t9 and account bob.
        string result = arr[0];
        if(result.IsStringEqual("TRUE"))
        {
            string appId = arr[1];
            string token = arr[2];
            string account = arr[3];

            AppManager._Get.WriteLog("AppId:" + appId + ", PlatformAcc:" + account);

            // PlatformPlayerData.ReadInfo later reads the "PlatformAccount" and "token" keys from
            // these parameters. The phone entry is a fixed value, not a device value.
            HashParameters parameters = HashParameters.Build(
                "appId", appId,
                "PlatformAccount", account,
                "phone", 10086,
                "token", token);

            Debug.Log("<Platform login:>username(PlatformAccount):"+account);

            GeneralUtils.Invoke(ref loginCallback, parameters, true);
        }
        else if(result.IsStringEqual("FALSE"))
        {
            //登录失败，不做处理
        }
        else
        {
            Debug.LogError("The parameters' format of OnLoginResult is " + " is invalid:" + param);
        }
    }

    /// <summary>
    /// 充值流程完成
    /// </summary>
    /// <param name="param"></param>
    private void OnPayResult(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            Debug.LogError("The parameters of OnPayResult is null.");
            return;
        }

        // Any non-empty result other than "TRUE" reports failure to the pay callback, while an
        // empty one reports nothing.
        bool ret = param.IsStringEqual("TRUE");

        HashParameters parameters = HashParameters.Build(
            "result", ret);

        GeneralUtils.Invoke(ref payCallback, parameters, true);
    }
    /// <summary>
    /// 登出平台返回
    /// </summary>
    /// <param name="param"></param>
    private void OnLogoutResult(string param)
    {
        if (string.IsNullOrEmpty(param))
        {
            Debug.LogError("The parameters of OnPayResult is null.");
            return;
        }

        // Only "TRUE" invokes the logout callback, with null parameters, and with any other value
        // AppManager's pending quit does not run.
        bool ret = param.IsStringEqual("TRUE");
        if(ret)
        {
            GeneralUtils.Invoke<HashParameters>(ref logoutCallback, null, true);
        }
    }
}
