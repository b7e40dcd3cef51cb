/*
 * Draws one bounty tile from user data each time Refresh is called. The black market tile hides
 * its disabled and accepted marks, shows no dao cost, and runs a refresh countdown while refresh
 * is not enabled. Every other tile shows its mission cost, shows the accepted and completed
 * states, and once its mission is completed shows the next mission's reward icon, background and
 * tips.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class BountyHunterItem : MonoExtension
{
	/// <summary>
	/// BountyHunterInterface sets this from the tile's array position before the first Refresh.
	/// </summary>
	public BOUNTY_HUNTERS bountyType;
	public UILabel infoLabel;
	public UILabel timeLabel;
	public UISprite hunterSprite;
	public ImageGrouper daoCostGrouper;
	public TipsSource tipsSource;
	public GameObject enabledObject;
	public GameObject disabledObject;
	public GameObject acceptedObject;
	public BoxCollider enableViewCollider;
	public UISprite itemSprite;
	public UISprite backSprite;

	public void Refresh()
	{
		UserData userData = FriendManager._Get.userData;

		if(bountyType == BOUNTY_HUNTERS.BLACKMARKETEER) {
			NGUITools.SetActiveSelf(disabledObject, false);
			NGUITools.SetActiveSelf(acceptedObject, false);
			// A running countdown is stopped before a new one can start; stopping by name matches
			// the named start below.
			StopCoroutine("UpdatePerSecondRoutine");
			NGUITools.SetActiveSelf(timeLabel.cachedGameObject, false);
			if(!userData._BountyHunters._BlackMarketRefreshEnabled) {
				// The remaining time is the stored refresh time minus the client time, as in the
				// black market window.
				uint remaining = userData._BountyHunters._BlackMarketRefreshTime - userData._ClientTime;
				if(remaining > 0) {
					StartCoroutine("UpdatePerSecondRoutine", remaining);
				}
			}
			daoCostGrouper.SetEnabledCount(0);
		}
		else {
			bool accepted = userData._BountyHunters.IsBountyMissionAccepted(bountyType);
			bool completed = userData._BountyHunters.IsBountyMissionCompleted(bountyType);
			// A completed tile turns off its view collider and swaps its enabled look for the
			// disabled one.
			enableViewCollider.enabled = !completed;
			NGUITools.SetActiveSelf(enabledObject, !completed);
			NGUITools.SetActiveSelf(disabledObject, completed);
			NGUITools.SetActiveSelf(acceptedObject, accepted);
			NGUITools.SetActiveSelf(timeLabel.cachedGameObject, false);
			// The number of dao icons shown equals the mission cost.
			daoCostGrouper.SetEnabledCount(Constant._Mission_Cost_Dao);

			if(completed) {
				// The reward is taken for GetNextID rather than the current mission, so a
				// completed tile shows what comes next.
				BountyMissionData missionData = userData._BountyHunters.GetRewardData(bountyType, userData._BountyHunters.GetNextID(bountyType));

				// The plain frame is set first; hero rewards then replace it with a quality frame.
				Interface.ChangeSprite(backSprite, "CommonAtlas", "wupinkuang");
				switch(missionData.rewardType) {
				// Whole rewards keep the item id in param1, while fragments keep it in param2.
				case MISSION_REWARD.EQUIPMENT: {
						EquipData equipData = DataManager._Get.GetEquipData(missionData.param1);
						GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
						Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
					} break;
				case MISSION_REWARD.HERO: {
						ActorData actorData = DataManager._Get.GetActorData(missionData.param1);
						Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
						GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
					} break;
				case MISSION_REWARD.EQUIP_FRAG: {
						EquipData equipData = DataManager._Get.GetEquipData(missionData.param2);
						GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
						Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
					} break;
				case MISSION_REWARD.HERO_FRAG: {
						ActorData actorData = DataManager._Get.GetActorData(missionData.param2);
						Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
						GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
					} break;
				case MISSION_REWARD.GOLD: {
						// Gold shows a fixed coin icon and changes no tips.
						Interface.ChangeSprite(itemSprite, "CommonAtlas", "jinbi1");
					} break;
				}
			}
		}
	}

	private IEnumerator UpdatePerSecondRoutine(uint seconds)
	{
		int currentSeconds = (int)seconds;
		// Unlike the window's countdown, this one requests nothing when it ends and leaves the
		// label showing its last value.
		NGUITools.SetActiveSelf(timeLabel.cachedGameObject, true);
		while(currentSeconds >= 0) {
			string refreshString = GeneralUtils.HourMinuteSecFromSeconds(currentSeconds, Localization.Localize("UI_BOUNTY_BLACKMARKET_REFRESHTIME"));
			GameLayerInterface.SetLabelText(timeLabel, refreshString);
			yield return new WaitForSeconds(1.0f);
			currentSeconds--;
		}
	}
}
