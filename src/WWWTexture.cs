/*
 * Loads a texture by URL and shows it on targetTexture, holding one reference to the newest result
 * and dropping the previous one.
 */
using UnityEngine;
using Game.Extension.Asset;
using Game.Extension.Utils;

public class WWWTexture : MonoExtension
{
    private DownloadableTexture cachedTexture;
    public UITexture targetTexture;

    public void LoadTexture(string URL)
    {
        AssetManager.LoadDynamicTexture(URL, (DownloadableTexture result) =>
        {
            if (null != result)
            {
                // The new texture gains a reference before the old one loses its own, so reloading
                // the same texture never drops it to zero in between.
                result.AddRef();
            }
            if (null != cachedTexture)
            {
                cachedTexture.DecRef();
            }
            cachedTexture = result;
            if (null != cachedTexture)
            {
                targetTexture.mainTexture = cachedTexture._CachedObject as Texture2D;
            }
        });
    }

    protected override void OnRelease()
    {
        base.OnRelease();
        // The held reference is released when this component is released.
        if (null != cachedTexture)
        {
            cachedTexture.DecRef();
            cachedTexture = null;
        }
    }
}
