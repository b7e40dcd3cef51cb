// Stand-in for NGUI 3.x's UIAtlas and UISpriteData: the list of named sprites in an atlas (see README).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList
	{
		get { if (mSprites == null) mSprites = new List<UISpriteData>(); return mSprites; }
		set { mSprites = value; }
	}

	/// <summary>
	/// This stub only scans this atlas's own list, while NGUI's UIAtlas hands the lookup to its
	/// replacement atlas when one is set.
	/// </summary>
	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		List<UISpriteData> sprites = spriteList;
		for (int i = 0; i < sprites.Count; ++i)
			if (sprites[i] != null && sprites[i].name == name) return sprites[i];
		return null;
	}
}
