using UnityEngine;

/// <summary>
/// Screen effect factory for fade texture.
/// </summary>
public class TextureFadeInOutFactory : ScreenEffectFactory
{
    protected override ScreenEffectBase Create(GameObject holder)
    {
        return holder.AddComponent<TextureFadeInOutScreenEffect>();
    }
}
