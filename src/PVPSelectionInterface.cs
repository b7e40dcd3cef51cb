/*
 * Selection page for four challenge modes: survival, boss, new-player PVP and master PVP. Each
 * button handler first checks that a given dungeon is passed. The PVP handlers also check the
 * battle team when the player is not in that mode's tutorial. A handler that passes registers
 * "mode" (and "pvpMode") for PrebattleInterface and opens PrePVPInterface. As an IGuideObject, the
 * page also drives tutorials. CheckGuide resumes the guide, DoGuideStepStart marks the matching
 * label or button, and DoGuideStepEnd runs that button's handler. The guide listener is removed
 * when the page hides.
 */
using UnityEngine;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Item;
using Game.Data;

/// <summary>
/// 擂台,挑战,排位赛选择界面
/// </summary>
public class PVPSelectionInterface : InterfacePage, IGuideObject
{
	#region PVPSelectionInterface Child Class


	/// <summary>
	/// OnShowInterface indexes this array 0 to 3 by PVP_TYPE, so it needs four entries in that
	/// order.
	/// </summary>
	public PVPSelectionItem[] pvpSelectionItems;


	private enum TAB_TYPE
	{
		NEWPLAYER,
		MASTER
	}

	#endregion


	public override void OnShowInterface()
	{

		// Refresh reads each mode's rank data through GetMyRankData, so the items are refreshed in
		// the callback given to CheckMyRankData.
		Game.Context.Friend.FriendManager._Get.CheckMyRankData(delegate()
		{
			for (int i = 0; i < 4; ++i)
			{
				pvpSelectionItems[i].Refresh((PVP_TYPE)i);

			}
		});
		base.OnShowInterface();


		CheckGuide();

	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();
		// The guide listener is removed only when GuideInterface is already loaded, so
		// GetInterface is not called for it otherwise.
		if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
		{
			GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
			guide.RemoveGuideListener(this);
		}
	}
	#region Button Events

