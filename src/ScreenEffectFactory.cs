/*
 * Makes a screen effect by creating an empty holder object under the controller singleton's
 * transform, then letting the subclass attach its effect component to that holder.
 */
using UnityEngine;

/// <summary>
/// The factory for create determinded screen effect.
/// </summary>
public abstract class ScreenEffectFactory
{
    public ScreenEffectBase Create()
    {
        GameObject screenEffectObject = CreateObject();
        return Create(screenEffectObject);
    }

    protected abstract ScreenEffectBase Create(GameObject holder);
    
    protected GameObject CreateObject()
    {
        var holder = new GameObject("__ScreenEffectHolder__");
        holder.transform.parent = ScreenEffectController._Get._CachedTransform;
        return holder;
    }
}
