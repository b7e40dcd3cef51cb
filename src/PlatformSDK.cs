/*
 * Base type for platform SDKs. Subclasses must implement InitSDK, and every other operation does
 * nothing by default, so a subclass that does not override Login or Logout never invokes the
 * callback it receives.
 */
using Game.Extension;
using UnityEngine;

/// <summary>
/// 平台 SDK
/// </summary>
public abstract class PlatformSDK : MonoExtension
{
    public abstract bool InitSDK();

    public virtual void Release()
    {
    }

    public virtual void Login(System.Action<HashParameters> callback)
    {
    }

    public virtual void Pay(string productName, int productId, int num, System.Action<HashParameters> callback)
    {
       
    }

    /// <summary>
    /// 提交角色信息
    /// </summary>
    public virtual void SubmitRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel)
    {
    }

    public virtual void Logout(System.Action<HashParameters> callback)
    {
    }

}
