/*
 * Base for effects drawn with a UITexture. InitEffect runs from Awake, so a texture passed to
 * SetTexture after the component is added does not stop the default from being built. That default
 * loads a prefab under this object, takes its UITexture, and gives it a new black 2x2 texture
 * sized 960 by 640. Destroy removes the game object, the prefab instance and the main texture.
 */
using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// Screen effect implement with texture.
/// </summary>
public abstract class TextureScreenEffect : ScreenEffectBase
{
	public override void Destroy()
	{
		base.Destroy();
		
		if (null != defaultPrefabInstance) {
			UnityUtils.Destroy(defaultPrefabInstance);
			defaultPrefabInstance = null;
		}
		
		if (null != texture) {
            // The main texture is destroyed too, including one that came in through SetTexture.
            UnityUtils.Destroy(texture.mainTexture);
			texture.mainTexture = null;
		}
	}
	
	/* 设置透明物体 */
	protected override void InitEffect()
	{
		base.InitEffect();

        if (null == texture) {
            defaultPrefabInstance = UnityUtils.LoadGenerate<GameObject>("GUI/Effect/_Def_Texture_Fade");
            defaultPrefabInstance.transform.parent = _CachedTransform;
            // This picks the UITexture inside the loaded prefab.
            texture = defaultPrefabInstance.GetComponentInChildren<UITexture>();
            
            // If nothing, use default texture.
            var solidColor = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            solidColor.SetPixel(0, 0, Color.black);
            solidColor.SetPixel(0, 1, Color.black);
            solidColor.SetPixel(1, 0, Color.black);
            solidColor.SetPixel(1, 1, Color.black);
            solidColor.Apply();
            
            // Setup dimension.
            texture.mainTexture = solidColor;
            texture.width = 960;
            texture.height = 640;
        }
	}
	
	public void SetTexture(UITexture source)
	{
		texture = source;
	}
	
	public void SetTexture(string textureName)
	{
		
	}
	
	/* 成员数据 */
	protected UITexture texture;
	/// <summary>
	/// Non-null only when the default prefab was loaded; subclasses check it to know the default
	/// black texture is in use.
	/// </summary>
	protected GameObject defaultPrefabInstance;
}
