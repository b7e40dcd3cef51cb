/*
 * Provides the in-house login with no external SDK. Login opens the account window through an
 * interface event, and the submitted name becomes the account passed to the login callback,
 * together with phone and a fixed token. The phone field is never assigned, so it is always 0. Pay
 * only stores its callback, and Logout invokes its callback immediately with null parameters, so
 * AppManager quits without waiting. PlatformPlayerData_Internal adds nothing to its base class.
 */
using System.IO.Compression;

using Game.Extension;
using Game.Extension.Utils;
using Game.Context;

public class PlatformPlayerData_Internal : PlatformPlayerData
{
}

public class PlatformSDK_Internal : PlatformSDK
{
    // 帐号
    private string account;
    // 手机号
    private int phone;
    // 登录事件
    private System.Action<HashParameters> callback;

    // 支付事件
    private System.Action<HashParameters> payCallback;
    // 登出事件
    private System.Action<HashParameters> logoutCallback;

    /// <summary>
    /// 初始化并启动SDK
    /// </summary>
    public override bool InitSDK()
    {
        return true;
    }

    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="callback"></param>
    public override void Login(System.Action<HashParameters> callback)
    {
        this.callback = callback;
        // The window receives an onSubmit action and calls it with the entered name. Until that
        // happens the login callback is only stored.
        InterfaceManager.DispatchEvent("Activate.AccountWindow", HashParameters.Build(
            "onSubmit", new System.Action<string>((roleName) =>
            {
                account = roleName;

                // The stored callback field is read when the window submits, so a later Login call
                // replaces which callback receives the result.
                GeneralUtils.Invoke(this.callback, HashParameters.Build(
                    "PlatformAccount", account,
                    "phone", phone,
                    "token", "YOUR_INTERNAL_TOKEN"), false);

            })));
    }

    /// <summary>
    /// 充值
    /// </summary>
    public override void Pay(string productName, int productId, int num, System.Action<HashParameters> callback)
    {
        // The pay callback is stored but not invoked, so callers of Pay here get no result.
        this.payCallback = callback;
    }

    /// <summary>
    /// 登出
    /// </summary>
    public override void Logout(System.Action<HashParameters> callback)
    {
        logoutCallback = callback;

        // The callback runs synchronously inside Logout, before this method returns.
        GeneralUtils.Invoke<HashParameters>(ref logoutCallback, null, true);
    }

}
