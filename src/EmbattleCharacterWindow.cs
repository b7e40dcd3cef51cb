/*
 * A character detail window for the hero that the embattle screen stores under "selectedActor". On
 * show it reads that shared variable to draw the hero's model, stats, equipment and team status.
 * Its button handlers read the same variable again, then open sibling windows, show confirmation
 * boxes, or send team-change and discard requests whose success callbacks update local data and
 * hide the window. During tutorials it also acts as a guide listener: CheckGuide starts the guide,
 * DoGuideStepStart points at a button, and DoGuideStepEnd performs that button's action.
 */
using UnityEngine;
using System;
using System.Collections;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class EmbattleCharacterWindow : InterfaceWindow, IGuideObject
{
	public CharacterViewer viewer;
	public UISprite lightSprite;
	public InterfaceWindow equipmentWindow;
	public InterfaceWindow composeWindow;
	public InterfaceWindow skillWindow;
	public InterfaceWindow enhanceWindow;
	public UILabel characterNameLevelLabel;
	public UILabel expLabel;
	public UILabel enhanceLevelLabel;
	public UILabel attTypeLabel;
	public UILabel hpLabel;
	public UILabel attValueLabel;
	public UILabel defValueLabel;
	public UISlider expSlider;
	public ImageGrouper starLevelGrouper;
	public ImageGrouper skillGrouper;
	public UISprite[] skillSprites;
	public UISprite[] equipmentSprites;
	public UISprite statusSprite;
	/// <summary>
	/// Shown only when the hero is in a team and holds a slot number above zero, which is the case
	/// the off-character request handles.
	/// </summary>
	public GameObject offCharacterObject;
	/// <summary>
	/// Shown only when the hero is in no team, so a team member cannot be discarded from this
	/// window.
	/// </summary>
	public GameObject discardObject;

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		// The window keeps no hero reference of its own; every handler re-reads this shared
		// variable, so it must be registered before the window is shown.
		HeroDataBase item = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		ActorData ad = item._ActorData;
		viewer.LoadCharacter(ad.RolePID, true);
		GameLayerInterface.SetHeroLightSprite(lightSprite, ad.RoleQuality);
		bool value = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams.InTeam(item._UniqueID) && GlobalMonoSingleton<FriendManager>._Get.GetMyCharactersSlot(item._UniqueID) > 0;
		NGUITools.SetActiveSelf(offCharacterObject, value);
		NGUITools.SetActiveSelf(discardObject, !GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams.InTeam(item._UniqueID));
		bool inTeam = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams.InTeam(item._UniqueID);
		bool inBattleTeam = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams.InBattleTeam(item._UniqueID);
		// A hero in the battle team gets the "canjiazhong1" sprite and any other hero gets
		// "canjiazhong2"; the next line hides the sprite unless the hero is in a team or the
		// battle team.
		Interface.ChangeSprite(statusSprite, (!inBattleTeam) ? "canjiazhong2" : "canjiazhong1");
		NGUITools.SetActive(statusSprite.cachedGameObject, inTeam || inBattleTeam);
		// The order matters for the composite tutorial: CheckGuide runs last and overwrites the
		// labels and model drawn here with its substitute hero.
		RefreshProperties();
		RefreshEquipments();
		CheckGuide();
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();
		// The check keeps hiding from fetching a guide interface that was never loaded; the
		// listener only needs removing if a guide was shown.
		if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.RemoveGuideListener(this);
		}
	}

	public void RefreshProperties()
	{
		// An inactive window skips the refresh, so callers can trigger it at any time without
		// updating hidden labels.
		if (!IsActive())
		{
			return;
		}
		HeroDataBase item = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		ActorData actorData = item._ActorData;
		// The number of enabled star images equals the role quality, for example quality 3 lights
		// three stars.
		starLevelGrouper.SetEnabledCount(actorData.RoleQuality);
		GameLayerInterface.SetLabelText(attTypeLabel, string.Format("[ffffff]{0}[-]", Localization.Localize("UI_ATTTYPE_" + actorData.Professinal.ToString())));
		GameLayerInterface.SetLabelText(enhanceLevelLabel, string.Format("[ffffff]+{0}[-]", item._StrengthenLevel));
		GameLayerInterface.SetLabelText(characterNameLevelLabel, string.Format("LV{0} {1}", item._Level, actorData.RoleName));
		GameLayerInterface.SetLabelText(hpLabel, string.Format("[ffffff]{0}[-]", item._HP));
		GameLayerInterface.SetLabelText(attValueLabel, string.Format("[ffffff]{0}[-]", item._Attack));
		GameLayerInterface.SetLabelText(defValueLabel, string.Format("[ffffff]{0}[-]", item._Defence));
		GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, actorData);
		GameLayerInterface.SetExpLabelText(expLabel, expSlider, item);
	}

	public void RefreshEquipments()
	{
		HeroDataBase hero = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		SetEquipments(GlobalMonoSingleton<FriendManager>._Get.userData, equipmentSprites, hero);
	}

	private void OnMaterial()
	{
		HeroDataBase heroDataBase = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		// Material exchange is offered only when the data manager holds rechange data for this
		// hero's ID.
		bool canRechange = null != TSingleton<DataManager>._Get.GetRechangeData(heroDataBase._ID);
		if (!canRechange)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EMBATTLE_CANTRECHANGE"), MESSAGE_BOX_TYPE.OK, null);
		}
		else
		{
			InterfaceManager.DispatchEvent("Activate.MaterialWindow", HashParameters.Build(new object[]
			{
				"ID",
				heroDataBase._ID
			}));
		}
	}

	private void OnOffCharacter()
	{
		// The callback returns true whether the player confirms, cancels, or the hero has no slot.
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EMBATTLE_OFF_HERO"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
		{
			if (result)
			{
				HeroDataBase item = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
				int myCharactersSlot = GlobalMonoSingleton<FriendManager>._Get.GetMyCharactersSlot(item._UniqueID);
				// A negative slot means the hero holds no team slot, so no request is sent.
				if (myCharactersSlot < 0)
				{
					return true;
				}
				// slotA carries the invalid-slot constant and slotB the hero's current slot in the
				// battle team; local team data changes only in ReceiveOffCharacter, after the
				// server replies.
				TSingleton<DataCommunicationManager>._Get.SendChangeTeamMember(HashParameters.Build(new object[]
				{
					"slotA",
					(byte)Constant._Invalid_Heros_Slot,
					"slotB",
					(byte)myCharactersSlot,
					"teamID",
					(byte)GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam._Index,
					"heroUniqueID",
					item._UniqueID,
					"onSuccess",
					new Action<Hashtable>(ReceiveOffCharacter)
				}));
			}
			return true;
		});
	}

	private void OnDiscardCharacter()
	{
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EMBATTLE_DISCARD_HERO"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
		{
			if (result)
			{
				HeroDataBase heroDataBase = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
				TSingleton<DataCommunicationManager>._Get.SendDiscardActor(HashParameters.Build(new object[]
				{
					"heroUniqueID",
					heroDataBase._UniqueID,
					"onSuccess",
					new Action<Hashtable>(ReceiveDiscardActor)
				}));
			}
			return true;
		});
	}

	private void OnRemoveTheTeam()
	{
		// This box only shows a localized message, and its callback takes no action.
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_BTN_DEMO"), MESSAGE_BOX_TYPE.OK, delegate(bool result)
		{
			return true;
		});
	}

	private void OnRandomUpgrade()
	{
		HeroDataBase hero = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		CardLevelUpInterface cardLevelUpInterface = InterfaceManager.GetInterface<CardLevelUpInterface>();
		// The selected hero is passed to the level-up interface under the key "hero".
		cardLevelUpInterface.Show(true, HashParameters.Build(new object[]
		{
			"hero",
			hero
		}));
	}

	private void OnEnhance()
	{
		HeroDataBase heroDataBase = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		// At or above the maximum enhance level the enhance window is not opened.
		if (heroDataBase._StrengthenLevel >= Constant._Max_EnhanceLevel)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_ENHANCE_INCONDITION"), MESSAGE_BOX_TYPE.OK, null);
		}
		else
		{
			// The character window hides itself before the enhance window opens, so the two are
			// not shown together.
			Show(false);
			enhanceWindow.Show(true);
		}
	}

	private void OnSkillSettings()
	{
		skillWindow.Show(true);
	}

	private void OnCompose()
	{
		// A null result means the hero may not be composed, and the compose window stays closed.
		HeroDataBase heroDataBase = RequestTargetHero();
		if (heroDataBase == null)
		{
			return;
		}
		Show(false);
		composeWindow.Show(true);
	}

	private HeroDataBase RequestTargetHero()
	{
		// In the composite tutorial a new hero is built with a fixed ID, level and strengthen
		// level and is registered as "selectedActor". The real selection is saved as "prevActor",
		// so this branch replaces the shared selection each time it runs.
		if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.COMPOSITE)
		{
			HeroDataBase heroDataBase = new HeroDataBase();
			heroDataBase._Owner = GlobalMonoSingleton<FriendManager>._Get.userData;
			HeroDataBase heroDataBase2 = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
			heroDataBase._ID = 365u;
			heroDataBase._Level = 30u;
			heroDataBase._StrengthenLevel = 5u;
			InterfaceManager.RegisterVariable<EmbattleInterface>("selectedActor", heroDataBase);
			InterfaceManager.RegisterVariable<EmbattleInterface>("prevActor", heroDataBase2);
			return heroDataBase;
		}
		HeroDataBase heroDataBase3 = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
		// A hero that fails the compose condition gets a message box. A hero that is in a team is
		// refused below without any message.
		if (IsComposeIncondition(heroDataBase3))
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_COMPOSE_CONDITION"), MESSAGE_BOX_TYPE.OK, null);
			return null;
		}
		if (GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams.InTeam(heroDataBase3._UniqueID))
		{
			return null;
		}
		return heroDataBase3;
	}

	private void OnEquipment()
	{
		equipmentWindow.Show(true);
	}

	private void ReceiveOffCharacter(Hashtable message)
	{
		Hashtable hashtable = HashParameters.Get<Hashtable>(message, "data", null);
		GeneralUtils.Assert(null != hashtable);
		// The freed slot comes from "HeroSlotB" in the reply and defaults to 0 if the key is
		// absent; writing member 0 clears that slot in the local battle team.
		int slot = HashParameters.Get<byte>(hashtable, "HeroSlotB", 0);
		GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam.SetTeamMember(slot, 0u);
		// Other open views learn of the change only through these events, because this window
		// hides itself right after.
		InterfaceManager.DispatchEvent("Refresh.Equipped", null);
		InterfaceManager.DispatchEvent("Refresh.CharacterProperties", null);
		Show(false);
	}

	private void ReceiveDiscardActor(Hashtable message)
	{
		Hashtable hashtable = HashParameters.Get<Hashtable>(message, "data", null);
		GeneralUtils.Assert(null != hashtable);
		// The reply's "ItermUID" key gives the unique ID to remove from the local character list;
		// a missing key yields 0.
		uint id = HashParameters.Get<uint>(hashtable, "ItermUID", 0u);
		GlobalMonoSingleton<FriendManager>._Get.RemoveMyCharacter(id);
		InterfaceManager.DispatchEvent("Refresh.CharacterList", null);
		Show(false);
	}

	public void CheckGuide()
	{
		// Each tutorial other than the composite one just advances its guide with this window as
		// the listener.
		switch (TSingleton<CoreContext>._Get._TutorialId)
		{
		case TUTORIAL_ID.DUNGEON:
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowNextGuide(this);
			break;
		}
		case TUTORIAL_ID.TEAM:
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowNextGuide(this);
			break;
		}
		case TUTORIAL_ID.ENHANCE:
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowNextGuide(this);
			break;
		}
		case TUTORIAL_ID.EQUIP:
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.ShowNextGuide(this);
			break;
		}
		case TUTORIAL_ID.COMPOSITE:
		{
			// RequestTargetHero always returns a hero in this tutorial and swaps the shared
			// selection, so the labels are redrawn here from that substitute hero. The model is
			// loaded by the hero's _ID, not by the RolePID used in OnShowInterface.
			HeroDataBase heroDataBase = RequestTargetHero();
			ActorData actorData = heroDataBase._ActorData;
			starLevelGrouper.SetEnabledCount(actorData.RoleQuality);
			GameLayerInterface.SetLabelText(attTypeLabel, string.Format("[ffffff]{0}[-]", Localization.Localize("UI_ATTTYPE_" + actorData.Professinal.ToString())));
			GameLayerInterface.SetLabelText(enhanceLevelLabel, string.Format("[ffffff]+{0}[-]", heroDataBase._StrengthenLevel));
			GameLayerInterface.SetLabelText(characterNameLevelLabel, string.Format("LV{0} {1}", heroDataBase._Level, actorData.RoleName));
			GameLayerInterface.SetLabelText(hpLabel, string.Format("[ffffff]{0}[-]", heroDataBase._HP));
			GameLayerInterface.SetLabelText(attValueLabel, string.Format("[ffffff]{0}[-]", heroDataBase._Attack));
			GameLayerInterface.SetLabelText(defValueLabel, string.Format("[ffffff]{0}[-]", heroDataBase._Defence));
			GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, actorData);
			GameLayerInterface.SetExpLabelText(expLabel, expSlider, heroDataBase);
			viewer.LoadCharacter(heroDataBase._ID, true);
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.Show(true);
			guideInterface.MoveToFront();
			// The guide is shown, brought forward and restarted from its first step for this
			// window.
			guideInterface.ShowGuideFromIndex(this, 0);
			break;
		}
		}
	}

	public void DoGuideStepStart(TutorialStep step)
	{
		// Each step finds a button in this window's hierarchy by the name of the method it calls,
		// then points the guide pointer at that button's position.
		switch (step.action2)
		{
		case TUTORIAL_ACTION2.CLICK_PREPARE_EMBATTLE:
		// Both prepare and reposition steps point at the same button.
		case TUTORIAL_ACTION2.CLICK_REPOSITION_BUTTON:
		{
			Transform buttonTransfom = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnPrepareUseCharacter", true);
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.MoveToFront();
			guideInterface.ShowPointer(false, buttonTransfom.position);
			break;
		}
		case TUTORIAL_ACTION2.CLICK_GOTO_ENHANCE_BUTTON:
		{
			Transform buttonTransfom = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEnhance", true);
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.MoveToFront();
			guideInterface.ShowPointer(false, buttonTransfom.position);
			break;
		}
		case TUTORIAL_ACTION2.CLICK_GOTO_EQUIP_BUTTON:
		{
			Transform buttonTransfom = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEquipment", true);
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.MoveToFront();
			guideInterface.ShowPointer(false, buttonTransfom.position);
			break;
		}
		case TUTORIAL_ACTION2.CLICK_GOTO_COMPOSE_BUTTON:
		{
			Transform buttonTransfom = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnCompose", true);
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.MoveToFront();
			guideInterface.ShowPointer(false, buttonTransfom.position);
			break;
		}
		}
	}

	public void DoGuideStepEnd(TutorialStep step)
	{
		// Ending a step performs the button's action directly, as if the player had clicked it.
		switch (step.action2)
		{
		case TUTORIAL_ACTION2.CLICK_PREPARE_EMBATTLE:
		case TUTORIAL_ACTION2.CLICK_REPOSITION_BUTTON:
		{
			GameObject buttonTarget = UnityUtils.GetButtonTarget(_CachedGameObject, "OnPrepareUseCharacter");
			UnityUtils.Call(buttonTarget, "OnPrepareUseCharacter");
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			// Only this case advances the guide itself; the other cases rely on the window their
			// handler opens.
			guideInterface.ShowNextGuide();
			break;
		}
		case TUTORIAL_ACTION2.CLICK_GOTO_ENHANCE_BUTTON:
			// OnEnhance still applies its maximum-level check, so the step may end with a message
			// box instead of the enhance window.
			OnEnhance();
			break;
		case TUTORIAL_ACTION2.CLICK_GOTO_EQUIP_BUTTON:
			OnEquipment();
			break;
		case TUTORIAL_ACTION2.CLICK_GOTO_COMPOSE_BUTTON:
			// OnCompose runs RequestTargetHero again, which re-registers the substitute hero while
			// the composite tutorial is active.
			OnCompose();
			break;
		}
	}
}