	private void OnSurvivior()
	{
		// Survival requires IsDungeonPassed(1, 4). On failure a message box is shown and no
		// variable is registered.
		if (!CoreContext._Get.IsDungeonPassed(1, 4))
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_FUNCTIONUNLOCK_CONDITION1"),
			                                                                 MESSAGE_BOX_TYPE.OK);
			return;
		}

		InterfaceManager.RegisterVariable<PrebattleInterface>("mode", GAME_MODE.ENDLESS);
		InterfaceManager.ToggleInterface<PrePVPInterface>(true);
	}

	private void OnBoss()
	{

		if (!CoreContext._Get.IsDungeonPassed(1, 9))
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_FUNCTIONUNLOCK_CONDITION3"),
			                                                                 MESSAGE_BOX_TYPE.OK);
			return;
		}

		InterfaceManager.RegisterVariable<PrebattleInterface>("mode", GAME_MODE.BOSS);
		InterfaceManager.ToggleInterface<PrePVPInterface>(true);

	}

	private void OnNewPlayer()
	{
		if (!CoreContext._Get.IsDungeonPassed(1, 7))
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_FUNCTIONUNLOCK_CONDITION2"),
			                                                                 MESSAGE_BOX_TYPE.OK);
			return;
		}

		// The team checks are skipped while the PVP tutorial is running. Otherwise the team must
		// be full and no member may have a role quality above 4. A member whose hero lookup
		// returns null is skipped.
		if (CoreContext._Get._TutorialId != TUTORIAL_ID.PVP)
		{
			Team battleTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
			if (!battleTeam.IsFull())
			{
				InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_NEED_FULLTEAM"),
				                                                                 MESSAGE_BOX_TYPE.OK);
				return;
			}

			for (int i = 0; i < battleTeam.Count; ++i)
			{
				HeroDataBase data = Game.Context.Friend.FriendManager._Get.userData._MyHeros.GetCharacter(battleTeam.GetTeamMember(i));
				if (data == null)
				{
					continue;
				}

				if (data._ActorData.RoleQuality > 4)
				{
					InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_EXCEED_PVPNEWLIMIT"),
					                                                                 MESSAGE_BOX_TYPE.OK);

					return;
				}
			}
		}


		// Both variables are registered before the toggle, because windows opened from here read
		// them with RequestVariable.
		InterfaceManager.RegisterVariable<PrebattleInterface>("mode", GAME_MODE.PVP);
		InterfaceManager.RegisterVariable<PrebattleInterface>("pvpMode", PVP_MODE.NEWPLAYER);
		InterfaceManager.ToggleInterface<PrePVPInterface>(true);
	}

	private void OnMaster()
	{
		if (!CoreContext._Get.IsDungeonPassed(2, 14))
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_FUNCTIONUNLOCK_CONDITION4"),
			                                                                 MESSAGE_BOX_TYPE.OK);
			return;
		}

		// Outside its own tutorial, master only requires a full team; unlike new-player PVP, it
		// has no quality limit.
		if (CoreContext._Get._TutorialId != TUTORIAL_ID.MASTER)
		{
			Team battleTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
			if (!battleTeam.IsFull())
			{
				InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_NEED_FULLTEAM"),
				                                                                 MESSAGE_BOX_TYPE.OK);
				return;
			}
		}


		InterfaceManager.RegisterVariable<PrebattleInterface>("mode", GAME_MODE.PVP);
		InterfaceManager.RegisterVariable<PrebattleInterface>("pvpMode", PVP_MODE.MASTER);
		InterfaceManager.ToggleInterface<PrePVPInterface>(true);
	}
	#endregion
	#region Guide Action
	/// <summary>
	/// Each of the four tutorial ids listed resumes the guide at index 3 on this page. Any other id
	/// shows no guide.
	/// </summary>
	public void CheckGuide()
	{

		switch (CoreContext._Get._TutorialId)
		{
			case TUTORIAL_ID.CHALLENGE:
				GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();

				guide.ShowGuideFromIndex(this, 3);
				break;
				
			case TUTORIAL_ID.PVP:
				GuideInterface guide_pvp = InterfaceManager.GetInterface<GuideInterface>();
				guide_pvp.ShowGuideFromIndex(this, 3);
				break;
				
			case TUTORIAL_ID.BOSS:
				GuideInterface guide_boss = InterfaceManager.GetInterface<GuideInterface>();
				guide_boss.ShowGuideFromIndex(this, 3);
				break;
				
			case TUTORIAL_ID.MASTER:
				GuideInterface guide_master = InterfaceManager.GetInterface<GuideInterface>();
				guide_master.ShowGuideFromIndex(this, 3);
				break;
		}
	}
		
	/// <summary>
	/// An intro step looks for the first active UIStaticLabelTranslation whose key matches the
	/// mode's label key and draws a circle at its position. If no active label matches, nothing is
	/// drawn. A click step finds the button bound to the handler name and shows a pointer at it.
	/// </summary>
	public void DoGuideStepStart(TutorialStep step)
	{
		switch (step.action2)
		{
			case TUTORIAL_ACTION2.INTRO_ENDLESS_CHALLENGE:
				
				UIStaticLabelTranslation[] ts1 = GetComponentsInChildren<UIStaticLabelTranslation>(false);
				for (int i = 0; i < ts1.Length; ++i)
				{
					if (GeneralUtils.IsStringEqual("UI_PVPSEL_SURVIVIOR", ts1[i].key))
					{
						Transform t = ts1[i].transform;
						GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
						guide.ShowCircle(false, t.position);

						break;
					}
				}

				break;
			case TUTORIAL_ACTION2.INTRO_FRESH_CHALLENGE:
				UIStaticLabelTranslation[] ts2 = GetComponentsInChildren<UIStaticLabelTranslation>(false);
				for (int i = 0; i < ts2.Length; ++i)
				{
					if (GeneralUtils.IsStringEqual("UI_PVPSEL_NEWPLAYER", ts2[i].key))
					{
						Transform t = ts2[i].transform;
						GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
						guide.ShowCircle(false, t.position);
						
						break;
					}
				}
				break;
			case TUTORIAL_ACTION2.INTRO_MASTER_CHALLENGE:
				UIStaticLabelTranslation[] ts3 = GetComponentsInChildren<UIStaticLabelTranslation>(false);
				for (int i = 0; i < ts3.Length; ++i)
				{
					if (GeneralUtils.IsStringEqual("UI_PVPSEL_MASTER", ts3[i].key))
					{
						Transform t = ts3[i].transform;
						GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
						guide.ShowCircle(false, t.position);
						
						break;
					}
				}

				break;
			case TUTORIAL_ACTION2.INTRO_BOSS_CHALLENGE:

				UIStaticLabelTranslation[] ts4 = GetComponentsInChildren<UIStaticLabelTranslation>(false);
				for (int i = 0; i < ts4.Length; ++i)
				{
					if (GeneralUtils.IsStringEqual("UI_PVPSEL_BOSS", ts4[i].key))
					{
						Transform t = ts4[i].transform;
						GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
						guide.ShowCircle(false, t.position);
						
						break;
					}
				}
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_FRESH_BUTTON:
				
				Transform tf_0 = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnNewPlayer", true);
				
				GuideInterface guide_0 = InterfaceManager.GetInterface<GuideInterface>();
				guide_0.ShowPointer(false, tf_0.position);
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_ENDLESS_BUTTON:
				
				Transform tf_1 = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnSurvivior", true);
				
				GuideInterface guide_1 = InterfaceManager.GetInterface<GuideInterface>();
				guide_1.ShowPointer(false, tf_1.position);
				break;
				
			case TUTORIAL_ACTION2.CLICK_GOTO_MASTER_BUTTON:
				
				Transform tf_2 = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnMaster", true);
				
				GuideInterface guide_2 = InterfaceManager.GetInterface<GuideInterface>();
				guide_2.ShowPointer(false, tf_2.position);
				
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_BOSS_BUTTON:
				
				Transform tf_3 = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnBoss", true);
				
				GuideInterface guide_3 = InterfaceManager.GetInterface<GuideInterface>();
				guide_3.ShowPointer(false, tf_3.position);
				break;
		}
	}
		
	/// <summary>
	/// Ending a click step calls the same handler the button would, so the unlock and team checks
	/// still apply during the tutorial.
	/// </summary>
	public void DoGuideStepEnd(TutorialStep step)
	{
		switch (step.action2)
		{
			case TUTORIAL_ACTION2.CLICK_GOTO_ENDLESS_BUTTON:
				OnSurvivior();
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_FRESH_BUTTON:
				OnNewPlayer();
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_MASTER_BUTTON:
				OnMaster();
				break;
			case TUTORIAL_ACTION2.CLICK_GOTO_BOSS_BUTTON:
				OnBoss();
				break;
		}
	}
	#endregion
}
