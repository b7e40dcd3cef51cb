/*
 * Shows one bounty mission for the type passed as "type": its NPC picture, the reward with its
 * quality, and a task description. Translate stores the type and redraws at once if the window is
 * already up; OnShowInterface sets the NPC and the refresh button, then RefreshContent reads the
 * current mission. RefreshContent caches the monster and reward data that OnPreviewItem and
 * OnTryMission later use. The player can pay gold to reroll the mission, preview a hero reward, or
 * jump to the screen where the task is done.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class BountyMissionWindow : InterfaceWindow
{
	public UISprite npcSprite;
	public UISprite itemSprite;
	public UILabel itemDescLabel;
	public UILabel descLabel;
	public UISprite backSprite;
	public UISprite refreshSprite;
	public TipsSource tipsSource;
	public ImageGrouper qualityGrouper;
	public GameObject maxQualityObject;

	private BOUNTY_HUNTERS bountyType;
	/// <summary>
	/// Cached by RefreshContent and read by OnPreviewItem to find the hero id.
	/// </summary>
	private BountyMissionData missionData;
	/// <summary>
	/// Its arg1 picks the identity text and explore key in RefreshContent, and the action in
	/// OnTryMission.
	/// </summary>
	private BountyMonsterData monsterData;


	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);
		// A missing "type" gives MAX, which this assert rejects because it accepts only values 1
		// to 3.
		bountyType = parameters.Get<BOUNTY_HUNTERS>("type", BOUNTY_HUNTERS.MAX);
		GeneralUtils.Assert((int)bountyType > 0 && (int)bountyType < 4);
		// Another mission asked for while the window is up is drawn at once.
		if (IsActive())
			OnShowInterface();
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		switch(bountyType) {
		case BOUNTY_HUNTERS.EQUIPMENT: Interface.ChangeSprite(npcSprite, "chaohua2"); break;
		case BOUNTY_HUNTERS.HERO: Interface.ChangeSprite(npcSprite, "chaohua3"); break;
		case BOUNTY_HUNTERS.MONEY: Interface.ChangeSprite(npcSprite, "chaohua4"); break;
		}
		UserData userData = FriendManager._Get.userData;

		// Rerolling is offered only once _ElapsedDay reaches 3, and the collider follows the
		// colour.
		refreshSprite.color = userData._ElapsedDay >= 3 ? Color.white : Color.gray;
		refreshSprite.collider.enabled = userData._ElapsedDay >= 3;

		RefreshContent();
	}

	private void RefreshContent()
	{
		UserData userData = FriendManager._Get.userData;
		uint id = userData._BountyHunters.GetID(bountyType);
		// With no mission id, the cached data and widgets keep their earlier contents.
		if(id == 0) {
			Debug.LogError("#Bounty mission id equals zero!");
			return;
		}

		monsterData = DataManager._Get.GetBountyMonsterData(id);
		missionData = userData._BountyHunters.GetRewardData(bountyType, id);

		int quality = (int)userData._BountyHunters.GetQuality(bountyType);
		// The grouper shows one icon per quality point, and the extra mark appears only at the top
		// quality.
		NGUITools.SetActiveSelf(maxQualityObject, quality == Constant._Max_Mission_Quality);
		qualityGrouper.SetEnabledCount(quality);

		Interface.ChangeSprite(backSprite, "CommonAtlas", "wupinkuang");

		// Tips are cleared first so hero and gold rewards, which set none, don't keep an earlier
		// equipment tip.
		tipsSource._Tips = string.Empty;
		string typeString = string.Empty;
		// For fragments, param2 is the item id and param1 the count; for gold, param1 is the
		// amount. typeString is reused in the description below.
		switch(missionData.rewardType) {
		case MISSION_REWARD.EQUIPMENT: {
				typeString = Localization.Localize("UI_COMMON_EQUIPMENT");
				EquipData equipData = DataManager._Get.GetEquipData(missionData.param1);
				GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
				Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
				GameLayerInterface.SetLabelText(itemDescLabel, equipData.name);
			} break;
		case MISSION_REWARD.HERO: {
				typeString = Localization.Localize("UI_COMMON_HERO");
				ActorData actorData = DataManager._Get.GetActorData(missionData.param1);
				Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
				GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
				GameLayerInterface.SetLabelText(itemDescLabel, actorData.RoleName);
			} break;
		case MISSION_REWARD.EQUIP_FRAG: {
				typeString = Localization.Localize("UI_COMMON_EQUIPFRAG");
				EquipData equipData = DataManager._Get.GetEquipData(missionData.param2);
				GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
				Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
				GameLayerInterface.SetLabelText(itemDescLabel, string.Format(Localization.Localize("UI_BOUNTY_EQUIP_FRAG"), equipData.name, missionData.param1));
			} break;
		case MISSION_REWARD.HERO_FRAG: {
				typeString = Localization.Localize("UI_COMMON_HEROFRAG");
				ActorData actorData = DataManager._Get.GetActorData(missionData.param2);
				Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
				GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
				GameLayerInterface.SetLabelText(itemDescLabel, string.Format(Localization.Localize("UI_BOUNTY_HERO_FRAG"), actorData.RoleName, missionData.param1));
			} break;
		case MISSION_REWARD.GOLD: {
				typeString = string.Format("{0}x{1}", Localization.Localize("UI_COMMON_SILVER"), missionData.param1);
				Interface.ChangeSprite(itemSprite, "CommonAtlas", "jinbi1");
				GameLayerInterface.SetLabelText(itemDescLabel, typeString);
			} break;
		}

		// Every task description ends with typeString, the reward text built above.
		switch(userData._BountyHunters.GetTaskType(bountyType)) {
		case BOUNTY_TASK_TYPE.KILL_MONSTERS: {
				LevelData levelData = DataManager._Get.GetLevelData(userData._BountyHunters.GetStage(bountyType));
				var list = DataManager._Get.GetLevelFromTheme((uint)levelData.levelTheme);
				// The level number counts from the theme's first listed level: level id 1005 in a
				// theme whose list starts at 1001 gives index 4, shown as 5.
				int index = (int)(levelData.levelId - list[0].levelId);
				GameLayerInterface.SetLabelText(descLabel, string.Format(Localization.Localize("UI_BOUNTY_MISSION_KILL_MONSTER"),
					Localization.Localize(string.Format("UI_BOUNTY_IDENTITY_" + monsterData.arg1)), monsterData.name,
					levelData.levelTheme, index + 1, typeString));
			} break;
		case BOUNTY_TASK_TYPE.KILL_CHEST: {
				LevelData levelData = DataManager._Get.GetLevelData(userData._BountyHunters.GetStage(bountyType));
				var list = DataManager._Get.GetLevelFromTheme((uint)levelData.levelTheme);
				int index = (int)(levelData.levelId - list[0].levelId);
				GameLayerInterface.SetLabelText(descLabel, string.Format(Localization.Localize("UI_BOUNTY_MISSION_KILL_CHEST"),
					levelData.levelTheme, index + 1, typeString));
			} break;
		case BOUNTY_TASK_TYPE.ACTION: {
				// The explore key comes from arg1 minus 100, so an arg1 of 103 reads
				// "UI_BOUNTY_MISSION_EXPLORE3".
				GameLayerInterface.SetLabelText(descLabel, Localization.Localize(string.Format("UI_BOUNTY_MISSION_EXPLORE{0}", monsterData.arg1 - 100u)));
			} break;
		}
	}

	private void OnRefreshBounty()
	{
		UserData userData = FriendManager._Get.userData;
		// When the gold balance is below _RefreshBounty_Diamond, only the message box is shown and
		// no reroll request is sent.
		if(userData.GetMoney(MONEY_TYPE.MT_GOLD) < Constant._RefreshBounty_Diamond) {
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox (Localization.Localize("MSG_ERROR_MONEY_GOLD"), MESSAGE_BOX_TYPE.OKCANCEL, (bool result) => {
				return true;
			});
			return;
		}

		userData._BountyHunters.RefreshBountyMission(bountyType, () =>
			{
				// Only the content is redrawn; the NPC picture and the refresh button stay as they
				// are.
				RefreshContent();
			});
	}

	private void OnPreviewItem()
	{
		if(missionData.rewardType == MISSION_REWARD.HERO || missionData.rewardType == MISSION_REWARD.HERO_FRAG) {
			// The hero id comes from the same field split as the reward: param1 for a hero and
			// param2 for a fragment.
			uint heroID = missionData.rewardType == MISSION_REWARD.HERO ? missionData.param1 : missionData.param2;
			InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
			InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build("type", ITEM_PREVIEW_TYPE.HERO, "ID", heroID));
		}
	}

	private void OnTryMission()
	{
		UserData userData = FriendManager._Get.userData;
		switch(userData._BountyHunters.GetTaskType(bountyType)) {
		case BOUNTY_TASK_TYPE.ACTION: {
				// For action tasks, arg1 is read as a LOGIC_ACTION; only enhance and synthesis
				// open a screen, and other actions do nothing.
				LOGIC_ACTION logicAction = (LOGIC_ACTION)monsterData.arg1;
				switch(logicAction) {
				case LOGIC_ACTION.ENHANCE:
				case LOGIC_ACTION.SYNTHESIS:
					InterfaceManager.ToggleInterface<EmbattleInterface>(true);
					break;
				}
			} break;
		case BOUNTY_TASK_TYPE.KILL_MONSTERS:
		case BOUNTY_TASK_TYPE.KILL_CHEST: {
				InterfaceManager.ToggleInterface<LobbyDungeonInterface>(true);
				// The dungeon screen is opened first and then told to scroll to the mission's
				// stage.
				uint stageId = userData._BountyHunters.GetStage(bountyType);
				InterfaceManager.DispatchEvent("Scroll.ToDungeon", HashParameters.Build("levelID", stageId));
			} break;
		}
	}
}
