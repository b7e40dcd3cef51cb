/*
 * Friend-summon button for a level. Init hides it in BOSS and ENDLESS modes, enables it only when
 * summon friend data exists, and shows that hero's portrait and quality. OnAssistant spawns the
 * assistant, switches the button to its disabled look, and starts a countdown coroutine that
 * removes the assistant when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using Game.Context;
using Game.Data;
using Game.Context.Friend;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Tutorial;
using Game.Extension.Asset;

public class SummonButton : MonoExtension
{
	public WWWTexture friendTexture;
	public UILabel timeRemainingLabel;

	public GameObject enabledObject;
	public GameObject disabledObject;

	public UISprite heroSprite;
	public UISprite qualitySprite;

	private int assistantTime;
	
	public void Init()
	{
		var gameMode = CoreContext._Get._GameMode;
		NGUITools.SetActiveSelf(_CachedGameObject, gameMode != GAME_MODE.BOSS && gameMode != GAME_MODE.ENDLESS);

		// Runs before the visibility checks, so the tutorial's generated data enables the button.
		if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.FRIEND_DUNGEON)
		{
			TSingleton<CoreContext>._Get._SummonFriendData = GlobalMonoSingleton<TutorialDataManager>._Get.CreateArtificialData();
		}

		NGUITools.SetActiveSelf(enabledObject, TSingleton<CoreContext>._Get._SummonFriendData != null);
		NGUITools.SetActiveSelf(disabledObject, TSingleton<CoreContext>._Get._SummonFriendData == null);

		NGUITools.SetActiveSelf(timeRemainingLabel.cachedGameObject, false);
		if (TSingleton<CoreContext>._Get._SummonFriendData != null)
		{
			ActorData actorData = TSingleton<DataManager>._Get.GetActorData(TSingleton<CoreContext>._Get._SummonFriendData._LatestActorID);
			Interface.ChangeSprite(heroSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
			GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);
		}
	}

	public void OnAssistant()
	{
		PlayerData data = TSingleton<CoreContext>._Get._SummonFriendData;
		
		bool result = LevelManager._Controller.CreateAssistantPlayer(data);
		
		// A failed spawn changes nothing, and the button stays usable.
		if (result == true)
		{
			NGUITools.SetActiveSelf(enabledObject, false);
			NGUITools.SetActiveSelf(disabledObject, true);
			NGUITools.SetActiveSelf(timeRemainingLabel.cachedGameObject, true);
			
			// The assistant lasts 20 seconds, or 30 when the ADDHELPTIME one-shot item is held.
			assistantTime = 20;
			
			if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.ADDHELPTIME))
			{
				assistantTime = 30;
			}
			GameLayerInterface.SetLabelText(timeRemainingLabel, assistantTime.ToString());
			StartCoroutine(UpdateRoutine());
		}
	}
	
	IEnumerator UpdateRoutine()
	{
		// Each pass waits one second before decrementing, so 20 shows 19 after 1 s and reaches 0
		// after 20 s; the button is not re-enabled afterwards.
		while (assistantTime > 0)
		{
			yield return new WaitForSeconds(1.0f);
			assistantTime--;
			GameLayerInterface.SetLabelText(timeRemainingLabel, assistantTime.ToString());
		}
		NGUITools.SetActiveSelf(timeRemainingLabel.cachedGameObject, false);
		LevelManager._Controller.DestroyAssistantPlayer();

		yield break;
	}
}
