/*
 * Runs the pre-battle screen: it shows the battle team, the chosen hero's stats, one-shot items
 * and formation bonuses, then starts a battle of the kind named by the "mode" variable that
 * InterfaceManager holds for this interface. BeforeStart builds the slot widgets once, and
 * OnShowInterface refreshes them every time the page opens. The start buttons go through
 * OnStartBattle and OnEnterBattle to one OnEnterX method per mode, which checks a remaining count
 * or a key and sends a request. The matching ReceiveEnterX callback then updates local counters
 * and calls CoreContext to load the level. The IGuideObject members let GuideInterface point at
 * this page's buttons and press them during tutorials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Context;
using Game.Context.Item;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;

public partial class PrebattleInterface : InterfacePage, IGuideObject
{
	/// <summary>
	/// One anchor per team slot; BeforeStart creates a grid item under each, so there must be no
	/// more pivots than Constant._Max_TeamHerosCount.
	/// </summary>
	public Transform[] equippedCharactersPivot;
	/// <summary>
	/// One anchor per PVP info slot, limited by Constant._Max_TeamHerosCount in the same way as
	/// equippedCharactersPivot.
	/// </summary>
	public Transform[] pvpInfoPivot;
	public UILabel starLevelLabel;
	public UILabel enhanceLevelLabel;
	public UILabel hpLabel;
	public UILabel attLabel;
	public UILabel defLabel;
	public UILabel nameLabel;
	public UILabel expLabel;
	public UILabel solutionLabel;
	public UISlider expSlider;
	public ImageGrouper skillGrouper;
	public UISprite[] skillSprites;
	public InterfaceWindow inviteFriendWindow;
	/// <summary>
	/// RefreshOneShotItems always indexes entries 0 to 3, so this needs at least four slots; the
	/// guide code also points at and clicks slot 0.
	/// </summary>
	public OneShotItemSlot[] oneShotItemSlots;
	public RandomOneShotItem randomOneShotItem;
	public UISprite[] starBonus;
	public UISprite[] professionalBonus;
	public UISprite[] fateBonus;
	public UISprite professionalSprite;
	/// <summary>
	/// UpdateRoutine shows this while an experience solution has a nonzero expire time, and shows
	/// buySolutionObject when it does not.
	/// </summary>
	public GameObject solutionTimeObject;
	public GameObject buySolutionObject;
	public GameObject normalInfoObject;
	public GameObject pvpInfoObject;
	public GameObject enterDungeonObject;
	public GameObject enterChallengeObject;

	public UILabel starBonusLabel;
	public UILabel professionalBonusLabel;
	public UILabel starBonusResultLabel;
	public UILabel professionalBonusResultLabel;

	/// <summary>
	/// Set from the tab argument in OnSelectCharacter; while it is null,
	/// RefreshSelectedCharacterProperties leaves the labels as they are.
	/// </summary>
	private HeroDataBase selectedHero;
	/// <summary>
	/// The three arrays are sized to the maximum team size, and BeforeStart fills one entry for
	/// each pivot.
	/// </summary>
	private UITabItem[] tabItems = new UITabItem[Constant._Max_TeamHerosCount];
	private CharacterGridItem[] equippedCharacters = new CharacterGridItem[Constant._Max_TeamHerosCount];
	private PVPInfoSlot[] pvpInfoSlots = new PVPInfoSlot[Constant._Max_TeamHerosCount];

	protected override void BeforeStart()
	{
		base.BeforeStart();

		for (int i = 0; i < equippedCharactersPivot.Length; ++i)
		{
			equippedCharacters[i] = CreateCharacterGridItem(equippedCharactersPivot[i]);
			// The UIToggle and UITabItem are added at runtime, so the grid prefab does not need
			// them.
			UIToggle toggle = equippedCharacters[i]._CachedGameObject.AddComponent<UIToggle>();
			tabItems[i] = equippedCharacters[i]._CachedGameObject.AddComponent<UITabItem>();
			tabItems[i]._OnTabSelected = new Action<object>(OnSelectCharacter);
			// The grid item is only a first value; RefreshEquippedCharacters replaces userData
			// with the slot's HeroDataBase, which OnSelectCharacter casts its argument to.
			tabItems[i].userData = equippedCharacters[i];
			tabItems[i]._ItemSelectedObject = equippedCharacters[i].selectedObject;
			// All team toggles share group 1, so only one can be active at a time, and the first
			// slot starts selected.
			toggle.group = 1;
			toggle.startsActive = i == 0;
		}

		for (int i = 0; i < pvpInfoPivot.Length; ++i)
		{
			pvpInfoSlots[i] = UnityUtils.LoadGenerate<PVPInfoSlot>("GUI/Widget/PVPInfoSlot");
			// Parenting to the pivot and then resetting local position and scale places the loaded
			// widget exactly on its anchor.
			pvpInfoSlots[i]._CachedTransform.parent = pvpInfoPivot[i];
			pvpInfoSlots[i]._CachedTransform.localPosition = Vector3.zero;
			pvpInfoSlots[i]._CachedTransform.localScale = Vector3.one;
		}

		// "Refresh.Equipped" redraws both the selected hero and the team, and "Command.EnterPVP"
		// enters PVP directly without going through OnStartBattle.
		RegisterEventHandler("Refresh.Equipped", new Action<HashParameters>(RefreshSelectedCharacter));
		RegisterEventHandler("Command.EnterPVP", new Action<HashParameters>(CommandEnterPVP));
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
		// PVP swaps the normal info panel for the PVP panel, and only the dungeon mode shows the
		// enter-dungeon button instead of the challenge button.
		NGUITools.SetActiveSelf(normalInfoObject, mode != GAME_MODE.PVP);
		NGUITools.SetActiveSelf(pvpInfoObject, mode == GAME_MODE.PVP);
		NGUITools.SetActiveSelf(enterDungeonObject, mode == GAME_MODE.DUNGEON);
		NGUITools.SetActiveSelf(enterChallengeObject, mode != GAME_MODE.DUNGEON);
		// Every refresh reads "mode" again, so the page follows whatever mode was set before it
		// was shown.
		RefreshOneShotItems();
		RefreshEquippedCharacters();
		RefreshFormationBonus();
		// Started by name so that OnHideInterface can stop it with the same string.
		StartCoroutine("UpdateRoutine");
		CheckGuide();
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();
		StopCoroutine("UpdateRoutine");

		// Only an already loaded GuideInterface has a listener to remove, so the page avoids
		// fetching one just to detach.
		if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
		{
			GuideInterface guildInterface = InterfaceManager.GetInterface<GuideInterface>();
			guildInterface.RemoveGuideListener(this);
		}
	}

	private void RefreshEquippedCharacters()
	{
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		if (mode == GAME_MODE.PVP)
		{
			for (int i = 0; i < pvpInfoSlots.Length; ++i)
			{
				// Team slots are 1-based in FriendManager, so widget i shows slot i + 1.
				HeroDataBase character = FriendManager._Get.GetMyCharacterDataBySlotIndex(i + 1);
				pvpInfoSlots[i].SetCharacter(i, character);
			}
		}
		else
		{
			for (int i = 0; i < equippedCharacters.Length; ++i)
			{
				HeroDataBase character = FriendManager._Get.GetMyCharacterDataBySlotIndex(i + 1);
				tabItems[i].userData = character;
				equippedCharacters[i].SetCharacter(character);
			}
		}
	}

	/// <summary>
	/// Returns desc unchanged when percent is zero or negative; otherwise it appends a slash when
	/// addSlash is set, followed by the localized text for the property, formatted with the
	/// percent.
	/// </summary>
	private string BuildFormationBonusDesc(string desc, bool addSlash, int percent, PROPERTY_TYPE property)
	{
		if (percent <= 0)
			return desc;

		if (addSlash)
			desc += "/";

		switch (property)
		{
			case PROPERTY_TYPE.ATTACK:
				desc += string.Format(Localization.Localize("UI_PREBATTLE_PVP_ATT"), percent);
				break;
			case PROPERTY_TYPE.DEFENCE:
				desc += string.Format(Localization.Localize("UI_PREBATTLE_PVP_DEF"), percent);
				break;
			case PROPERTY_TYPE.HP:
				desc += string.Format(Localization.Localize("UI_PREBATTLE_PVP_HP"), percent);
				break;
			case PROPERTY_TYPE.ATTACK_CRITICAL:
				desc += string.Format(Localization.Localize("UI_PREBATTLE_PVP_CRITICAL"), percent);
				break;
		}

		return desc;
	}

	private string GetFormationBonusDesc(Team team, FORMATION_BONUS_TYPE bonusType)
	{
		// Each bonus type is turned into text by asking the team for the percent of attack,
		// defence, HP and critical in turn, and only positive percents add text.
		int percent = 0;
		bool addSlash = false;
		string desc = string.Empty;

		switch (bonusType)
		{
			case FORMATION_BONUS_TYPE.STAR_LEVEL:
				percent = team.GetStarLevelBonusPercent(PROPERTY_TYPE.ATTACK);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.ATTACK);
				// After the first property, addSlash is true only when attack text was written, so
				// the next written bonus is separated from it; with attack 5 and defence 0,
				// defence adds nothing and HP is then preceded by a slash.
				addSlash = percent > 0;
				percent = team.GetStarLevelBonusPercent(PROPERTY_TYPE.DEFENCE);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.DEFENCE);
				addSlash = addSlash ? percent <= 0 : percent > 0;
				percent = team.GetStarLevelBonusPercent(PROPERTY_TYPE.HP);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.HP);
				addSlash = addSlash ? percent <= 0 : percent > 0;
				percent = team.GetStarLevelBonusPercent(PROPERTY_TYPE.ATTACK_CRITICAL);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.ATTACK_CRITICAL);
				break;
			case FORMATION_BONUS_TYPE.PROFESSIONAL:
				percent = team.GetProfessinalBonusPercent(PROPERTY_TYPE.ATTACK);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.ATTACK);
				addSlash = percent > 0;
				percent = team.GetProfessinalBonusPercent(PROPERTY_TYPE.DEFENCE);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.DEFENCE);
				addSlash = addSlash ? percent <= 0 : percent > 0;
				percent = team.GetProfessinalBonusPercent(PROPERTY_TYPE.HP);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.HP);
				addSlash = addSlash ? percent <= 0 : percent > 0;
				percent = team.GetProfessinalBonusPercent(PROPERTY_TYPE.ATTACK_CRITICAL);
				desc = BuildFormationBonusDesc(desc, addSlash, percent, PROPERTY_TYPE.ATTACK_CRITICAL);
				break;
		}

		return desc;
	}

	private void RefreshFormationBonus()
	{
		// Reads the bonuses of the player's current battle team, which may change between showings
		// of the page.
		Team team = FriendManager._Get.userData._MyTeams._BattleTeam;
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
		
		if (mode == GAME_MODE.PVP)
		{
			FormationBonusData starLevelBonus = team._StarLevelBonus;
			// A bonus id of 0 means the team has no star-level bonus, so the label and its result
			// are hidden.
			NGUITools.SetActiveSelf(starBonusLabel.cachedTransform.parent.gameObject, starLevelBonus.id != 0);
			NGUITools.SetActiveSelf(starBonusResultLabel.cachedGameObject, starLevelBonus.id != 0);
			GameLayerInterface.SetLabelText(starBonusResultLabel, GetFormationBonusDesc(team, FORMATION_BONUS_TYPE.STAR_LEVEL));
			GameLayerInterface.SetLabelText(starBonusLabel, string.Format(Localization.Localize("UI_PREBATTLE_PVP_STAR"),
				starLevelBonus.condition1, starLevelBonus.condition2));

			FormationBonusData professionalBonus = team._ProfessionalBonus;
			NGUITools.SetActiveSelf(professionalBonusLabel.cachedGameObject, professionalBonus.id != 0);
			NGUITools.SetActiveSelf(professionalBonusResultLabel.cachedGameObject, professionalBonus.id != 0);
			GameLayerInterface.SetLabelText(professionalBonusResultLabel, GetFormationBonusDesc(team, FORMATION_BONUS_TYPE.PROFESSIONAL));
			// condition1 is read as a PROFESSIONAL value and its enum name forms the "UI_ATTTYPE_"
			// localization key; condition2 fills the second slot of the format.
			GameLayerInterface.SetLabelText(professionalBonusLabel, string.Format(Localization.Localize("UI_PREBATTLE_PVP_PRO"),
				Localization.Localize(string.Format("UI_ATTTYPE_{0}", ((PROFESSIONAL)professionalBonus.condition1).ToString())), professionalBonus.condition2));
		}
		else
		{
			// Outside PVP, the bonuses appear as sprite rows instead of text, and the profession
			// icon comes from the professional bonus's condition1.
			GameLayerInterface.SetBonusSprites(starBonus, ref team._StarLevelBonus);
			GameLayerInterface.SetActorProfessionalSprite(professionalSprite, (PROFESSIONAL)team._ProfessionalBonus.condition1, false);
			GameLayerInterface.SetBonusSprites(professionalBonus, ref team._ProfessionalBonus);
			// The fate row is always drawn from a freshly made FormationBonusData rather than from
			// team data.
			FormationBonusData fateBonusData = new FormationBonusData();
			GameLayerInterface.SetBonusSprites(fateBonus, ref fateBonusData);
		}
	}

	private void RefreshOneShotItems()
	{
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
		// The returned array is indexed 0 to 3 below, so it must hold at least four ids for this
		// mode.
		uint[] oneShotItems = BattleOneShotItem.GetOneShotItems(mode);
		
		for (int i = 0; i < 4; ++i)
		{
			// A zero id hides the slot, and only visible slots are given their item.
			NGUITools.SetActiveSelf(oneShotItemSlots[i]._CachedGameObject, oneShotItems[i] != 0);
			if (oneShotItems[i] > 0)
				oneShotItemSlots[i].SetOneShotItem(oneShotItems[i]);
		}

		uint itemID = 0;
		UserData userData = FriendManager._Get.userData;

		// Each mode draws its random item from its own special event; any mode not listed leaves
		// itemID at 0.
		switch (mode)
		{
			case GAME_MODE.DUNGEON:
				itemID = userData.GetRandomOneShotItem(SPECIAL_EVENT.RAIDSKEY);
				break;
			case GAME_MODE.BOSS:
				itemID = userData.GetRandomOneShotItem(SPECIAL_EVENT.WORLDBOSS);
				break;
			case GAME_MODE.ENDLESS:
				itemID = userData.GetRandomOneShotItem(SPECIAL_EVENT.SURVIVE);
				break;
			case GAME_MODE.PVP:
				PVP_MODE pvpMode = (PVP_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
				// The PVP sub-mode picks the event: NEWPLAYER uses PVPNEW, and any other value
				// uses PVPMASTERS.
				itemID = userData.GetRandomOneShotItem((SPECIAL_EVENT)(pvpMode == PVP_MODE.NEWPLAYER ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS));
				break;
		}

		randomOneShotItem.SetOneShotItem(itemID);
		// The random item id is cast straight to ONE_SHOT_ITEM and added to CoreContext's one-shot
		// items.
		TSingleton<CoreContext>._Get.AddOneShotItem((ONE_SHOT_ITEM)itemID);
	}

	private void CommandEnterPVP(HashParameters parameters)
	{
		OnEnterPVP();
	}

	private void RefreshSelectedCharacter(HashParameters parameters)
	{
		// The selected hero is redrawn first and the team grid second, so both reflect the newly
		// equipped data.
		RefreshSelectedCharacterProperties();
		RefreshEquippedCharacters();
	}

	private void OnSelectOneShotItem(object obj)
	{
	}

	private void OnSelectCharacter(object obj)
	{
		selectedHero = (HeroDataBase)obj;
		RefreshSelectedCharacterProperties();
	}

	private void OnCancelInviteFriend()
	{
		inviteFriendWindow.Show(false);
	}

	private void OnAddFriend()
	{
		InterfaceManager.ToggleInterface<FriendInterface>(true);
	}

	private void OnRandomLevelUp()
	{
		CardLevelUpInterface levelupInterface = InterfaceManager.GetInterface<CardLevelUpInterface>();
		levelupInterface.Show(true, HashParameters.Build("hero", selectedHero));
	}

	private void OnStartBattle()
	{
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		// Dungeons first open the friend invite window, while the other modes enter at once.
		if (mode == GAME_MODE.DUNGEON)
			inviteFriendWindow.Show(true);
		else
			OnEnterBattle();
	}

	private void OnEnterBattle()
	{
		// Modes not listed here do nothing.
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		switch (mode)
		{
			case GAME_MODE.BOSS:
				OnEnterBoss();
				break;
			case GAME_MODE.ENDLESS:
				OnEnterEndless();
				break;
			case GAME_MODE.DUNGEON:
				OnEnterDungeon();
				break;
			case GAME_MODE.PVP:
				OnEnterPVP();
				break;
		}
	}

	private void OnEnterDungeon()
	{
		uint keys = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);

		// With no raid keys, the player is offered the shop; accepting opens it and dispatches
		// "Activate.Shop" so it shows the raid-key category.
		if (keys < 1)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_SHOP_KEY_UNS"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
				{
					if (result)
					{
						InterfaceManager.ToggleInterface<ShopInterface>(true);
						InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build("category", SHOP_ITEM_CATEGORY.RAIDSKEY));
					}
					return true;
				});
			return;
		}
		else
		{
			uint selectedLevel = (uint)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedLevel");
			int selectedTheme = (int)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedTheme");
			// The stage id packs the theme into the high byte and the level into the low byte:
			// theme 2 and level 5 give (2 << 8) | 5 = 517; the ushort cast keeps only 16 bits.
			selectedLevel = (ushort)(((ushort)selectedTheme << 8) | (ushort)selectedLevel);

			TSingleton<DataCommunicationManager>._Get.SendEnterBattle(HashParameters.Build(
				"stage", selectedLevel,
				"account", TSingleton<CoreContext>._Get._SummonFriendData != null ? TSingleton<CoreContext>._Get._SummonFriendData.account : string.Empty,
				"onSuccess", new Action<Hashtable>(ReceiveEnterLevel)));
		}
	}

	private void OnEnterBoss()
	{
		// The remaining world boss count is checked before sending; ReceiveEnterBoss lowers it
		// locally once the server accepts.
		int remainBossCount = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.WORLDBOSS)._EventCount;

		if (remainBossCount < 1)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
				Localization.Localize("MSG_ERROR_TIMES_WORLDBOSS"), MESSAGE_BOX_TYPE.OK);
			return;
		}

		TSingleton<DataCommunicationManager>._Get.SendEnterBoss(
			HashParameters.Build("onSuccess", new Action<Hashtable>(ReceiveEnterBoss)));
	}

	private void OnEnterEndless()
	{
		int remainEndlessCount = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.SURVIVE)._EventCount;

		if (remainEndlessCount < 1)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
				Localization.Localize("MSG_ERROR_TIMES_ENDLESS"), MESSAGE_BOX_TYPE.OK);
			return;
		}

		TSingleton<DataCommunicationManager>._Get.SendEnterEndless(
			HashParameters.Build("onSuccess", new Action<Hashtable>(ReceiveEnterEndless)));
	}

	private void OnEnterPVP()
	{
		PVP_MODE pvpMode = (PVP_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
		// The sub-mode decides which event's remaining count limits entry, the same mapping
		// RefreshOneShotItems uses.
		int remainPVP = FriendManager._Get.userData.GetSpecialEvent(pvpMode == PVP_MODE.NEWPLAYER ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS)._EventCount;

		if (remainPVP < 1)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
				pvpMode == PVP_MODE.NEWPLAYER ? Localization.Localize("MSG_ERROR_TIMES_PVPNEW") : Localization.Localize("MSG_ERROR_TIMES_PVPMASTER"), MESSAGE_BOX_TYPE.OK);
			return;
		}

		TSingleton<DataCommunicationManager>._Get.SendEnterPVP(HashParameters.Build(
			"pvpMode", pvpMode, "onSuccess", new Action<Hashtable>(ReceiveEnterPVP)));
	}

	private void RefreshSelectedCharacterProperties()
	{
		// Nothing is drawn until a tab has been selected.
		if (selectedHero != null)
		{
			ActorData data = selectedHero._ActorData;
			GameLayerInterface.SetLabelText(nameLabel, string.Format("LV{0} {1}", selectedHero._Level, selectedHero._ActorData.RoleName));
			GameLayerInterface.SetLabelText(starLevelLabel, string.Format("x{0}", data.RoleQuality));
			GameLayerInterface.SetLabelText(enhanceLevelLabel, string.Format("+{0}", selectedHero._StrengthenLevel));
			GameLayerInterface.SetLabelText(hpLabel, selectedHero._HP.ToString());
			GameLayerInterface.SetLabelText(defLabel, selectedHero._Defence.ToString());
			GameLayerInterface.SetLabelText(attLabel, selectedHero._Attack.ToString());
			GameLayerInterface.SetExpLabelText(expLabel, expSlider, selectedHero);
			GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, data);
		}
	}

	private void EnterDungeon(uint stage)
	{
		UserData userData = FriendManager._Get.userData;

		// Bounty stages go through their own entry on CoreContext, and all other stages enter as a
		// normal dungeon level.
		if (userData._BountyHunters.IsBountyDungeon(stage))
			TSingleton<CoreContext>._Get.EnterBountyBattleLevel(stage);
		else
			TSingleton<CoreContext>._Get.EnterBattleLevel(GAME_MODE.DUNGEON, stage);
	}

	private void ReceiveEnterLevel(Hashtable message)
	{
		Hashtable messageData = HashParameters.Get(message, "data", (Hashtable)null);
		// The reply must contain a "data" table; every later read comes from it.
		GeneralUtils.Assert(null != messageData);

		// "Param" becomes CoreContext's one-shot item bits, and the FRIENDHELP test below reads
		// them.
		uint oneShotItems = HashParameters.Get<uint>(messageData, "Param", 0);
		TSingleton<CoreContext>._Get.SetOneShotItem(oneShotItems);

		uint currentRaidsKey = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
		// If the reply has no "CurRaidsKey", the current key count is written back unchanged.
		uint newRaidsKey = HashParameters.Get<uint>(messageData, "CurRaidsKey", currentRaidsKey);
		FriendManager._Get.userData.SetMoney(MONEY_TYPE.MT_RAIDSKEY, newRaidsKey);

		SpecialEvent se = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.RAIDSKEY);
		FriendManager._Get.userData.RegisterSpecialEvent(SPECIAL_EVENT.RAIDSKEY);

		uint stage = HashParameters.Get<uint>(messageData, "SceneID", 0);
		// Only the low byte is kept, so the packed stage 517 gives level 5, which is what
		// EnterDungeon receives.
		uint level = 0xff & stage;

		// With the friend-help bit set, entry waits for the friend's team data: the callback reads
		// it, starts the summon cooldown, records the first battle-team member's id, and only then
		// calls EnterDungeon.
		if ((TSingleton<CoreContext>._Get._OneShotItems & (uint)ONE_SHOT_ITEM.FRIENDHELP) > 0)
		{
			PlayerData summonFriend = TSingleton<CoreContext>._Get._SummonFriendData;
			GeneralUtils.Assert(null != summonFriend);
			TSingleton<DataCommunicationManager>._Get.SendAskPlayerInfo(HashParameters.Build(
				"account", summonFriend.account,
				"param", 3,
				"onSuccess", new Action<Hashtable>(delegate(Hashtable message1)
					{
						// This assignment reuses the captured outer messageData variable for the
						// friend's reply.
						messageData = HashParameters.Get<Hashtable>(message1, "data");
						summonFriend.ReadTeamHerosInfo(messageData);

						summonFriend._SummonCoolTime = Constant._SummonFriend_CoolTime;
						Team team = summonFriend._MyTeams._BattleTeam;
						HeroDataBase hero = summonFriend._MyHeros.GetCharacter(team.GetTeamMember(0));
						summonFriend._LatestActorID = hero._ID;

						EnterDungeon(level);
					})));
		}
		else
		{
			// Without friend help, the summoned friend is cleared, except during the
			// FRIEND_DUNGEON tutorial, which keeps it.
			if (TSingleton<CoreContext>._Get._TutorialId != TUTORIAL_ID.FRIEND_DUNGEON)
				TSingleton<CoreContext>._Get._SummonFriendData = null;

			EnterDungeon(level);
		}
	}

	private void ReceiveEnterBoss(Hashtable message)
	{
		Hashtable messageData = HashParameters.Get<Hashtable>(message, "data");
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		// The boss HP from the reply replaces CoreContext's value, and the current one is kept
		// when "BossHP" is missing.
		TSingleton<CoreContext>._Get._BossHP = HashParameters.Get<ushort>(messageData, "BossHP", TSingleton<CoreContext>._Get._BossHP);
		SpecialEvent se = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.WORLDBOSS);
		// Lowers the count that OnEnterBoss checks, so a further entry is refused once it reaches
		// 0.
		se._EventCount--;
		UserData userData = FriendManager._Get.userData;
		// Join records are indexed by mode: 1 for boss here, 0 for endless, and the RANK_TYPE
		// value for PVP.
		userData._Records._JionRNum[1]++;

		TSingleton<CoreContext>._Get.EnterBattleLevel(mode, 0);
	}

	private void ReceiveEnterEndless(Hashtable message)
	{
		Hashtable messageData = HashParameters.Get<Hashtable>(message, "data");
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		SpecialEvent se = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.SURVIVE);
		se._EventCount--;
		UserData userData = FriendManager._Get.userData;
		userData.RegisterSpecialEvent(SPECIAL_EVENT.SURVIVE);
		userData._Records._JionRNum[0]++;

		TSingleton<CoreContext>._Get.EnterBattleLevel(mode, 0);
	}

	private void ReceiveEnterPVP(Hashtable message)
	{
		Hashtable messageData = HashParameters.Get<Hashtable>(message, "data", (Hashtable)null);
		GeneralUtils.Assert(null != messageData);

		FriendManager._Get.SetPVPTarget(messageData);
		UserData userData = FriendManager._Get.userData;
		GAME_MODE mode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
		PVP_MODE pvpMode = (PVP_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
		// The PVP sub-mode chooses both the rank record to increment and the event whose count is
		// lowered.
		RANK_TYPE rankType = pvpMode == PVP_MODE.NEWPLAYER ? RANK_TYPE.PVP_NEW : RANK_TYPE.PVP_MASTER;
		SPECIAL_EVENT eventType = pvpMode == PVP_MODE.NEWPLAYER ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS;

		SpecialEvent se = FriendManager._Get.userData.GetSpecialEvent(eventType);
		se._EventCount--;
		FriendManager._Get.userData.RegisterSpecialEvent(eventType);
		userData._Records._JionRNum[(int)rankType]++;
		TSingleton<CoreContext>._Get.EnterBattleLevel(mode, 0);
	}

	private IEnumerator UpdateRoutine()
	{
		GAME_MODE gameMode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
		
		// Runs until OnHideInterface stops it, refreshing the solution display once per second.
		while (true)
		{
			bool valid = FriendManager._Get.userData._ExpSolution._ExpireTime != 0;
			NGUITools.SetActiveSelf(solutionTimeObject, valid);
			NGUITools.SetActiveSelf(buySolutionObject, !valid);

			if (valid)
			{
				// _ExpireTime is read as a number of seconds: 90061 gives 1 day, 1 hour, 1 minute
				// and 1 second for the format.
				TimeSpan span = TimeSpan.FromSeconds(FriendManager._Get.userData._ExpSolution._ExpireTime);
				GameLayerInterface.SetLabelText(solutionLabel, string.Format(Localization.Localize("UI_PREBATTLE_SO_TIME"), span.Days, span.Hours, span.Minutes, span.Seconds));
			}
			else
			{
				GameLayerInterface.SetLabelText(solutionLabel, Localization.Localize("UI_EMBATTLE_BUY_SOLUTION"));
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
	//////////////////////////////////////////////////////////////////////////
	// IGuideObject Members & Local Methods
	//////////////////////////////////////////////////////////////////////////

	public void CheckGuide()
	{
		// Called on every showing; each tutorial id resumes its guide at a fixed step index, and
		// ids not listed show no guide.
		switch (TSingleton<CoreContext>._Get._TutorialId)
		{
			case TUTORIAL_ID.MISSION:
				GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface.Show(true);
				guideInterface.ShowGuide(this, TUTORIAL_ID.DUNGEON, 13);
				break;
			case TUTORIAL_ID.DUNGEON:
				GuideInterface guideInterface1 = InterfaceManager.GetInterface<GuideInterface>();
				HeroDataBase hero = FriendManager._Get.GetMyCharacterDataBySlotIndex(3);

				// The resume point depends on which hero is in team slot 3: ID 274 resumes at step
				// 11, and any other hero or an empty slot resumes at step 5.
				if (hero != null && hero._ID == 274)
					guideInterface1.ShowGuideFromIndex(this, 11);
				else
					guideInterface1.ShowGuideFromIndex(this, 5);
				break;
			case TUTORIAL_ID.TEAM:
				GuideInterface guideInterface2 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface2.ShowNextGuide(this);
				break;
			case TUTORIAL_ID.NEXT_DUNGEON:
				GuideInterface guideInterface3 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface3.ShowGuideFromIndex(this, 3);
				break;
			case TUTORIAL_ID.FRIEND:
				if (!TSingleton<CoreContext>._Get.IsDungeonPassed(1, 1)) //剧情第一关
				{
					GuideInterface guideInterface4 = InterfaceManager.GetInterface<GuideInterface>();
					guideInterface4.Show(true);
					guideInterface4.ShowGuide(this, TUTORIAL_ID.NEXT_DUNGEON, 3);
				}
				break;
			case TUTORIAL_ID.FRIEND_DUNGEON:
				InterfaceManager.GetInterface<GuideInterface>().ShowNextGuide(this);
				break;
			case TUTORIAL_ID.ENHANCE_MATERIAL:
				GuideInterface Guide_material = InterfaceManager.GetInterface<GuideInterface>();
				Guide_material.Show(true);
				Guide_material.ShowGuide(this, TUTORIAL_ID.ENHANCE_MATERIAL, 2);
				break;
			case TUTORIAL_ID.ENHANCE_DUNGEON:
				GuideInterface EnterDungeon = InterfaceManager.GetInterface<GuideInterface>();
				EnterDungeon.ShowGuideFromIndex(this, 2);
				break;
			case TUTORIAL_ID.CHALLENGE:
				GuideInterface guideInterface6 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface6.ShowGuideFromIndex(this, 7);
				break;
			case TUTORIAL_ID.PVP:
				GuideInterface guideInterface7 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface7.ShowGuideFromIndex(this, 7);
				break;
			case TUTORIAL_ID.BOSS:
				GuideInterface guideInterface8 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface8.ShowGuideFromIndex(this, 7);
				break;
			case TUTORIAL_ID.MASTER:
				GuideInterface guideInterface9 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface9.ShowGuideFromIndex(this, 7);
				break;
		}
	}

	public void DoGuideStepStart(TutorialStep step)
	{
		// Each action points the guide arrow at the control the player must press, finding buttons
		// by the handler name they call.
		switch (step.action2)
		{
			case TUTORIAL_ACTION2.CLICK_EMBATTLE:
				// In the TEAM tutorial, a slot-1 hero bought from the tutorial shop completes the
				// tutorial at once; otherwise the guide moves to its next step.
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.TEAM)
				{
					HeroDataBase normalHero = FriendManager._Get.GetMyCharacterDataBySlotIndex(1);
					if (normalHero != null && TSingleton<DataManager>._Get.IsHeroFromTutorialShop((int)normalHero._ID))
					{
						TSingleton<CoreContext>._Get.SendTutorialCompleted();
					}
					else
					{
						GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
						guideInterface.ShowNextGuide();
					}
				}
				else
				{
					Transform embattleTransform = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEmbattle", true);
					GuideInterface Embattle_guide = InterfaceManager.GetInterface<GuideInterface>();
					Embattle_guide.ShowPointer(false, embattleTransform.position);
				}
				break;
			case TUTORIAL_ACTION2.CLICK_FIRST_ONESHOT:
				GuideInterface guideInterface1 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface1.ShowPointer(false, oneShotItemSlots[0]._CachedTransform.position);
				break;
			case TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON:
			case TUTORIAL_ACTION2.CLICK_NEXT_ENTER_DUNGEON:
			case TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON_NORMAL:
			case TUTORIAL_ACTION2.CLICK_START_ENHANCE_MATERIAL_BUTTON:
				Transform startBattleTransform = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnStartBattle", true);
				GuideInterface EnterDungeonNormal = InterfaceManager.GetInterface<GuideInterface>();
				EnterDungeonNormal.ShowPointer(false, startBattleTransform.position);
				break;
			case TUTORIAL_ACTION2.CLICK_START_DUNGEON:
				Transform enterBattleTransform = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEnterBattle", true);
				GuideInterface StartDungeon = InterfaceManager.GetInterface<GuideInterface>();
				// The guide is brought to the front before pointing, so its arrow is drawn above
				// this page.
				StartDungeon.MoveToFront();
				StartDungeon.ShowPointer(false, enterBattleTransform.position);
				break;
			case TUTORIAL_ACTION2.CLICK_ENTER_CHALLENGE_BUTTON:
				// The button is looked up on the PrebattleInterface instance held by
				// InterfaceManager, not through this object's own _CachedGameObject.
				GameObject guildPreBattleInterfaceObj = InterfaceManager.GetInterface<PrebattleInterface>()._CachedGameObject;
				Transform startBattleTransform1 = UnityUtils.GetButtonTransfom(guildPreBattleInterfaceObj, "OnStartBattle", true);
				GuideInterface StartChallenge = InterfaceManager.GetInterface<GuideInterface>();
				StartChallenge.ShowPointer(false, startBattleTransform1.position);
				break;
		}
	}

	public void DoGuideStepEnd(TutorialStep step)
	{
		// The first switch completes a tutorial only when the finished action matches the current
		// tutorial id.
		switch (step.action1)
		{
			case TUTORIAL_ACTION1.DUNGEON_END:
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.DUNGEON)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
				}
				break;
			case TUTORIAL_ACTION1.CHALLENGE_END:
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.CHALLENGE)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
				}
				break;
			case TUTORIAL_ACTION1.PVP_END:
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.PVP)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
				}
				break;
			case TUTORIAL_ACTION1.BOSS_END:
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.BOSS)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
				}
				break;
			case TUTORIAL_ACTION1.MASTER_END:
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.MASTER)
				{
					TSingleton<CoreContext>._Get.SendTutorialCompleted();
				}
				break;
		}
		// The second switch performs the action the step asked for, as if the player had pressed
		// the button.
		switch (step.action2)
		{
			case TUTORIAL_ACTION2.CLICK_EMBATTLE:	
				OnEmbattle();
				break;
			case TUTORIAL_ACTION2.CLICK_FIRST_ONESHOT:
				// The click is simulated by calling the slot's OnClick handler, and the guide then
				// moves to the front and advances.
				UnityUtils.Call(oneShotItemSlots[0]._CachedGameObject, "OnClick");
				GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface.MoveToFront();
				guideInterface.ShowNextGuide();
				break;
			case TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON:
				OnEnterBattle();
				if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.ENHANCE_DUNGEON)
				{
					//蒙板关闭
					GuideInterface ClickEnterDungeon = InterfaceManager.GetInterface<GuideInterface>();
					// The guide's modal mask is turned off once the dungeon is entered.
					ClickEnterDungeon.isModal = false;
				}
				break;
			case TUTORIAL_ACTION2.CLICK_START_DUNGEON:
				OnEnterBattle();
				break;
			case TUTORIAL_ACTION2.CLICK_NEXT_ENTER_DUNGEON:
				OnEnterBattle();
				break;
			case TUTORIAL_ACTION2.CLICK_START_ENHANCE_MATERIAL_BUTTON:
				OnEnterBattle();
				GuideInterface StartEnhance = InterfaceManager.GetInterface<GuideInterface>();
				StartEnhance.isModal = false;
				break;
			case TUTORIAL_ACTION2.CLICK_ENTER_DUNGEON_NORMAL:
				OnStartBattle();
				GuideInterface guideInterface1 = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface1.ShowNextGuide();
				guideInterface1.MoveToFront();
				break;
			case TUTORIAL_ACTION2.CLICK_ENTER_CHALLENGE_BUTTON:
				// The guide is closed before the battle starts, so it does not stay over the next
				// screen.
				InterfaceManager.CloseInterface<GuideInterface>();
				OnStartBattle();
				break;
		}
	}
}
