/*
 * Platform SDK adapter that, on init, passes this object's name to the Android plugin as its
 * listener and reports success; login and pay do nothing.
 */
using Game.Extension;

public class UcAndroid : PlatformSDK
{
    public override bool InitSDK()
    {
        AndroidPlugin.Call("SetUnityListener", _CachedGameObject.name);

        return true;
    }

    public override void Login(System.Action<HashParameters> callback)
    {
    }

    public override void Pay(string productName, int productId, int num, System.Action<HashParameters> callback)
    {
    }
}
