// Stand-in for NGUI 3.x's UISprite: a sprite picked by name from an atlas (see README).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas == value) return;
			mAtlas = value;
			// A sprite without a name takes the atlas's first sprite, as NGUI does.
			if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
				mSpriteName = mAtlas.spriteList[0].name;
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = string.IsNullOrEmpty(value) ? "" : value; }
	}

	public UISpriteData GetAtlasSprite ()
	{
		return (mAtlas != null && !string.IsNullOrEmpty(mSpriteName)) ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return (sp != null) ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : base.border;
		}
	}

	// Sizes the widget to the sprite's own size in the atlas (even numbers, as NGUI rounds them).
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
		{
			int x = sp.width + sp.paddingLeft + sp.paddingRight;
			int y = sp.height + sp.paddingTop + sp.paddingBottom;
			if ((x & 1) == 1) ++x;
			if ((y & 1) == 1) ++y;
			width = x;
			height = y;
		}
	}
}
