/*
 * Lays out one icon per skill of a character in a grid under this object. SetCharacterSkill skips
 * null entries and the normal skill, and AddIcon places each new icon by its position in the list.
 * The list is never cleared, so repeated calls append.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Extension;
using Game.Extension.Asset;
using Game.Data;
using Game.Extension.Utils;


public class SkillIcons : MonoExtension
{
	public int maxLineCount;
	public int spriteSize;
	public int offset = 39;
	
	private List<SkillIcon> skillIcons = new List<SkillIcon>();
	
	public void SetCharacterSkill(int character)
	{
		ActorData actorData = DataManager._Get.GetActorData((uint)character);

		foreach (object skillEntry in actorData.skills)
		{
			if (null == skillEntry)
			{
				continue;
			}
			uint skill = (uint)skillEntry;
			if (skill == actorData.normalSkill)
			{
				continue;
			}
			SkillData data = DataManager._Get.GetSkillData(skill);
			AddIcon(data.uiAtlasName, data.uiSpriteName);
		}
	}
	
	private void AddIcon(string atlasName, string spriteName)
	{
		float xPos, yPos;
		
		int index = skillIcons.Count;
		if (maxLineCount <= 0)
		{
			xPos = index * offset;
			yPos = 0;
		}
		else
		{
			// With maxLineCount 3 and offset 39, index 4 lands at column 1, row 1: x=39, y=-39, so
			// rows grow downward.
			xPos = index % maxLineCount * offset ;
			yPos = -(index / maxLineCount) * offset;
		}
		
        GameObject go = UnityUtils.LoadGenerate<GameObject>("GUI/Widget/SkillIcon");
        go.ChangeLayer(_CachedGameObject.layer);
		
		go.transform.parent = _CachedTransform;
		go.transform.localPosition = new Vector3(xPos, yPos, -1f);
		go.transform.localScale = Vector3.one;
		
		SkillIcon icon = go.GetComponent<SkillIcon>();
		icon.SetIcon(atlasName, spriteName, spriteSize);
		
		skillIcons.Add(icon);
	}
}
