/*
 * Animates one hero's experience gain on the level result screen. Set hides the slot if the hero
 * is not owned; otherwise it fills the icon and quality frame and starts UpdateRoutine. The
 * coroutine first shows the previous experience, waits 0.5 s, then sweeps experience toward the
 * hero's current value over about two seconds. Each frame it calls UpdateExp, which derives level,
 * name and progress for the bar.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Level result character slot.
/// </summary>
public class LevelResultCharacterSlot : MonoExtension
{
	public UILabel expLabel;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UISlider expSlider;
	public UISprite iconSprite;
	public UISprite qualitySprite;

	private uint heroUniqueId;
	private uint prevExp;
	private int prevLevel;

	/// <summary>
	/// Set the specified uniqueId and prevExp.
	/// </summary>
	/// <param name='uniqueId'>
	/// Unique identifier.
	/// </param>
	/// <param name='prevExp'>
	/// Previous exp.
	/// </param>
	public void Set(uint uniqueId, uint prevExp)
	{
		if(!GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.ExistCharacter(uniqueId))
		{
			NGUITools.SetActiveSelf(_CachedGameObject, false);
			return;
		}
		
		NGUITools.SetActiveSelf(_CachedGameObject, true);
		heroUniqueId = uniqueId;
		this.prevExp = prevExp;
		
		var hero = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterData(uniqueId);
		var data = hero._ActorData;
		
		Interface.ChangeSprite(iconSprite, data.RoleUIAtlas, data.RoleUISprite);
		GameLayerInterface.SetHeroQualitySprite(qualitySprite, data.RoleQuality);
		
		StartCoroutine(UpdateRoutine());
	}

	/// <summary>
	/// Progress is measured within the current level, from the previous level's max experience to
	/// this level's max. Before 100, max 300 and exp 200 gives 0.5 and "50%". Level 30 shows a full
	/// bar, and a nonpositive max shows 0%.
	/// </summary>
	private void UpdateExp(Game.Context.Item.HeroDataBase data, int exp)
	{
		var p = data._ActorData;
		int level = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelFromExp(p.RoleExpID, exp);
		prevLevel = level;
		GameLayerInterface.SetLabelText(levelLabel, string.Format("LV{0}", level));
		GameLayerInterface.SetLabelText(nameLabel, string.Format("{0}", data._ActorData.RoleName));
		
		if(level == 30)
		{
			expSlider.value = 1;
			GameLayerInterface.SetLabelText(expLabel, string.Format("100%"));
		}
		else
		{
			uint before = 0;
			if(level > 1)
				before = (uint)Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetMaxExpByLevel(p.RoleExpID, level - 1);
			uint max = (uint)Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetMaxExpByLevel(p.RoleExpID, level);
			if(max <= 0)
			{
				expSlider.value = 0;
				GameLayerInterface.SetLabelText(expLabel, string.Format("{0}%", Mathf.FloorToInt(0)));
			}
			else
			{
				float progress = (float)(exp - before) / (float)(max - before);
				expSlider.value = progress;
				GameLayerInterface.SetLabelText(expLabel, string.Format("{0}%", Mathf.FloorToInt(progress * 100)));
			}
		}
	}

	private IEnumerator UpdateRoutine()
	{
		float progressTime = 0;
		var data = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterData(heroUniqueId);
		var acData = data._ActorData;
		prevLevel = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelFromExp(acData.RoleExpID, (int)prevExp);
		UpdateExp(data, (int)prevExp);

		yield return new WaitForSeconds(0.5f);

		while(progressTime < 1)
		{
			// The 0.5 factor makes the sweep take about two seconds. Mathf.Lerp clamps t, so
			// overshooting 1 on the last frame still stops at the current experience.
			progressTime += Time.deltaTime * 0.5f;
			UpdateExp(data, (int)Mathf.Lerp((float)prevExp, (float)data._Exp, progressTime));
			yield return null;
		}
	}
}
