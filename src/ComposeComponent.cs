/*
 * Marks a hero slot with a red frame when the shown hero is listed as second commander in the
 * target hero's rechange data.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using Game.Context.Item;

public class ComposeComponent : MonoExtension
{
    private UISprite	rechangeSpecialSprite;
	
	public void SetCharacter(HeroDataBase target, HeroDataBase hero)
	{
		// The frame is hidden first on every call, so each early return below leaves it hidden.
		if(null != rechangeSpecialSprite)
			NGUITools.SetActiveSelf(rechangeSpecialSprite.cachedGameObject, false);
		
		if(hero == null || target == null)
			return;
		
		List<RechangeData> rechangeList = DataManager._Get.GetRechangeData(target._ID);
		if(null == rechangeList)
			return;

		int rechangeIndex = rechangeList.FindIndex((RechangeData data) =>
		       {
			       return hero._ID == data.secondCommander;
		       }
		);
		
		  // No matching entry means no pairing, so the frame stays hidden.
		  if(-1 == rechangeIndex)
			  return;
		  
		// Created once and reused afterwards; it takes the size of the UIWidget on this object at
		// creation and is drawn at depth 7.
		if(null == rechangeSpecialSprite)
		{
			  UIWidget widget = GetComponent<UIWidget>();
			  rechangeSpecialSprite = NGUITools.AddChild<UISprite>(_CachedGameObject);
			
			  rechangeSpecialSprite.type = UISprite.Type.Sliced;
			  rechangeSpecialSprite.color = Color.red;
			  rechangeSpecialSprite.width = widget.width;
			  rechangeSpecialSprite.height = widget.height;
			  rechangeSpecialSprite.depth = 7;
			  
			  Interface.ChangeSprite(rechangeSpecialSprite, "EmbattleAtlas", "zhuangbeikuang");
		}
		
		NGUITools.SetActiveSelf(rechangeSpecialSprite.cachedGameObject, true);
	}
}
