/*
 * Attaches a color flash effect component to the given holder object.
 */
using UnityEngine;

public class TextureColorFlashFactory : ScreenEffectFactory
{
    protected override ScreenEffectBase Create(GameObject holder)
    {
        return holder.AddComponent<TextureColorFlashScreenEffect>();
    }
}
