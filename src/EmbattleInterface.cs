/*
 * Runs a team-formation screen: a sortable, scrolling list of the player's heroes, the slots of
 * the current battle team, team switching, renaming and buying, and tutorial steps that point at
 * and press its widgets. BeforeStart wires grid callbacks, tabs, tip effects and named refresh
 * events once. OnShowInterface loads heroes from the server and records the team active on open.
 * OnHideInterface tells the server about a team change only when the shown team differs from that
 * one. The hero list is refilled from the friend manager with a trailing null entry that becomes
 * the expand-limit cell, and server replies update user data and then redraw through ShowTeam or
 * dispatched events.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Game.Context.Item;

/// <summary>
/// Implements IGuideObject through CheckGuide, DoGuideStepStart and DoGuideStepEnd, which a
/// GuideInterface calls while a tutorial runs on this screen.
/// </summary>
public class EmbattleInterface : InterfacePage, IGuideObject
{
	/// <summary>
	/// BeforeStart stores each value as userData on the tab at the same position in tabItems, so
	/// the tab order in the scene must match this enum's order.
	/// </summary>
	private enum TabTypes
	{
        TabCharacterList,
        TabTeamList,
    }

    public UILabel characterCountLabel;

	public UILabel ownHerosTextLabel;

	public UILabel ownHerosLabel;

	public UILabel solutionRemainingLabel;

	public UIInput teamNameInput;

	public UIGridEx itemGrid;

	public UIGridEx teamGrid;

	public UIScrollViewEx scrollView;

	public EmbattleCharacterWindow characterViewWindow;

	public InterfaceWindow materialWindow;
	
	public UITabItem[] tabItems;
	
	/// <summary>
	/// Position i carries SORT_CHARACTER_TYPE value i; element 0 is selected once hero info arrives
	/// and is reset on hide.
	/// </summary>
	public UITabItem[] tabSortCharacters;

	/// <summary>
	/// One tip per team slot; ShowEquipTips indexes it from 0 up to _Max_TeamHerosCount, so it
	/// needs at least that many entries.
	/// </summary>
	public GameObject[] canEquipTips;

	/// <summary>
	/// BeforeStart creates one CharacterGridItem under each pivot and stores it in
	/// equippedCharacters, so there must be no more pivots than that array's length.
	/// </summary>
	public Transform[] equippedCharactersPivot;

	/// <summary>
	/// RefreshEquipCharacters sets equippedSlots[i] and unEquippedSlots[i] to opposite states,
	/// depending on whether team member i resolves to a hero.
	/// </summary>
	public GameObject[] equippedSlots;

	public GameObject[] unEquippedSlots;

	/// <summary>
	/// Heroes in display order followed by one null entry; grid cell i shows element i, and the
	/// null cell is the button for expanding the hero limit.
	/// </summary>
	private List<HeroDataBase> myCharacters = new List<HeroDataBase>();

	private CharacterGridItem[] equippedCharacters = new CharacterGridItem[Game.Context.Constant._Max_TeamHerosCount];

	/// <summary>
	/// Starts at the enum's zero value; it is also sent as a byte with every hero info request, so
	/// paging follows the current sort.
	/// </summary>
	private SORT_CHARACTER_TYPE sortCharacterType;

	/// <summary>
	/// Hero last chosen in the list or a slot; ShowEquipTips(true) dereferences it, so it must be
	/// set before tips are shown.
	/// </summary>
	private HeroDataBase selectedActor;
    
    /// <summary>
    /// Loaded once in BeforeStart; its length is the team grid's cell count, and OnFillTeamGridItem
    /// indexes it by cell.
    /// </summary>
    private Game.Data.FormationBonusData[] formationBonusDataSet;
    
    public UISprite[] starBonus;
    
    public UISprite[] professionalBonus;
    
    public UISprite[] fateBonus;
    
    public UISprite professionalSprite;

	public BoxCollider buySolutionCollider;

    /// <summary>
    /// Battle team index when the screen opened; OnHideInterface compares it with selectedTeamIndex
    /// to decide whether to send SetTeam.
    /// </summary>
    private int prevTeamIndex;

    /// <summary>
    /// Index last passed to ShowTeam; sent as teamIndex on hide when it differs from prevTeamIndex.
    /// </summary>
    private int selectedTeamIndex;

    /// <summary>
    /// Records the open team in both indexes so an unchanged team sends nothing on hide. It then
    /// asks the server for hero info and draws the team slots at once from local data.
    /// </summary>
    public override void OnShowInterface()
    {
        base.OnShowInterface();

		ownHerosTextLabel.text = Localization.Localize("UI_EMBATTLE_OWN_HEROS");

		EventDelegate.Add(teamNameInput.onSubmit, OnSubmitTeamName);

        var userData = Game.Context.Friend.FriendManager._Get.userData;
        var currentTeam = userData._MyTeams._BattleTeam;
        Game.Extension.Utils.GeneralUtils.Assert(null != currentTeam);
        prevTeamIndex = currentTeam._Index;
        selectedTeamIndex = prevTeamIndex;

        // The callback selects the first sort tab, whose handler OnSelectSortTab was wired in
        // BeforeStart, and then starts the delayed guide check, so guide steps run after the list
        // is filled.
        userData._MyHeros.RequestHeroInfo((byte)sortCharacterType, requestedCount =>
        {
            tabSortCharacters[0].SetSelected(true);
			CheckGuide();
        });

        RefreshEquipCharacters(null);

        // Nothing is selected yet, and the false path never dereferences selectedActor, so this
        // only clears any tips left visible.
        ShowEquipTips(false);

		// Started by name so that OnHideInterface can stop it with StopCoroutine("UpdateRoutine").
		StartCoroutine("UpdateRoutine");		
    }

	/// <summary>
	/// The submit handler and timer are torn down first. When the team changed, the base hide and
	/// the guide listener removal wait for SetTeam success, so on failure the screen stays open and
	/// onFailed restores what was torn down.
	/// </summary>
	public override void OnHideInterface()
	{
		EventDelegate.Remove(teamNameInput.onSubmit, OnSubmitTeamName);

		tabSortCharacters[0].ForceInit(false);

        StopCoroutine("UpdateRoutine");
        
        if(prevTeamIndex != selectedTeamIndex)
        {
            Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendSetTeam(HashParameters.Build
            (
                "teamIndex", selectedTeamIndex,

                "onSuccess", new Action<Hashtable>((message) =>
                {
                    var data = HashParameters.Get<Hashtable>(message, "data", null);

                    var teamIndex = HashParameters.Get<int>(data, "TeamID", 0);

                    // The server echoes the team it set as TeamID; a missing value reads as 0.
                    Game.Extension.Utils.GeneralUtils.Assert(teamIndex == selectedTeamIndex);

                    base.OnHideInterface();

                    if(InterfaceManager.IsInterfaceLoaded<GuideInterface>())
                    {
                        var guide = InterfaceManager.GetInterface<GuideInterface>();

                        guide.RemoveGuideListener(this);
                    }
                }),

                "onFailed", new Action<Hashtable>((message) =>
                {
                    // Restores the local battle team to the one active on open and shows it again,
                    // so a later hide sends nothing unless the team is switched once more.
                    ShowTeam(prevTeamIndex);

                    // Re-adds the submit handler removed at the top of this method, because the
                    // screen stays open after a failed SetTeam.
                    EventDelegate.Add(teamNameInput.onSubmit, OnSubmitTeamName);

                    tabSortCharacters[0].SetSelected(true);

                    // Restarts the timer stopped above.
                    StartCoroutine("UpdateRoutine");
                })
            ));
        }
        else
        {
            base.OnHideInterface();
            
            if(InterfaceManager.IsInterfaceLoaded<GuideInterface>())
            {
                var guide = InterfaceManager.GetInterface<GuideInterface>();

                guide.RemoveGuideListener(this);
            }
        }
	}

	/// <summary>
	/// One-time setup. It wires the grids, builds the equipped views and tip effects, tags tabs
	/// with their enum values and maps named events to refresh handlers.
	/// </summary>
	protected override void BeforeStart()
	{
		base.BeforeStart();
		
		// Registers the myCharacters list under "myCharacters" for this interface type;
		// CopyCharacters refills and sorts that same list object.
		InterfaceManager.RegisterVariable<EmbattleInterface>("myCharacters", myCharacters);

		itemGrid._GridItemPrefab = "GUI/Widget/CharacterGridItem";
		
		itemGrid._OnFillGridItem = OnFillItemGridItem;		

		// Called when the list scrolls to its last cell; OnEndOfGridItem fetches the next page of
		// heroes.
		itemGrid._OnEndOfGridItem = OnEndOfGridItem;

        teamGrid._GridItemPrefab = "GUI/Widget/TeamGridItem";

        teamGrid._OnFillGridItem = OnFillTeamGridItem;

        // The team tab shows one cell per entry of this set, and the set is not reloaded later.
        formationBonusDataSet = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetFormationBonusSet();

		for(int i = 0; i < equippedCharactersPivot.Length; ++i)
		{
			var equippedCharacter = CreateCharacterGridItem(equippedCharactersPivot[i]);
			
			equippedCharacter._OnSelectGridItem = OnSelectCharacter;

			equippedCharacters[i] = equippedCharacter;
		}

		// Each tip bobs 10 units up from tip 0's local position and back, ping-pong, over 1
		// second, looping forever.
		Action<object> OnInitEffect = obj =>
		{
			var effect = (TweenMoveShowEffect)obj;
			
			var origin = canEquipTips[0].transform.localPosition;
			
			effect._MoveFrom = origin;
			
			effect._MoveTo = origin + Vector3.up * 10f;
			
			effect._LastTime = 1f;
			
			effect._EaseType = iTween.EaseType.linear;

            effect._LoopType = "pingPong";

            effect._Loop = true;
		};

		for(int i = 0; i < canEquipTips.Length; ++i)
		{
			AddEffect<TweenMoveShowEffect>(canEquipTips[i], true, null, OnInitEffect);
		}

		for(int i = 0; i < tabItems.Length; ++i)
		{
			tabItems[i].userData = (TabTypes)i;
			tabItems[i]._OnTabSelected = OnSelectTab;
		}

		for(int i = 0; i < tabSortCharacters.Length; ++i)
		{
			tabSortCharacters[i].userData = (SORT_CHARACTER_TYPE)i;
			tabSortCharacters[i]._OnTabSelected = OnSelectSortTab;
		}

		// Maps event names to handlers, so code elsewhere can
		// DispatchEvent("Refresh.HeroMaxCount") and the like to redraw parts of this screen;
		// ReceiveExpandHero does so.
		RegisterEventHandler("Refresh.CharacterList", RefreshCharacterList);

		RegisterEventHandler("Refresh.CharacterProperties", RefreshCharacterProperties);

		RegisterEventHandler("Refresh.Equipped", RefreshEquipCharacters);

        RegisterEventHandler("Refresh.Equipments", RefreshEquipments);
        
        RegisterEventHandler("Refresh.HeroMaxCount", RefreshHeroMaxCount);

        RegisterEventHandler("Activate.MaterialWindow", ActivateMaterialWindow);
    }

	private void OnSelectTab(object val)
	{
		// userData holds the boxed TabTypes set in BeforeStart, which unboxes to its underlying
		// int before being cast back.
		TabTypes tabType = (TabTypes)(int)val;
		
		switch(tabType)
		{
		case TabTypes.TabCharacterList:
			UpdateCharacterList(sortCharacterType);
			break;
		case TabTypes.TabTeamList:
            UpdateTeamList();
			break;
		}
	}

	/// <summary>
	/// Stores the sort so later refreshes and server page requests use it, then rebuilds the grid
	/// from the top.
	/// </summary>
	private void OnSelectSortTab(object val)
	{
		sortCharacterType = (SORT_CHARACTER_TYPE)(int)val;

		UpdateCharacterList(sortCharacterType);
	}
    
    /// <summary>
    /// Leaving is blocked while slot 0 of the battle team holds 0u. The message box formats the
    /// team name into the localized text, and otherwise the screen returns to the lobby.
    /// </summary>
    private void OnExitEmbattle()
    {
        if (Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam.GetTeamMember(0) == 0u)
        {
            string teamName = string.Format(Localization.Localize("UI_EMBATTLE_TEAM_LEADER"), Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam._Name);
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(teamName, MESSAGE_BOX_TYPE.OK);
		}
        else
        {
            OnReturnToLobby();
        }
    }
    
    private void OnPrevTeam()
    {
        var currentTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
        Game.Extension.Utils.GeneralUtils.Assert(null != currentTeam);
        
        var teamCount = Game.Context.Friend.FriendManager._Get.userData._MyTeams.Count;
        
        // Wraps backwards: with 3 teams, index 0 gives -1, which becomes 2.
        var preTeamIndex = currentTeam._Index - 1;
        
        if(preTeamIndex < 0)
        {
            preTeamIndex = teamCount - 1;
        }
        
        ShowTeam(preTeamIndex);
    }
    
    private void OnNextTeam()
    {
        var currentTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
        Game.Extension.Utils.GeneralUtils.Assert(null != currentTeam);
        
        var teamCount = Game.Context.Friend.FriendManager._Get.userData._MyTeams.Count;
        
        // Wraps forwards: with 3 teams, index 2 gives 3, which becomes 0.
        var nextTeamIndex = currentTeam._Index + 1;
        
        if(nextTeamIndex >= teamCount)
        {
            nextTeamIndex = 0;
        }
        
        ShowTeam(nextTeamIndex);
    }
    
    /// <summary>
    /// Switches the local battle team at once, without a server call; the server learns of it only
    /// on hide. Both redraws keep the list's scroll position.
    /// </summary>
    private void ShowTeam(int teamIndex)
    {
        selectedTeamIndex = teamIndex;
        
        Game.Context.Friend.FriendManager._Get.userData._MyTeams.SetBattleTeam(selectedTeamIndex);
        
        RefreshEquipCharacters(null);

        RefreshCharacterList(null);
    }

	/// <summary>
	/// The team is captured at submit time, and its local name changes only on server success; on
	/// failure nothing is reverted and the input keeps the typed text.
	/// </summary>
	private void OnSubmitTeamName()
	{
		Team currentTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
		
		Game.Extension.Utils.GeneralUtils.Assert(null != currentTeam);
		
		Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendChangeTeamName(HashParameters.Build
		(
			"teamName", teamNameInput.value,
			
			"teamIndex", currentTeam._Index,
			
			"onSuccess", new Action<Hashtable>((message) =>
			{
				currentTeam._Name = teamNameInput.value;
			})
		));
	}

    /// <summary>
    /// Checks gold against the 50 cost on the client, asks for confirmation, then sends
    /// SendAddTeam; ReceiveAddTeam builds the team on success.
    /// </summary>
    private void OnAddTeam()
	{
		uint money = Game.Context.Friend.FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_GOLD);
		
		if(money < 50u)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_MONEY_GOLD"), MESSAGE_BOX_TYPE.OK);
			
			return;
		}
		
		// The same cost of 50 fills the {0} of the localized confirmation text.
		string message = string.Format(Localization.Localize("UI_EMBATTLE_ADDTEAM"), 50);
		
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(message, MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
		{
			if(result)
			{
				Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendAddTeam(HashParameters.Build
				(
					"onSuccess", new Action<Hashtable>(ReceiveAddTeam)
				));
			}
			
			return true;
		});
    }

	/// <summary>
	/// With resetPosition true the grid is rebuilt with Create, as on tab and sort changes; with
	/// false the existing cells are refilled with RefreshGridItems, as on event refreshes.
	/// </summary>
	private void UpdateCharacterList(SORT_CHARACTER_TYPE sortType, bool resetPosition = true)
	{
		CopyCharacters(sortType);
		
		UpdateHeroCount();
		
		if(resetPosition)
		{
			itemGrid.Create(scrollView, myCharacters.Count);
		}
		else
		{
			itemGrid.RefreshGridItems(myCharacters.Count);
		}
	}

	private void CopyCharacters(SORT_CHARACTER_TYPE sortType)
	{
		GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacters(myCharacters);
		
		SortCharacters(myCharacters, sortType);
		
		// Appended after sorting so that the null sentinel always stays the last cell.
		myCharacters.Add(null);
	}

	private void UpdateHeroCount()
	{
		// Shows owned over maximum, for example 12 heroes with a limit of 40 gives "12/40".
		GameLayerInterface.SetLabelText(ownHerosLabel, string.Format("{0}/{1}", Game.Context.Friend.FriendManager._Get.userData._MyHeros._Count, Game.Context.Friend.FriendManager._Get.userData._MaxHerosCount));
	}

    private void UpdateTeamList()
    {
        // Uses the same scrollView as the hero list, so switching tabs rebuilds the one view with
        // the other grid.
        teamGrid.Create(scrollView, formationBonusDataSet.Length);
    }

    private void RefreshFormationBonus()
    {
        // Star and professional bonus sprites come from the current battle team, and the
        // professional icon comes from condition1 of its professional bonus.
        Team battleTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
        
        GameLayerInterface.SetBonusSprites(starBonus, ref battleTeam._StarLevelBonus);

        GameLayerInterface.SetActorProfessionalSprite(professionalSprite, (Game.Data.PROFESSIONAL)battleTeam._ProfessionalBonus.condition1);

        GameLayerInterface.SetBonusSprites(professionalBonus, ref battleTeam._ProfessionalBonus);
        
        Game.Data.FormationBonusData fateBonusData = new Game.Data.FormationBonusData();
        
        GameLayerInterface.SetBonusSprites(fateBonus, ref fateBonusData);
    }

	/// <summary>
	/// Also the Refresh.Equipped handler; parameters is not read. It redraws slots, the name, the
	/// character window and bonuses from the current battle team, then may advance tutorial steps.
	/// </summary>
	private void RefreshEquipCharacters(HashParameters parameters)
    {
		Team currentTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam;
		
		Game.Extension.Utils.GeneralUtils.Assert(null != currentTeam);
        
        teamNameInput.value = currentTeam._Name;
		
		// GetTeamMember(i) yields a unique ID. When no hero matches it, including 0u for an empty
		// slot, the slot switches to its unequipped look and the view gets null.
		for(int i = 0; i < currentTeam.Count; ++i)
		{
			HeroDataBase character = Game.Context.Friend.FriendManager._Get.GetMyCharacterData(currentTeam.GetTeamMember(i));

			NGUITools.SetActiveSelf(equippedSlots[i], null != character);

			NGUITools.SetActiveSelf(unEquippedSlots[i], null == character);

			equippedCharacters[i].SetCharacter(character);
		}

		// Any team redraw clears placement tips, so a pending placement must be started again.
		ShowEquipTips(false);

		characterViewWindow.RefreshProperties();
        
        RefreshFormationBonus();

		// Tutorial checks: in DUNGEON, a hero with _ID 274 in slot 3 shows guide step 9. In TEAM
		// at guide index 4, a tutorial-shop hero in slot 3 shows step 5, and at index 8 one in
		// slot 1 shows step 9.
		switch(Game.Extension.TSingleton<Game.Context.CoreContext>._Get._TutorialId)
		{
		case Game.Data.TUTORIAL_ID.DUNGEON:
			HeroDataBase character = Game.Context.Friend.FriendManager._Get.GetMyCharacterDataBySlotIndex(3);
			if(character != null && character._ID == 274u)
			{
				GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();

				guide.ShowGuide(9);
			}
			break;
		case Game.Data.TUTORIAL_ID.TEAM:
			GuideInterface g = InterfaceManager.GetInterface<GuideInterface>();
			
			if(g.index == 4)
			{
				HeroDataBase reward = Game.Context.Friend.FriendManager._Get.GetMyCharacterDataBySlotIndex(3);
				
				if(reward != null && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)reward._ID))
				{
					g.ShowGuide(5);
				}
			}
			else if(g.index == 8)
			{
				HeroDataBase main = Game.Context.Friend.FriendManager._Get.GetMyCharacterDataBySlotIndex(1);
				
				if(main != null && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)main._ID))
				{
					g.ShowGuide(9);
				}
			}
			break;
		}
	}

	private void RefreshEquipments(HashParameters parameters)
	{
		characterViewWindow.RefreshEquipments();
	}

    private void RefreshHeroMaxCount(HashParameters parameters)
    {
        UpdateHeroCount();
    }

    private void ActivateMaterialWindow(HashParameters parameters)
	{
		// Passes the dispatched parameters straight on to the material window.
		materialWindow.Show(true, parameters);
	}

	private void OnFillItemGridItem(UIGridItem item)
	{
		int index = item.index;

		HeroDataBase character = myCharacters[index];

		// The cell keeps its hero as userData; the sentinel cell keeps null.
		item.userData = character;

		item._OnSelect = (null == character) ? null : new Action<object>(OnSelectCharacter);
		
		CharacterGridItem characterItem = item.GetComponent<CharacterGridItem>();

		characterItem.showInTeam = true;

		characterItem.showClickEmpty = true;
		
		characterItem.SetCharacter(character);
		
		// Only the null sentinel cell gets the expand handler, and no selection.
		if(null == character)
		{
			characterItem._OnClickEmpty = OnExpandCharacterLimit;
		}
	}

    private void OnFillTeamGridItem(UIGridItem item)
    {
        TeamGridItem teamGridItem = item.GetComponent<TeamGridItem>();
        
        // item.index runs from 0 to formationBonusDataSet.Length - 1, because UpdateTeamList
        // creates exactly that many cells.
        Game.Data.FormationBonusData formationBonusData = formationBonusDataSet[item.index];
        
        teamGridItem.SetFormationBonus(ref formationBonusData);
    }

	/// <summary>
	/// Pages more heroes in. Example: 10 heroes plus the sentinel make 11 cells, so end is 10. If 5
	/// more arrive, the list is rebuilt, cell 10, which showed the sentinel, is redrawn, and the
	/// grid grows by 5.
	/// </summary>
	private void OnEndOfGridItem(int index)
	{
		var userData = Game.Context.Friend.FriendManager._Get.userData;

		userData._MyHeros.RequestHeroInfo((byte)sortCharacterType, requestedCount =>
		{
			// A reply with no new heroes leaves the list and grid unchanged.
			if(requestedCount > 0)
			{
				// Only an empty list gives -1, and then no cell is redrawn.
				int end = myCharacters.Count > 0 ? (myCharacters.Count - 1) : -1;

				CopyCharacters(sortCharacterType);

				if(end >= 0)
				{
					itemGrid.RefreshGridItem(end);
				}

				itemGrid.Extends(requestedCount);
			}
		});
	}

	/// <summary>
	/// Checks in order: gold below 50 offers the shop, a limit already at _Max_HerosBagSlot shows
	/// an error, and otherwise the player confirms the cost of 50 before SendExpandHero.
	/// </summary>
	private void OnExpandCharacterLimit()
	{
		var userData = Game.Context.Friend.FriendManager._Get.userData;

		var money = userData.GetMoney(MONEY_TYPE.MT_GOLD);
		
		if(money < 50u)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_SHOP_DIAMOND_UNS"), MESSAGE_BOX_TYPE.OKCANCEL, result =>
			{
				if(result)
				{
					InterfaceManager.ToggleInterface<ShopInterface>(true);
					// Opens the shop first, then dispatches Activate.Shop so it shows the DIAMOND
					// category.
					InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build
					(
						"category", Game.Data.SHOP_ITEM_CATEGORY.DIAMOND
					));
				}
				
				return true;
			});

			return;
		}

		if(userData._MaxHerosCount >= Game.Context.Constant._Max_HerosBagSlot)
		{
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_REACHEDLIMIT"), MESSAGE_BOX_TYPE.OK);

			return;
		}

		string message2 = string.Format(Localization.Localize("UI_EMBATTLE_EXPAND_HERO_COST"), 50);
		
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(message2, MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
		{
			if(result)
			{
				Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendExpandHero(HashParameters.Build
				(
					"onSuccess", new Action<Hashtable>(ReceiveExpandHero)
				));
			}
			
			return true;
		});
	}

	/// <summary>
	/// A reply without data does nothing. Otherwise the new limit is stored and
	/// Refresh.HeroMaxCount redraws the count through RefreshHeroMaxCount.
	/// </summary>
	private void ReceiveExpandHero(Hashtable message)
	{
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
		
		if(null == data)
		{
			return;
		}
		
		var limitType = (Game.Context.DataCommunication.LIMIT_EXPAND_TYPE)HashParameters.Get<byte>(data, "ExpandType", (byte)Game.Context.DataCommunication.LIMIT_EXPAND_TYPE.MAX);
		
		Game.Extension.Utils.GeneralUtils.Assert(limitType == Game.Context.DataCommunication.LIMIT_EXPAND_TYPE.HERO);
		
		var userData = Game.Context.Friend.FriendManager._Get.userData;

		var maxLimit = userData._MaxHerosCount;

		// Falls back to the current maximum when CurLimit is missing, so a partial reply cannot
		// lower it.
		userData._MaxHerosCount = HashParameters.Get<int>(data, "CurLimit", maxLimit);
		
		InterfaceManager.DispatchEvent("Refresh.HeroMaxCount", null);
    }

	/// <summary>
	/// Hides the character window and shows placement tips for selectedActor, which must already be
	/// set.
	/// </summary>
	private void OnPrepareUseCharacter()
	{
		characterViewWindow.Show(false);

		ShowEquipTips(true);
	}

	/// <summary>
	/// Used by list cells and equipped slots alike. It registers the hero under "selectedActor" for
	/// this interface and hides tips before opening the character window.
	/// </summary>
	private void OnSelectCharacter(object val)
	{
		selectedActor = (HeroDataBase)val;

		InterfaceManager.RegisterVariable<EmbattleInterface>("selectedActor", selectedActor);

		ShowEquipTips(false);

		characterViewWindow.Show(true);
	}

	/// <summary>
	/// With show false every tip is hidden. With show true, a tip appears on each slot not holding
	/// selectedActor; if selectedActor leads in slot 0, empty slots are skipped. Example: team
	/// [5,0,7,0] with 5 selected shows only slot 2, while hero 9 selected shows all four.
	/// </summary>
	private void ShowEquipTips(bool show)
	{
		bool selectedLeader = show ? (selectedActor._UniqueID == Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam.GetTeamMember(0)) : false;
		
		for(int i = 0; i < Game.Context.Constant._Max_TeamHerosCount; ++i)
		{
			uint uniqueId = Game.Context.Friend.FriendManager._Get.userData._MyTeams._BattleTeam.GetTeamMember(i);

			canEquipTips[i].SetActive(show ? (uniqueId != selectedActor._UniqueID && !(selectedLeader && uniqueId == 0u)) : false);
		}
	}

	/// <summary>
	/// Keeps the scroll position, because it runs in response to events and not to tab clicks.
	/// </summary>
	private void RefreshCharacterList(HashParameters parameters)
	{
        UpdateCharacterList(sortCharacterType, false);
	}

	/// <summary>
	/// Re-sorts the list already held, without fetching heroes again, then redraws the cells.
	/// </summary>
	private void RefreshCharacterProperties(HashParameters parameters)
	{
		SortCharacters(myCharacters, sortCharacterType);
		
		itemGrid.RefreshGridItems();		
	}

	/// <summary>
	/// A reply without data does nothing. Otherwise it creates the team locally, gives it team 0's
	/// leader and switches to it, so the change is sent on hide.
	/// </summary>
	private void ReceiveAddTeam(Hashtable message)
	{
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);

		if(null == data)
		{
			return;
		}

		int curLimit = HashParameters.Get<int>(data, "CurLimit", 0);

		var expandType = (Game.Context.DataCommunication.LIMIT_EXPAND_TYPE)HashParameters.Get<byte>(data, "ExpandType", (byte)Game.Context.DataCommunication.LIMIT_EXPAND_TYPE.MAX);

		Game.Extension.Utils.GeneralUtils.Assert(expandType == Game.Context.DataCommunication.LIMIT_EXPAND_TYPE.TEAM);

		// The server's new team limit must exceed the local team count before CreateTeam adds one.
		Game.Extension.Utils.GeneralUtils.Assert(curLimit > Game.Context.Friend.FriendManager._Get.userData._MyTeams.Count);

		Team newTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams.CreateTeam();

		Team preTeam = Game.Context.Friend.FriendManager._Get.userData._MyTeams.GetTeam(0);

		// Copying team 0's leader into slot 0 means the new team is not empty there, so
		// OnExitEmbattle does not block leaving.
		newTeam.SetTeamMember(0, preTeam.GetTeamMember(0));

        ShowTeam(newTeam._Index);   
    }

	/// <summary>
	/// Refreshes once per second while the screen is shown. An _ExpireTime of 0 shows the buy text
	/// and enables buySolutionCollider; otherwise the value is treated as seconds, so 90061 gives 1
	/// day, 1 hour, 1 minute and 1 second.
	/// </summary>
	private IEnumerator UpdateRoutine()
	{
		while(true)
		{
			bool valid = Game.Context.Friend.FriendManager._Get.userData._ExpSolution._ExpireTime != 0;

			buySolutionCollider.enabled = !valid;

			if(valid)
			{
				TimeSpan span = TimeSpan.FromSeconds(Game.Context.Friend.FriendManager._Get.userData._ExpSolution._ExpireTime);

				GameLayerInterface.SetLabelText(solutionRemainingLabel, string.Format(Localization.Localize("UI_EMBATTLE_SOLUTION"), span.Days, span.Hours, span.Minutes, span.Seconds));
			}
			else
			{
				GameLayerInterface.SetLabelText(solutionRemainingLabel, Localization.Localize("UI_EMBATTLE_BUY_SOLUTION"));
			}

			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Yields the int once before checking. DUNGEON, TEAM, ENHANCE and EQUIP advance the guide.
	/// COMPOSITE builds a hero with fixed ID, level, strengthen level and owner and selects it,
	/// which opens the character window.
	/// </summary>
	private IEnumerator DelayCheckGuide(int frame)
	{
		yield return frame;
		
		switch(Game.Extension.TSingleton<Game.Context.CoreContext>._Get._TutorialId)
		{
		case Game.Data.TUTORIAL_ID.DUNGEON:
			GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
				
			guide.ShowNextGuide(this);
			break;
		case Game.Data.TUTORIAL_ID.TEAM:
			GuideInterface guide2 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide2.ShowNextGuide(this);
			break;
		case Game.Data.TUTORIAL_ID.ENHANCE:
			GuideInterface guide3 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide3.ShowNextGuide(this);
			break;
		case Game.Data.TUTORIAL_ID.EQUIP:
			GuideInterface guide4 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide4.ShowNextGuide(this);
			break;
		case Game.Data.TUTORIAL_ID.COMPOSITE:
			var heroData = new HeroDataBase();
			
			heroData._ID = 365u;
			
			heroData._Level = 30u;

			heroData._StrengthenLevel = 5u;
			
			heroData._Owner = Game.Context.Friend.FriendManager._Get.userData;
			
			InterfaceManager.RegisterVariable<EmbattleInterface>("selectedActor", heroData);
			
			OnSelectCharacter(heroData);
			break;
		case Game.Data.TUTORIAL_ID.ENHANCE_DUNGEON:
		default:
			break;
		}
	}

	public void CheckGuide()
	{
		// Starts the coroutine by name with 2 as its frame argument; it is called from the hero
		// info callback in OnShowInterface.
		StartCoroutine("DelayCheckGuide", 2);
	}
	
	/// <summary>
	/// Each case looks for the widget the step concerns and falls back to this interface's
	/// transform when none matches. It then brings the guide to the front and shows its pointer at
	/// that position.
	/// </summary>
	public void DoGuideStepStart(Game.Data.TutorialStep step)
	{
		switch(step.action2)
		{
		case Game.Data.TUTORIAL_ACTION2.SELECT_BASE_FIGHT_ACTOR:
			Transform selectBaseFightActorTransform = this._CachedTransform;
			
			// Inactive children are included, so grid cells not currently shown are searched too.
			var items = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items.Length; ++i)
			{
				var drag = items[i].GetComponent<UIDragScrollView>();
				
				// Only cells that carry a UIDragScrollView and hold the hero with _ID 274 qualify.
				if(null != drag && items[i].characterData != null && items[i].characterData._ID == 274u)
				{
					var msg = items[i].GetComponent<UIButtonMessage>();
					
					// The pointer goes to the cell whose UIButtonMessage sends OnSelectItem to the
					// cell itself.
					if(null != msg && "OnSelectItem" == msg.functionName && items[i].gameObject == msg.target)
					{
						selectBaseFightActorTransform = msg.transform;
						break;
					}
				}
			}
			
			var guide = InterfaceManager.GetInterface<GuideInterface>();
			
			guide.MoveToFront();
			
			guide.ShowPointer(false, selectBaseFightActorTransform.position);
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_EMBATTLE_SLOT:
			Transform clickEmbattleSlotTransform = this._CachedTransform;
			
			// Only active buttons are searched; the slot is the one whose OnEquip target has an
			// EquippedItem with index 2.
			UIButtonMessage[] buttons = _CachedGameObject.GetComponentsInChildren<UIButtonMessage>(false);
			
			for(int i = 0; i < buttons.Length; ++i)
			{
				if("OnEquip" == buttons[i].functionName)
				{
					EquippedItem item = buttons[i].target.GetComponent<EquippedItem>();
					
					if(null != item && item.index == 2)
					{
						clickEmbattleSlotTransform = buttons[i].transform;
						break;
					}
				}
			}
			
			var guide2 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide2.MoveToFront();
			
			guide2.ShowPointer(false, clickEmbattleSlotTransform.position);
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
			Transform clickBackButtonTransform = Game.Extension.Utils.UnityUtils.GetButtonTransfom(_CachedGameObject, "OnExitEmbattle");
			
			var guide3 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide3.MoveToFront();
			
			guide3.ShowPointer(false, clickBackButtonTransform.position);
			break;
		case Game.Data.TUTORIAL_ACTION2.SELECT_NEW_REWARD_ACTOR:
			GuideInterface g = InterfaceManager.GetInterface<GuideInterface>();
			
			var reward = Game.Context.Friend.FriendManager._Get.GetMyCharacterDataBySlotIndex(3);
			
			// When slot 3 holds a tutorial-shop hero and slot 1 holds a different hero, the guide
			// jumps to step 6. Otherwise the pointer goes to a scrolling cell with a tutorial-shop
			// hero other than _ID 274.
			if(reward != null && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)reward._ID))
			{
				var main = Game.Context.Friend.FriendManager._Get.GetMyCharacterDataBySlotIndex(1);
				
				if(main != null && main._ID != reward._ID)
				{
					g.ShowGuide(6);
				}
			}
			else
			{
				Transform selectNewRewardActorTransform = this._CachedTransform;
				
				var items_reward = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
				
				for(int i = 0; i < items_reward.Length; ++i)
				{
					var drag = items_reward[i].GetComponent<UIDragScrollView>();
					
					if(null != drag && items_reward[i].characterData != null && items_reward[i].characterData._ID != 274u && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)items_reward[i].characterData._ID))
					{
						var msg = items_reward[i].GetComponent<UIButtonMessage>();
						
						if(null != msg && "OnSelectItem" == msg.functionName && items_reward[i].gameObject == msg.target)
						{
							selectNewRewardActorTransform = msg.transform;
							break;
						}
					}
				}
				
				g.MoveToFront();
				
				g.ShowPointer(false, selectNewRewardActorTransform.position);
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.REPLACE_PREV_ACTOR_SLOT:
			Transform prevActorTransform = this._CachedTransform;
			
			var items_prev = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items_prev.Length; ++i)
			{
				var drag = items_prev[i].GetComponent<UIDragScrollView>();
				
				// Unlike the list search above, this one wants cells without a UIDragScrollView.
				if(null == drag && items_prev[i].characterData != null && items_prev[i].characterData._ID == 274u)
				{
					var msg = items_prev[i].GetComponent<UIButtonMessage>();
					
					if(null != msg && "OnSelectItem" == msg.functionName && items_prev[i].gameObject == msg.target)
					{
						prevActorTransform = msg.transform;
						break;
					}
				}
			}
			
			var guide4 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide4.MoveToFront();
			
			guide4.ShowPointer(false, prevActorTransform.position);
			break;
		case Game.Data.TUTORIAL_ACTION2.SELECT_ACTOR_SLOT:
			Transform actorTransform = this._CachedTransform;
			
			var items2 = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items2.Length; ++i)
			{
				var drag = items2[i].GetComponent<UIDragScrollView>();
				
				if(null == drag && items2[i].characterData != null && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)items2[i].characterData._ID))
				{
					var msg = items2[i].GetComponent<UIButtonMessage>();
					
					if(null != msg && "OnSelectItem" == msg.functionName && items2[i].gameObject == msg.target)
					{
						actorTransform = msg.transform;
						break;
					}
				}
			}
			
			var guide5 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide5.MoveToFront();
			
			guide5.ShowPointer(false, actorTransform.position);
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_FIRST_SLOT:
			Transform clickFirstSlotTransform = this._CachedTransform;
			
			var buttons2 = this._CachedGameObject.GetComponentsInChildren<UIButtonMessage>(false);
			
			for(int i = 0; i < buttons2.Length; ++i)
			{
				if("OnEquip" == buttons2[i].functionName)
				{
					var item = buttons2[i].target.GetComponent<EquippedItem>();
					
					if(null != item && item.index == 0)
					{
						clickFirstSlotTransform = buttons2[i].transform;
						break;
					}
				}
			}
			
			var guide6 = InterfaceManager.GetInterface<GuideInterface>();
			
			guide6.MoveToFront();
			
			guide6.ShowPointer(false, clickFirstSlotTransform.position);
			break;
		}
	}
	
	/// <summary>
	/// action1 is handled before action2. Each action2 case finds its widget by the same rules as
	/// DoGuideStepStart and invokes the named method on it, as a tap would.
	/// </summary>
	public void DoGuideStepEnd(Game.Data.TutorialStep step)
	{
		switch(step.action1)
		{
		case Game.Data.TUTORIAL_ACTION1.TEAM_END:
			// Completion is sent only while the running tutorial is TEAM.
			if(Game.Extension.TSingleton<Game.Context.CoreContext>._Get._TutorialId == Game.Data.TUTORIAL_ID.TEAM)
			{
				Game.Extension.TSingleton<Game.Context.CoreContext>._Get.SendTutorialCompleted();
			}
			break;
		}
		
		switch(step.action2)
		{
		case Game.Data.TUTORIAL_ACTION2.SELECT_BASE_FIGHT_ACTOR:
			var items = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items.Length; ++i)
			{
				var drag = items[i].GetComponent<UIDragScrollView>();
				
				if(null != drag && items[i].characterData != null && items[i].characterData._ID == 274u)
				{
					var msg = items[i].GetComponent<UIButtonMessage>();
					
					if(null != msg && "OnSelectItem" == msg.functionName && items[i].gameObject == msg.target)
					{
						Game.Extension.Utils.UnityUtils.Call(msg.target, "OnSelectItem");
						break;
					}
				}
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_EMBATTLE_SLOT:
			UIButtonMessage[] buttons = _CachedGameObject.GetComponentsInChildren<UIButtonMessage>(false);
			
			for(int i = 0; i < buttons.Length; ++i)
			{
				if("OnEquip" == buttons[i].functionName)
				{
					EquippedItem item = buttons[i].target.GetComponent<EquippedItem>();
					
					if(null != item && item.index == 2)
					{
						Game.Extension.Utils.UnityUtils.Call(buttons[i].target, "OnEquip");
						break;
					}
				}
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
			// Goes through the same leader check as the back button, so an empty slot 0 shows the
			// message instead of leaving.
			OnExitEmbattle();
			break;
		case Game.Data.TUTORIAL_ACTION2.SELECT_NEW_REWARD_ACTOR:
			var items_reward = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items_reward.Length; ++i)
			{
				var drag = items_reward[i].GetComponent<UIDragScrollView>();
				
				if(null != drag && items_reward[i].characterData != null && items_reward[i].characterData._ID != 274u && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)items_reward[i].characterData._ID))
				{
					var msg = items_reward[i].GetComponent<UIButtonMessage>();
					
					if(null != msg && "OnSelectItem" == msg.functionName && items_reward[i].gameObject == msg.target)
					{
						Game.Extension.Utils.UnityUtils.Call(msg.target, "OnSelectItem");
						break;
					}
				}
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.REPLACE_PREV_ACTOR_SLOT:
			var buttons2 = this._CachedGameObject.GetComponentsInChildren<UIButtonMessage>(false);
			
			for(int i = 0; i < buttons2.Length; ++i)
			{
				if("OnEquip" == buttons2[i].functionName)
				{
					var item = buttons2[i].target.GetComponent<EquippedItem>();
					
					if(null != item && item.index == 2)
					{
						Game.Extension.Utils.UnityUtils.Call(buttons2[i].target, "OnEquip");
						break;
					}
				}
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.SELECT_ACTOR_SLOT:
			var items2 = this._CachedGameObject.GetComponentsInChildren<CharacterGridItem>(true);
			
			for(int i = 0; i < items2.Length; ++i)
			{
				var drag = items2[i].GetComponent<UIDragScrollView>();
				
				if(null == drag && items2[i].characterData != null && Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsHeroFromTutorialShop((int)items2[i].characterData._ID))
				{
					var msg = items2[i].GetComponent<UIButtonMessage>();
					
					if(null != msg && "OnSelectItem" == msg.functionName && items2[i].gameObject == msg.target)
					{
						Game.Extension.Utils.UnityUtils.Call(msg.target, "OnSelectItem");
						break;
					}
				}
			}
			break;
		case Game.Data.TUTORIAL_ACTION2.CLICK_FIRST_SLOT:
			var buttons3 = this._CachedGameObject.GetComponentsInChildren<UIButtonMessage>(false);
			
			for(int i = 0; i < buttons3.Length; ++i)
			{
				if("OnEquip" == buttons3[i].functionName)
				{
					var item = buttons3[i].target.GetComponent<EquippedItem>();
					
					if(null != item && item.index == 0)
					{
						Game.Extension.Utils.UnityUtils.Call(buttons3[i].target, "OnEquip");
						break;
					}
				}
			}
			break;
		}
	}
}
