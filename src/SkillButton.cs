/*
 * Skill button whose radial mask and label show cooldown. The mask also gates use, since clicks
 * only reach the controlled player's UseSkill while its fill is zero.
 */
using UnityEngine;
using Game.Extension;
using Game.Context;
using Game.Data;

public class SkillButton : MonoExtension
{
	public UILabel coolTimeLabel;
	public UISprite onSprite;				//可使用的技能图标
	public UISprite coolMask;
	
	/// <summary>
	/// Readable only inside this class, where OnUseSkill passes it to UseSkill.
	/// </summary>
	public uint skillId
	{
		private get;
		set;
	}
	
	public void ResetContent()
	{
		_CachedGameObject.SetActive(true);
		coolMask.fillAmount = 0.0f;
		coolTimeLabel.text = string.Empty;
	}
	
	public void SetSkillCoolTime(float remaining, float total)
	{
		// The fill is the remaining fraction: 3.4 of 10 s gives 0.34 and the label "3".
		float percent = remaining / total;
		coolMask.fillAmount = percent;
		if (remaining > 0)
		{
			coolTimeLabel.text = Mathf.RoundToInt(remaining).ToString();
		}
		else
		{
			coolTimeLabel.text = string.Empty;
		}
	}

	public void ChangeSkillSprite(string atlasName, string spriteName)
	{
		Interface.ChangeSprite(onSprite, atlasName, spriteName);
		onSprite.MakePixelPerfect();
		coolMask.fillAmount = 0.0f;
		coolTimeLabel.text = string.Empty;
	}
	
	private void OnUseSkill()
	{
		if (coolMask.fillAmount > 0.0f)
		{
			return ;
		}
		
		LevelManager._Controller.GetControlledPlayer().UseSkill(skillId);
	}
}
