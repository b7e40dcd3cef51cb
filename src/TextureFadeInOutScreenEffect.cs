/*
 * Fades the texture's alpha linearly over the "time" parameter, from 0 to 1 for FadeOut and from 1
 * to 0 for FadeIn. iTween's completion callback calls OnEffectEnd to mark the effect finished.
 */
using UnityEngine;

public class TextureFadeInOutScreenEffect : TextureScreenEffect
{
	public enum FadeType
	{
		FadeIn,
		FadeOut
	}

	private void UpdateTextureAlpha(float alpha)
	{
		texture.alpha = alpha;
	}

	public override void DoEffect(HashParameters parameters)
	{
		// Do general paramerters.
		base.DoEffect(parameters);

        // These use the Get overload with no default, which asserts that the key is present.
        FadeType fadeType = parameters.Get<FadeType>("fade");
        float totalTime = parameters.Get<float>("time");

		float start = fadeType == FadeType.FadeOut ? 0f : 1f;
        float end = fadeType == FadeType.FadeOut ? 1f : 0f;

		if (null !=  texture && null != texture.mainTexture) {
			
			texture.alpha = start;
			
			iTween.ValueTo(
				_CachedGameObject, 
				iTween.Hash(
					"from", start, 
					"to", end, 
					"easeType", "linear", 
					"time", totalTime, 
					"onupdate", "UpdateTextureAlpha", 
					"oncomplete", "OnEffectEnd"
				)
			);
		} else {
			OnEffectEnd();
		}
	}
}
