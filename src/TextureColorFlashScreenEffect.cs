/*
 * Flashes a colored texture by tweening its alpha from startAlpha to endAlpha with iTween, reading
 * time, count, color, alphas and loop from the parameters with defaults. In loop mode the tween
 * ping-pongs with no end. Otherwise, each tween's completion calls DoEachEffect again; that method
 * counts the flashes down and ends the effect when none are left. With no texture the effect ends
 * at once.
 */
using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// Texture color flash screen effect.
/// </summary>
public class TextureColorFlashScreenEffect : TextureScreenEffect
{
    private int flashCount;

    private float time;

    private float startAlpha;

    private float endAlpha;

    private bool loop;

    public override void DoEffect(HashParameters parameters)
    {
        // Do general paramerters.
        base.DoEffect(parameters);

        time = parameters.Get<float>("time", 0.25f);
        // A count of 0 or less ends the effect on the first DoEachEffect call, with no flash
        // shown.
        flashCount = parameters.Get<int>("count", 1);
        var color = parameters.Get<Color>("color", Color.red);
        startAlpha = parameters.Get<float>("startAlpha", 0f);
        endAlpha = parameters.Get<float>("endAlpha", 0.3f);
        loop = parameters.Get<bool>("loop", false);

        if (null != texture && null != texture.mainTexture) {

            // Loop mode never calls OnEffectEnd itself, so effectFinished stays false until
            // Terminate is called.
            if (loop) {
                DoLoopEffect(color);
            } else {
                DoEachEffect(color);
            }
        }
        else {
            OnEffectEnd();
        }
    }

    protected void DoLoopEffect(Color color)
    {
        texture.color = color;
        texture.alpha = startAlpha;
        
        iTween.ValueTo(
            _CachedGameObject,
            iTween.Hash(
                "from", startAlpha,
                "to", endAlpha,
                "easeType", "linear",
                "time", time,
                "onupdate", "UpdateTextureAlpha",
                "looptype", "pingpong",
                "ignoreTimeScale", true
            )
        );
    }

    protected void DoEachEffect(Color color)
    {
        // Once is end, pop.
        if (flashCount <= 0) {
            OnEffectEnd();
            return;
        }

        // With count 2 the calls go: flash, flash, then a third call finds 0 and ends the effect.
        flashCount--;
        texture.color = color;
        texture.alpha = startAlpha;

        // iTween calls UpdateTextureAlpha and DoEachEffect by name on this game object, and passes
        // color back in through oncompleteparams.
        iTween.ValueTo(
            _CachedGameObject,
            iTween.Hash(
                "from", startAlpha,
                "to", endAlpha,
                "easeType", "linear",
                "time", time,
                "onupdate", "UpdateTextureAlpha",
                "oncomplete", "DoEachEffect",
                "oncompleteparams", color,
                "ignoreTimeScale", true
            )
        );
    }

    protected void UpdateTextureAlpha(float val)
    {
        texture.alpha = val;
    }

    protected override void InitEffect()
    {
        base.InitEffect();
        
        // Build flash texture if is used from defult prefab.
        if (null != defaultPrefabInstance) {
            // The base class has already built the default black 2x2 texture; painting it white
            // lets texture.color alone decide the flash color.
            var solidColor = (texture.mainTexture as Texture2D);
            solidColor.SetPixel(0, 0, Color.white);
            solidColor.SetPixel(0, 1, Color.white);
            solidColor.SetPixel(1, 0, Color.white);
            solidColor.SetPixel(1, 1, Color.white);
            solidColor.Apply();
        }
    }
}
