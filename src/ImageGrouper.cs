/*
 * Lays out a fixed set of child sprites in a row or column and shows only the first N of them.
 * CheckGroup gathers the sprites once, sorted by name, and SetEnabledCount then activates the
 * first count sprites and repositions all of them, spacing them by the first sprite's x scale plus
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageGrouper : MonoExtension
{
	public enum ALIGNMENT : int
	{
		LEFT = 0,
		CENTER = 1,
		RIGHT = 2
	}
	
	public enum STYLE : int
	{
		HORIZONTAL,
		VERTICAL
	}

	public ALIGNMENT	alignment;
	public float		offset;
	public STYLE		style;
	public bool			_SortByDepth = false;
	
	private List<UISprite>	enabledSprites = new List<UISprite>();
	/// <summary>
	/// Set before the sprites are gathered, so the SetEnabledCount(0) call at the end of CheckGroup
	/// re-enters CheckGroup and returns at once instead of recursing.
	/// </summary>
	private bool			grouped = false;//不知道为什么，Awake里面不work，以防万一所以多了个variable
	
	protected override void OnAwake()
	{
		CheckGroup();
	}
	
	public void SetEnabledCount(int count)
	{
		CheckGroup();
		
		// Spacing uses the first sprite's local x scale as the width of every sprite, so
		// there is nothing to lay out when enabledSprites is empty.
		if(enabledSprites.Count == 0)
			return;
		float start = enabledSprites[0].cachedTransform.localScale.x;
		// For CENTER with scale 10, count 3 and offset 2: size is 30, then 34, then -17 + 5 = -12,
		// so the sprites sit at -12, 0 and 12.
		float size	= enabledSprites[0].cachedTransform.localScale.x * count;
		
		if(ALIGNMENT.CENTER != alignment)
		{
			size = 0.0f;
		}
		else
		{
			//有多少个图，就增加多少个间隔
			if(count > 1)
			{
				size += (count - 1) * offset;
			}
			//居中对齐
			size = -size * 0.5f + start * 0.5f;
		}
		
		for(int i = 0; i < enabledSprites.Count; ++i)
		{
			// Sprites past count are hidden but still moved along the same line.
			enabledSprites[i].cachedGameObject.SetActive(i < count);
			
			Vector3 position = (STYLE.HORIZONTAL == style) ? new Vector3(size, 0, 0) : new Vector3(0, size, 0);
			
			if(alignment == ALIGNMENT.CENTER)
			{
				enabledSprites[i].cachedTransform.localPosition = position;
				size += (start + offset);
			}
			else
			{
				enabledSprites[i].cachedTransform.localPosition = position;
				// RIGHT starts at zero and steps leftward by scale plus offset.
				size += (ALIGNMENT.LEFT == alignment) ? (start + offset) : -(start + offset);
			}
		}
	}
	
	internal static int CompareSprite(UISprite x, UISprite y)
	{
		return x.name.CompareTo(y.name);
	}
	
	internal void CheckGroup()
	{
        if (grouped) return;//如果已经group，不执行，省得每次changebind的时候都统计一遍
		grouped = true;
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		//要把sprite按照名字排序
		System.Array.Sort(sprites, CompareSprite);
		
		foreach(UISprite obj in sprites)
		{
			if(!obj.name.Contains("disable"))
			{
				enabledSprites.Add(obj);
			}
		}
		
		if(_SortByDepth)
			enabledSprites.Sort(SortByDepth);
		
		SetEnabledCount(0);
	}
	
	private int SortByDepth(UISprite x, UISprite y)
	{
		if(x.depth < y.depth)
			return -1;
		else
			return 1;
	}
}
