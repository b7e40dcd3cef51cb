/*
 * Runs the friends screen: four tabs, five item grids and a search box that looks up one game
 * player by account. BeforeStart binds each grid to a prefab and a fill callback by index, tags
 * each tab with its enum value, and subscribes to refresh events that the grid item components
 * dispatch after server replies. Selecting a tab asks FriendManager for fresh data, and the reply
 * callbacks rebuild the matching grid with an item count. The grid then calls the static fill
 * callbacks per index, which read FriendManager or the shared searchedFriend. The friend tutorial
 * drives the same tabs and buttons through the IGuideObject methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Friend;
using Game.Data;
using Game.Extension.Time;
using Game.Context.DataCommunication;


/// <summary>
/// 好友界面
/// </summary>
public class FriendInterface : InterfacePage, IGuideObject
{
	/// <summary>
	/// 标签组
	/// </summary>
	public UITabItem[] tabItems;

	/// <summary>
	/// 标签组
	/// </summary>
	public UITabItem[] tabSortGameFriends;

	/// <summary>
	/// 面板组中的GridEx
	/// </summary>
	public UIGridEx[] itemGrids;

	/// <summary>
	/// 面板组中的ScorllView
	/// </summary>
	public UIScrollViewEx[] scrollViews;

	/// <summary>
	/// 好友请求标签
	/// </summary>
	public UILabel gameFriendInvitationLabel;

	/// <summary>
	/// 好友数量标签
	/// </summary>
	public UILabel gameFriendsCountLabel;

	/// <summary>
	/// 模糊搜索入口
	/// </summary>
	public UIInput searchGameFriendsInput;

	/// <summary>
	/// Order matters: BeforeStart tags tabSortGameFriends[i] with value i, so the first sort tab
	/// sorts by name and the second by last login time.
	/// </summary>
	private enum TAB_SORT_GAMEFRIENDS
	{
		SORT_BY_NAME,
		SORT_BY_LASTLOGIN,
	}

	/// <summary>
	/// 面板类型
	/// </summary>
	private enum TAB_TYPE
	{
		/// <summary>
		/// Values are tab indices: tabItems[i] is tagged with (TAB_TYPE)i, and the guide code uses
		/// tabItems[2] for GAME_FRIENDS and tabItems[3] for GAME_FRIENDS_INVITATION.
		/// </summary>
		PLATFORM_FRIENDS,			//玩家的平台好友
		PLATFORM_FRIENDS_INVITATION,//平台玩家中未被邀请进游戏的玩家
		GAME_FRIENDS,				//玩家已邀请进游戏的好友
		GAME_FRIENDS_INVITATION,	//游戏玩家的列表
		MAX
	}

	/// <summary>
	/// 子栏目类型
	/// </summary>
	private enum VIEW_TYPE
	{ 
		/// <summary>
		/// Values index itemGrids, scrollViews, gridItemPrefabs and gridItemFillFunctions in
		/// parallel, so these arrays must keep this order; the request and suggestion grids are
		/// both refreshed when the GAME_FRIENDS_INVITATION tab is selected.
		/// </summary>
		PLATFORM_FRIENDS,				//玩家的平台好友
		PLATFORM_NOTINVITED_FRIENDS,	//平台玩家中未被邀请进游戏的玩家
		GAME_FRIENDS,					//玩家已邀请进游戏的好友
		GAME_FRIENDS_REQUEST,			//玩家的游戏好友申请
		GAME_FRIENDS_SUGGESTED,			//玩家可能认识的游戏好友
		MAX
	}

	private List<PlayerData> gameFriends = new List<PlayerData>();

	/// <summary>
	/// Current sort order for the game friends grid; reset to name order in BeforeStart and applied
	/// again on each UpdateGameFriends.
	/// </summary>
	private FriendInterface.TAB_SORT_GAMEFRIENDS sortGameFriends;
	/// <summary>
	/// Prefab resource paths, one per VIEW_TYPE value; BeforeStart gives itemGrids[i] the path at
	/// index i, so this array needs at least as many entries as itemGrids.
	/// </summary>
	private string[] gridItemPrefabs = new string[]
    {
        "GUI/Widget/PFGridItem",
        "GUI/Widget/PFNotInvitedGridItem", 
        "GUI/Widget/GFGridItem",
        "GUI/Widget/GFRequestGridItem",
        "GUI/Widget/GFSuggestedGridItem"
    };

	/// <summary>
	/// Fill callbacks in the same VIEW_TYPE order. A field initializer cannot refer to instance
	/// methods, so these are static, and any state they read, such as searchedFriend, is static too
	/// and outlives a single show of the page.
	/// </summary>
	private System.Action<UIGridItem>[] gridItemFillFunctions = new Action<UIGridItem>[]
    {
        OnFillPlatformFriends,
        OnFillPlatformNotInvitedFriends,
        OnFillGameFriends,
        OnFillGameFriendsRequest,
        OnFillGameFriendsSuggested,
    };

	/// <summary>
	/// 游戏好友搜索
	/// </summary>
	static PlayerData searchedFriend = new PlayerData();

	protected override void BeforeStart()
	{
		base.BeforeStart();

		// Binds each grid to its prefab and fill callback before any Create call; an itemGrids
		// array longer than the five-entry arrays would throw here.
		for (int i = 0; i < itemGrids.Length; ++i)
		{
			itemGrids[i]._GridItemPrefab = gridItemPrefabs[i];
			itemGrids[i]._OnFillGridItem = gridItemFillFunctions[i];
		}

		for (int i = 0; i < tabItems.Length; ++i)
		{
			// The tag is read back in OnSelectTab as (TAB_TYPE)(int)val, so a tab's position in
			// the array decides which request it fires.
			tabItems[i].userData = (TAB_TYPE)i;
			tabItems[i]._OnTabSelected = OnSelectTab;
		}

		sortGameFriends = TAB_SORT_GAMEFRIENDS.SORT_BY_NAME;
		for (int i = 0; i < tabSortGameFriends.Length; ++i)
		{
			tabSortGameFriends[i].userData = (TAB_SORT_GAMEFRIENDS)i;
			tabSortGameFriends[i]._OnTabSelected = OnSelectSortGameFriendsTab;
		}

		// These names match the strings the grid items dispatch: GFRequestGridItem raises the
		// invitation refresh, GFSuggestedGridItem the suggestion refresh, and GFGridItem the
		// friends refresh after a deletion.
		RegisterEventHandler("Refresh.GameFriendInvitation", RefreshGameFriendInvitation);
		RegisterEventHandler("Refresh.GameFriendSuggestion", RefreshGameFriendSuggestion);
		RegisterEventHandler("Refresh.GameFriends", RefreshGameFriends);

	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		// Each show starts on the invitation tab, whose case in OnSelectTab requests the request
		// list and then the suggestions.
		tabItems[(int)TAB_TYPE.GAME_FRIENDS_INVITATION].SetSelected(true);

		// Listeners are added on show and removed on hide, so the search box only reacts while the
		// page is visible.
		EventDelegate.Add(searchGameFriendsInput.onChange, OnChange);
		EventDelegate.Add(searchGameFriendsInput.onSubmit, OnSubmit);
		// Has an effect only during the friend tutorial.
		CheckGuide();
	}

	public override void OnHideInterface()
	{
		tabItems[(int)TAB_TYPE.GAME_FRIENDS_INVITATION].ForceInit(false);
		// Removes the two listeners added in OnShowInterface.
		EventDelegate.Remove(searchGameFriendsInput.onSubmit, OnSubmit);
		EventDelegate.Remove(searchGameFriendsInput.onChange, OnChange);
		base.OnHideInterface();

		// The guide page may not be loaded; only when it is does this page get removed as a guide
		// listener.
		if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
		{
			GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
			guideInterface.RemoveGuideListener(this);
		}
	}

	/// <summary>
	/// 切换标签
	/// </summary>
	/// <param name="val"></param>
	private void OnSelectTab(object val)
	{
		TAB_TYPE type = (TAB_TYPE)(int)val;
		// Both platform tabs fire no request; their grids are left as they are.
		switch (type)
		{
			case TAB_TYPE.PLATFORM_FRIENDS:
				break;
			case TAB_TYPE.PLATFORM_FRIENDS_INVITATION:
				break;
			case TAB_TYPE.GAME_FRIENDS:
				RequestGameFriends();
				break;
			case TAB_TYPE.GAME_FRIENDS_INVITATION:
				RequestGameFriendsInvitation();
				break;
		}
	}

	private void OnSelectSortGameFriendsTab(object val)
	{
		// Rebuilds from FriendManager's current list without a new server request.
		sortGameFriends = (TAB_SORT_GAMEFRIENDS)(int)val;
		UpdateGameFriends();
	}

	/// <summary>
	/// 发送搜索
	/// </summary>
	private void OnSubmit()
	{
		var name = searchGameFriendsInput.value;
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		// Clearing the account first means that while the lookup is pending, any suggestion
		// rebuild shows the normal list rather than an earlier result.
		searchedFriend.account = string.Empty;

		// On success the reply's data table fills searchedFriend, which turns the suggestion grid
		// into a single cell for that player; on failure the account stays empty and the normal
		// suggestion list returns.
		TSingleton<DataCommunicationManager>._Get.SendAskPlayerInfo(HashParameters.Build(
			"account", name,
			"param", 1,
			"onSuccess", new Action<Hashtable>((message) =>
			{
				Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
				GeneralUtils.Assert(null != data);

				//获取搜索玩家信息
				searchedFriend.ReadBaseInfo(data);

				UpdateGameFriendsSuggestion();
			}),
			"onFailed", new Action<Hashtable>((message) =>
			{
				searchedFriend.account = string.Empty;

				UpdateGameFriendsSuggestion();
			})
		));
	}

	/// <summary>
	/// Clearing the search box drops the previous search result and restores the suggestion list.
	/// </summary>
	private void OnChange()
	{
		var name = searchGameFriendsInput.value;
		// Only an emptied box resets the search; typing alone does nothing until submit.
		if (string.IsNullOrEmpty(name))
		{
			searchedFriend.account = string.Empty;
			UpdateGameFriendsSuggestion();
		}
	}

	private void RequestGameFriends()
	{
		// The callback rebuilds the grid once FriendManager has the list.
		GlobalMonoSingleton<FriendManager>._Get.RequestGameFriends(() =>
		{
			UpdateGameFriends();
		});
	}

	private void RequestGameFriendsSuggestion()
	{
		GlobalMonoSingleton<FriendManager>._Get.RequestGameFriendsSuggestion(() =>
		{
			UpdateGameFriendsSuggestion();
		});
	}

	/// <summary>
	/// In the friend tutorial the play mode switches to TUTORIAL before the request. DoGuideStepEnd
	/// restores the mode it was entered from at FRIEND_END.
	/// </summary>
	private void RequestGameFriendsInvitation()
	{
        if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.FRIEND)
        {
            GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.TUTORIAL;
        }
        else
        {
            GlobalConfigs._GamePlayMode = GlobalConfigs._PrevGamePlayMode;
        }

		// After the request list arrives, the suggestions are requested and the request grid is
		// rebuilt without waiting for them; the suggestion grid rebuilds in its own callback.
		GlobalMonoSingleton<FriendManager>._Get.RequestGameFriendsInvitation(() =>
		{
			RequestGameFriendsSuggestion();
			UpdateGameFriendsInvitation();
		});
	}

	private void UpdateGameFriends()
	{
		// Sorting happens in FriendManager before Create, because OnFillGameFriends fetches each
		// cell by its index through GetGameFriend.
		switch (sortGameFriends)
		{ 
			case TAB_SORT_GAMEFRIENDS.SORT_BY_NAME:
				GlobalMonoSingleton<FriendManager>._Get.SortGameFriends(FriendManager.SortGameFriendsByName);
				break;
			case TAB_SORT_GAMEFRIENDS.SORT_BY_LASTLOGIN:
				GlobalMonoSingleton<FriendManager>._Get.SortGameFriends(FriendManager.SortGameFriendsByLastLoginTime);
				break;
		}
			
		int idx = (int)VIEW_TYPE.GAME_FRIENDS;
		int count = GlobalMonoSingleton<FriendManager>._Get._GameFriendsCount;
		itemGrids[idx].Create(scrollViews[idx], GlobalMonoSingleton<FriendManager>._Get._GameFriendsCount);

		// The localized format gets three values: the current friend count, the user's friend
		// limit and Constant._Max_GameFriendsDelete.
		string content = string.Format(Localization.Localize("UI_GM_COUNT"), count, GlobalMonoSingleton<FriendManager>._Get.userData._MaxFriendsCount, Constant._Max_GameFriendsDelete);
		GameLayerInterface.SetLabelText(gameFriendsCountLabel, content);
	}

	private void UpdateGameFriendsSuggestion()
	{
		int idx = (int)VIEW_TYPE.GAME_FRIENDS_SUGGESTED;
		// A non-empty searched account means a search result is on show: the grid gets exactly one
		// cell, which OnFillGameFriendsSuggested fills with searchedFriend instead of a
		// suggestion.
		if (!string.IsNullOrEmpty(searchedFriend.account))
		{
			itemGrids[idx].Create(scrollViews[idx], 1);
		}
		else
		{
			itemGrids[idx].Create(scrollViews[idx], GlobalMonoSingleton<FriendManager>._Get.userData._GameFriendsSuggestionCount);
		}
	}

	private void UpdateGameFriendsInvitation()
	{
		int idx = (int)VIEW_TYPE.GAME_FRIENDS_REQUEST;
		int count = GlobalMonoSingleton<FriendManager>._Get.userData._GameFriendsRequestCount;

		itemGrids[idx].Create(scrollViews[idx], count);

		// Shows the pending request count against Constant._Max_GameFriendRequest.
		string content = string.Format(Localization.Localize("UI_GM_REQUEST"), count, Constant._Max_GameFriendRequest);
		GameLayerInterface.SetLabelText(gameFriendInvitationLabel, content);
	}

	private void RefreshGameFriendInvitation(HashParameters parameters)
	{ 
		UpdateGameFriendsInvitation();
	}

	private void RefreshGameFriendSuggestion(HashParameters parameters)
	{
		// The suggestion cell dispatches removeSearched true after a friend request succeeds, so
		// the searched player drops out and the normal list returns; a null parameter table only
		// rebuilds.
		if (null != parameters)
		{
			var remove = parameters.Get<bool>("removeSearched");
			if (remove)
			{ 
				searchedFriend.account = string.Empty;
			}
		}

		UpdateGameFriendsSuggestion();
	}

	private void RefreshGameFriends(HashParameters parameters)
	{
		UpdateGameFriends();
	}

	static void OnFillPlatformFriends(UIGridItem item)
	{
		PFGridItem gridItem = item.GetComponent<PFGridItem>();
	}

	static void OnFillPlatformNotInvitedFriends(UIGridItem item)
	{

	}

	static void OnFillGameFriends(UIGridItem item)
	{
		GFGridItem gridItem = item.GetComponent<GFGridItem>();

		// item.index runs from 0 up to the count passed to Create in UpdateGameFriends.
		PlayerData friend = GlobalMonoSingleton<FriendManager>._Get.GetGameFriend(item.index);

		gridItem.SetGameFriend(friend);
	}

	static void OnFillGameFriendsRequest(UIGridItem item)
	{
		GFRequestGridItem gridItem = item.GetComponent<GFRequestGridItem>();

		// Index into the request list whose size is _GameFriendsRequestCount.
		PlayerData friend = GlobalMonoSingleton<FriendManager>._Get.userData.GetFriendsRequest(item.index);

		gridItem.SetRequestView(friend);
	}

	static void OnFillGameFriendsSuggested(UIGridItem item)
	{
		GFSuggestedGridItem gridItem = item.GetComponent<GFSuggestedGridItem>();

		// With a search result the grid holds one cell, so the cell reached here shows
		// searchedFriend.
		if (!string.IsNullOrEmpty(searchedFriend.account))
		{
			gridItem.SetSuggestionView(searchedFriend);
		}
		else
		{
			PlayerData friend = GlobalMonoSingleton<FriendManager>._Get.userData.GetFriendsSuggestion(item.index);

			gridItem.SetSuggestionView(friend);
		}
	}

    #region 新手引导

    /// <summary>
    /// Passes this page as the IGuideObject whose DoGuideStepStart and DoGuideStepEnd handle the
    /// friend tutorial's steps; any other tutorial returns early.
    /// </summary>
    public void CheckGuide()
    {
        TUTORIAL_ID tutotialId = TSingleton<CoreContext>._Get._TutorialId;
        if (tutotialId != TUTORIAL_ID.FRIEND)
        {
            return;
        }

        GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
        guideInterface.ShowNextGuide(this as IGuideObject);
    }

    /// <summary>
    /// Marks each step's target: ShowCircle for steps that point something out, ShowPointer for
    /// steps the player is to click. Indices 2 and 3 are the GAME_FRIENDS and
    /// GAME_FRIENDS_INVITATION tabs.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.SCAN_GAME_FRIEND_TAB:
                {
                    Transform trans = tabItems[2].transform;
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowCircle(false, trans.position);
                }
                break;
            case TUTORIAL_ACTION2.ADD_GAME_FRIEND_TAB:
                {
                    Transform trans = tabItems[3].transform;
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowCircle(false, trans.position);
                }
                break;
            case TUTORIAL_ACTION2.CLICK_ADD_GAME_FRIEND_TAB:
                {
                    Transform trans = tabItems[3].transform;
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowPointer(false, trans.position);
                }
                break;
            case TUTORIAL_ACTION2.ADD_SYS_RECOMMAND_FRIEND:
                {
                    // GetComponentsInChildren with false skips inactive objects; the first active
                    // button whose message is OnAddFriend gets the circle, and with no such button
                    // nothing is marked.
                    UIButtonMessage [] pfGridItem = itemGrids[(int)VIEW_TYPE.GAME_FRIENDS_SUGGESTED].GetComponentsInChildren<UIButtonMessage>(false);

                    for(int i = 0; i < pfGridItem.Length; i++)
                    {
                        if (pfGridItem[i].gameObject.activeSelf&& GeneralUtils.IsStringEqual("OnAddFriend", pfGridItem[i].functionName))
                        {
                            GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                            guideInterface.ShowCircle(false, pfGridItem[i].transform.position);
                            break;
                        }
                    }
                }
                break;
            case TUTORIAL_ACTION2.ADD_DEFAULT_FRIEND:
            case TUTORIAL_ACTION2.CLICK_ACCEPT_FRIEND_REQUEST:
                {
                    // Both steps target the same accept button in the request grid; only the click
                    // step uses a pointer.
                    bool isClick = TUTORIAL_ACTION2.CLICK_ACCEPT_FRIEND_REQUEST == step.action2;

                    UIButtonMessage[] pfGridItem = itemGrids[(int)VIEW_TYPE.GAME_FRIENDS_REQUEST].GetComponentsInChildren<UIButtonMessage>(false);

                    for (int i = 0; i < pfGridItem.Length; i++)
                    {
                        if (pfGridItem[i].gameObject.activeSelf && GeneralUtils.IsStringEqual("OnAddFriend", pfGridItem[i].functionName))
                        {
                            GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();

                            if(!isClick)
                            {
                                guideInterface.ShowCircle(false, pfGridItem[i].transform.position);
                            }
                            else
                            {
                                guideInterface.ShowPointer(false, pfGridItem[i].transform.position);
                            }
                            break;
                        }
                    }
                }
                break;

            case TUTORIAL_ACTION2.CLICK_EXISTED_GAME_FRIEND_TAB:
                {
                    Transform trans = tabItems[2].transform;
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowPointer(false, trans.position);
                }
                break;
            case TUTORIAL_ACTION2.HEART_COUNT:
                {
                    // GameMoney is looked up on this page's own transform; without it the step
                    // marks nothing.
                    GameMoney gameMoney = _CachedTransform.GetComponent<GameMoney>();
                    if (null != gameMoney)
                    {
                        GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                        guideInterface.ShowCircle(false, gameMoney.friendPointLabel.cachedTransform.position);
                    }
                }
                break;
            case TUTORIAL_ACTION2.CLICK_SEND_HEART:
                {
                    // Targets the first active send-heart button found in the game friends grid.
                    UIButtonMessage[] pfGridItem = itemGrids[(int)VIEW_TYPE.GAME_FRIENDS].GetComponentsInChildren<UIButtonMessage>(false);

                    for (int i = 0; i < pfGridItem.Length; i++)
                    {
                        if (pfGridItem[i].gameObject.activeSelf && GeneralUtils.IsStringEqual("OnGiveFriendpoint", pfGridItem[i].functionName))
                        {
                            GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                            guideInterface.ShowPointer(false, pfGridItem[i].transform.position);
                            break;
                        }
                    }
                }
                break;
            case TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
                {
                    // Finds this page's button whose message is OnReturnToLobby.
                    Transform trans = _CachedGameObject.GetButtonTransfom("OnReturnToLobby");
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowPointer(false, trans.position);
                }
                break;
        }

    }

    public void DoGuideStepEnd(TutorialStep step)
    {
        #region 强制事件发生器

        // Runs before the action2 switch, so one step can both finish the tutorial and trigger an
        // action2 effect.
        TUTORIAL_ACTION1 action = step.action1;
        switch (action)
        {
            case TUTORIAL_ACTION1.FRIEND_END:
                {
                    if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.FRIEND)
                    {
                        // Restores the mode the tutorial was entered from and removes the "GM" friend
                        // before the server is told the tutorial is complete.
                        GlobalConfigs._GamePlayMode = GlobalConfigs._PrevGamePlayMode;
                        GlobalMonoSingleton<FriendManager>._Get.DeleteGameFriend("GM");
                        TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    }
                }
                break;
        }

        #endregion

        // Click steps are completed here by sending the click to the target object, then the guide
        // advances.
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_ADD_GAME_FRIEND_TAB:
                {
                    // Sends OnSelectItem to the invitation tab as if the player tapped it.
                    tabItems[3].gameObject.Call("OnSelectItem");
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowNextGuide();
                }
                break;
            case TUTORIAL_ACTION2.CLICK_ACCEPT_FRIEND_REQUEST:
                {
                    UIButtonMessage[] pfGridItem = itemGrids[(int)VIEW_TYPE.GAME_FRIENDS_REQUEST].GetComponentsInChildren<UIButtonMessage>(false);

                    for (int i = 0; i < pfGridItem.Length; i++)
                    {
                        if (pfGridItem[i].gameObject.activeSelf && GeneralUtils.IsStringEqual("OnAddFriend", pfGridItem[i].functionName))
                        {
                            // Clicks only the first active accept button; ShowNextGuide below runs
                            // even when none was found.
                            pfGridItem[i].gameObject.Call("OnClick");
                            break;
                        }
                    }


                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowNextGuide();
                }
                break;
            case TUTORIAL_ACTION2.CLICK_EXISTED_GAME_FRIEND_TAB:
                {
                    tabItems[2].gameObject.Call("OnSelectItem");
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    guideInterface.ShowNextGuide();
                }
                break;
            case TUTORIAL_ACTION2.CLICK_SEND_HEART:
                {
                    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                    // No click is sent for this step; the guide only moves on.
                    guideInterface.ShowNextGuide();
                }
                break;
            case TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
                {
                    // Leaves for the lobby without advancing the guide here.
                    OnReturnToLobby();
                }
                break;
        }
    }    
    #endregion
}
