using System;
using UnityEngine;

/// <summary>
/// Level result reward box.
/// </summary>
public class LevelResultRewardBox : MonoExtension
{
	public UISprite openSprite;
	public UISprite closeSprite;
	public UISprite lightSprite;
	
	public UnityEngine.BoxCollider selectButton;

	/// <summary>
	/// Enables the select.
	/// </summary>
	/// <param name='enable'>
	/// Enable.
	/// </param>
	public void EnableSelect(bool enable)
	{
		selectButton.enabled = enable;
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		openSprite.gameObject.SetActive(false);
		closeSprite.gameObject.SetActive(true);
		lightSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Open the specified showLight.
	/// </summary>
	/// <param name='showLight'>
	/// perform animation if true
	/// </param>
	public void Open(bool showLight)
	{
		openSprite.gameObject.SetActive(true);
		closeSprite.gameObject.SetActive(false);
		// Only with showLight is the open sprite set to white and the light faded in over 0.5 s;
		// otherwise the light keeps whatever state it had.
		if(showLight)
		{
			openSprite.color = Color.white;
			Action<object> initEffect = (obj) =>
			{
				var alpha = (TweenAlphaEffect)obj;
				alpha._AlphaFrom = 0;
				alpha._AlphaTo = 1;
				alpha._LastTime = 0.5f;
			};
			
			Interface.AddEffect<TweenAlphaEffect>(lightSprite.gameObject, true, null, initEffect);
		}
	}

	public void OpenDisabled()
	{
		Open(false);
		// Open(false) leaves the light as it is; the grey tint marks a box that was not picked.
		openSprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
	}

	private void OnSelectBox()
	{
		// The parent object must have a SelectBox method that receives this box.
		Game.Extension.Utils.UnityUtils.Call(_CachedTransform.parent.gameObject, "SelectBox", this);
	}
}
