/*
 * One skill icon: SetIcon loads the named atlas and places the sprite anchored top-left, and
 * SetCoolTime sets the mask's fill fraction.
 */
using UnityEngine;
using Game.Extension;
using Game.Extension.Asset;

public class SkillIcon : MonoExtension
{
	public UISprite mask;
	public UISprite skillIcon;
	
	public void SetIcon(string atlasName, string spriteName, int spriteSize)
	{
		UIAtlas atlas = AssetManager.Load(string.Empty, atlasName, typeof(UIAtlas)) as UIAtlas;
		skillIcon.atlas = atlas;
		skillIcon.spriteName = spriteName;
		skillIcon.pivot = UIWidget.Pivot.TopLeft;
		// A size of zero or less keeps the sprite's native size; otherwise it becomes a square of
		// that size.
		if (spriteSize <= 0)
		{
			skillIcon.MakePixelPerfect();
		}
		else
		{
			skillIcon.width = spriteSize;
			skillIcon.height = spriteSize;
		}
	}
	
	public void SetCoolTime(float percent)
	{
		mask.fillAmount = percent;
	}
}
