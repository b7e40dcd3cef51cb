/*
 * Button for switching to the dedicated actor at the slot set by SetTagIndex. StartCool puts that
 * actor into a 30 s cooldown: OnUpdate drains the mask over that time, while HealRoutine raises
 * the HP slider. At the end, HealRoutine applies a fixed heal and clears the controller's cooldown
 * flag. The warning icon only shows while no cooldown runs, and ShowWarning's value is held until
 * then.
 */
using UnityEngine;
using System.Collections;
using Game.Extension;
using Game.Data;
using Game.Extension.Utils;
using System.Collections.Generic;

public class TagButton : MonoExtension
{
	public UITexture btnTexture;
	public UISprite cooltimeMask;
	public UISprite characterImage;
	public UISprite qualitySprite;
	public GameObject healObject;
	public GameObject warningObject;
	public UISlider HPSlider;
	
	private float coolTime;
	private float remainTime;
	private bool showWarning;
	
	private int index;
	
	private Actor healActor;
	
	
	protected override void OnStart()
	{
		base.OnStart();
		
		cooltimeMask.fillAmount = 0.0f;
		NGUITools.SetActive(cooltimeMask.cachedGameObject, false);
		warningObject.SetActive(false);
		NGUITools.SetActive(healObject, false);

		// Points the child UIButtonMessage at this object so its messages reach this script.
		UIButtonMessage btnMessage = _CachedTransform.GetComponentInChildren<UIButtonMessage>();
		btnMessage.target = _CachedGameObject;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if (remainTime > 0.0f)
		{
			remainTime -= Time.deltaTime;
			// With 12 s left of 30, the mask fill is 0.4.
			cooltimeMask.fillAmount = remainTime / coolTime;

			if (remainTime <= 0.0f)
			{
				NGUITools.SetActive(cooltimeMask.cachedGameObject, false);
				warningObject.SetActive(showWarning);
			}
		}
	}
	
	public void ChangeTexture(uint characterId)
	{
		ActorData actorData = TSingleton<DataManager>._Get.GetActorData(characterId);
		// A RolePID of 0 hides the portrait, though its sprite is still assigned.
		NGUITools.SetActiveSelf(characterImage.cachedGameObject, actorData.RolePID != 0);
		Interface.ChangeSprite(characterImage, actorData.RoleUIAtlas, actorData.RoleUISprite);
		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);
	}
	
	public void StartCool()
	{
		coolTime = 30;
		

		healActor = LevelManager._Controller.GetDedicatedActor(index);
		LevelManager._Controller.SetCoolDedicatedMainActor(healActor, true);
		float hp = healActor._PropertyComponent._HP / (float)healActor._PropertyComponent._MaxHP;
		
		NGUITools.SetActive(cooltimeMask.cachedGameObject, true);
		cooltimeMask.fillAmount = 1.0f;
		remainTime = coolTime;
		
		HPSlider.value = hp;
		
		StartCoroutine("HealRoutine");
	}
	
	public void SetTagIndex(int setIndex)
	{
		index = setIndex;
	}
	
	public void AddHPRate(float addRate)
	{
		// Sets the slider to the given fraction; it does not add to it.
		HPSlider.value = addRate;
	}
	
	public void ShowWarning(bool show)
	{
		showWarning = show;
		if (remainTime <= 0.0f)
		{
			warningObject.SetActive(show);
		}
	}
	
	private void OnTagPlayer()
	{
		LevelInterface interf = InterfaceManager.GetInterface<LevelInterface>();
	                
		// tagDelay lives on the shared LevelInterface, so one tag blocks every button that reads
		// it while it is positive.
		if (interf.tagDelay > 0.0f)
		{
			return ;
		}
	                
		interf.tagDelay = 0.2f;
		
		LevelManager._Controller.UseDedicatedActor(index);
	}
	
	private IEnumerator HealRoutine()
	{
		float nextHealInterval = 1f;
		float addHPRate = 0.015f;

		// The heal is fixed up front: MaxHP 1000 gives floor(30 × 0.015 × 1000) = 450, applied
		// whether or not the loop ends early.
		int addHP = Mathf.FloorToInt(coolTime * (addHPRate * healActor._PropertyComponent._MaxHP));
		

		float lastCoolTime = coolTime;
		float elapsedHealTime = 0f;
		
		NGUITools.SetActive(healObject, HPSlider.value < 1f);
		
		// Up to 30 one-second steps, each adding 0.015 to the slider; the loop stops once the
		// slider is full.
		while (elapsedHealTime < lastCoolTime)
		{
			yield return new WaitForSeconds(nextHealInterval);
			elapsedHealTime += nextHealInterval;
			if (HPSlider.value < 1f)
			{
				HPSlider.value += nextHealInterval * 0.015f;
			}
			else
			{
				break;
			}
		}
		
		NGUITools.SetActive(healObject, false);

		healActor.RefreshHP(-addHP);
		
		LevelManager._Controller.SetCoolDedicatedMainActor(healActor, false);
	}
}
