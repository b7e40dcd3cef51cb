/*
 * Drives the ranking screen shown before a battle. PrePVPInterface shows the player's own stats
 * for endless, PVP or boss mode, a leaderboard that FriendManager fills one page at a time, and a
 * reward-claim button that is re-checked every five seconds. Leaderboard rows are
 * PVPTargetGridItem components made from a prefab by the grid. RewardSlot draws one prize entry,
 * and InviteFriendGridItem shows a friend with a summon cooldown countdown. OnShowInterface sets
 * currentRankType and myRankData before it selects the first category tab, because the tab
 * handlers, the grid callbacks and the reward polling all read that state.
 */
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// One leaderboard row. It keeps the rank data it was last given so that OnViewHome can open that
/// player's lobby.
/// </summary>
public class PVPTargetGridItem : MonoExtension
{
  public UILabel nameLabel;

  public UILabel rankLabel;

  public UILabel scoreLabel;

  public WWWTexture userProfile;

  public UISprite heroSprite;

  public UISprite heroQualitySprite;

  /// <summary>
  /// PlayerData built for the lobby view. It is replaced on each OnViewHome and destroyed in
  /// OnRelease, so a row owns at most one at a time.
  /// </summary>
  private PlayerData viewHouseData;

  private BaseRankData baseRankData;

  protected override void OnRelease()
  {
    GeneralUtils.Destroy(ref this.viewHouseData);

    base.OnRelease();
  }

  public void SetRankData(BaseRankData rankData)
  {
    this.baseRankData = rankData;

    // Rank 0 is shown as "--" rather than run through the localized rank format.
    if (rankData.rank == 0) {
      this.rankLabel.text = "--";
    } else {
      this.rankLabel.text = string.Format(Localization.Localize("UI_PREPVP_RANK"), rankData.rank);
    }
    GameLayerInterface.SetLabelText(this.nameLabel, rankData.name);
    // "{0:N0}" adds group separators and drops decimals, so a score of 1234567 shows as
    // "1,234,567" under an English culture.
    GameLayerInterface.SetLabelText(this.scoreLabel, string.Format("{0:N0}", rankData.score));
  }

  /// <summary>
  /// Builds a minimal PlayerData from the stored row (account, name, friend flag) and opens the
  /// lobby with it. SetRankData must have run first, otherwise baseRankData is null.
  /// </summary>
  private void OnViewHome()
  {
    BaseRankData rankData = this.baseRankData;

    // The previous PlayerData is released before the new one is created, so repeated clicks do not
    // pile up instances.
    GeneralUtils.Destroy(ref this.viewHouseData);

    this.viewHouseData = new PlayerData();
    this.viewHouseData.account  = rankData.account;
    this.viewHouseData.roleName = rankData.name;
    this.viewHouseData._IsFriend = rankData.isMyFriend;
    // The variable is registered before the lobby is toggled, so the lobby can find "character"
    // when it opens.
    InterfaceManager.RegisterVariable<LobbyInterface>("character", this.viewHouseData);
    InterfaceManager.ToggleInterface<LobbyInterface>(true);
  }
}

public class PrePVPInterface : InterfacePage, IGuideObject
{
  public UITabItem[] tabItems1;

  public UITabItem[] tabItems2;

  public UIScrollViewEx scrollView;

  public UIGridEx itemGrid;

  public InterfaceWindow rewardWindow;

  public InterfaceWindow rewardResultWindow;

  public GameObject endlessInfo;

  public UILabel endlessScoreLabel;

  public UILabel endlessJoinCountLabel;

  public UILabel endlessRankLabel;

  public UILabel endlessRemainingCountLabel;

  public UILabel endlessCoolLabel;

  public GameObject pvpInfo;

  public UILabel pvpCurRankLabel;

  public UILabel pvpCurScoreLabel;

  public UILabel pvpWinCountLabel;

  public UILabel pvpWinComboLabel;

  public UILabel pvpTotalCountLabel;

  public UILabel pvpRemainingCountLabel;

  public UILabel pvpCoolLabel;
  public GameObject bossInfo;
  public UILabel bossScoreLabel;
  public UILabel bossJoinCountLabel;
  public UILabel gainHonorLabel;
  public UILabel bossRankLabel;
  public UILabel bossGameCountLabel;
  public InterfaceWindow bossInfoDetails;
  public GameObject receiveRewardObject;

  public GameObject canotReceiveRewardObject;

  /// <summary>
  /// Category and rank type together key every FriendManager rank query. The rank type also indexes
  /// the per-type record arrays in UserData.
  /// </summary>
  private RANK_CATEGORY currentRankCategory;

  private RANK_TYPE currentRankType;

  private PlayerData viewHouseData;

  /// <summary>
  /// The player's own entry for currentRankType. It is used to highlight the player's row and to
  /// scroll to it.
  /// </summary>
  private MyRankData myRankData;

  /// <summary>
  /// Wires the grid's prefab and callbacks. It also tags each tab with its array index cast to an
  /// enum, so tab i stands for enum value i and the tab order must match the enum order.
  /// </summary>
  protected override void BeforeStart()
  {
    base.BeforeStart();

    this.itemGrid._GridItemPrefab     = "GUI/Widget/PVPTargetGridItem";
    this.itemGrid._OnFillGridItem     = new Action<UIGridItem>(OnFillGridItem);
    this.itemGrid._OnEndOfGridItem    = new Action<int>(OnEndOfGridItem);

    this.currentRankCategory = RANK_CATEGORY.WORLD;

    for (int i = 0; i < this.tabItems1.Length; i++) {
      // The enum is boxed into userData. The handlers unbox it as int and then cast it back, which
      // works only while the enum's underlying type is int.
      this.tabItems1[i].userData = (RANK_CATEGORY)i;
      this.tabItems1[i]._OnTabSelected = new Action<object>(this.OnSelectRankCategoryTab);
    }

    for (int i = 0; i < this.tabItems2.Length; i++) {
      this.tabItems2[i].userData = (RANK_LOCATION)i;
      this.tabItems2[i]._OnTabSelected = new Action<object>(this.OnSelectRankLocationTab);
    }

    this.RegisterEventHandler("Refresh.RemainingCount", new Action<HashParameters>(this.RefreshRemainingCount));
    this.RegisterEventHandler("Command.PVPAgain", new Action<HashParameters>(this.CommandPVPAgain));
    this.RegisterEventHandler("Command.Lobby", new Action<HashParameters>(this.CommandLobby));
  }
  public override void OnShowInterface()
  {
    base.OnShowInterface();

    NGUITools.SetActiveSelf(this.endlessInfo, false);
    NGUITools.SetActiveSelf(this.bossInfo, false);
    NGUITools.SetActiveSelf(this.pvpInfo, false);

    // RequestVariable returns an object, so the boxed value is unboxed to int before it is turned
    // into GAME_MODE.
    GAME_MODE gameMode = (GAME_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

    switch (gameMode) {
      case GAME_MODE.ENDLESS:
        this.UpdateEndlessInfo();
        break;
      case GAME_MODE.PVP:
        this.UpdatePVPInfo();
        break;
        case GAME_MODE.BOSS:
            this.UpdateBossInfo();
            break;
    }

    // The coroutines are started by name so that OnHideInterface can stop them with the matching
    // string overload.
    this.StartCoroutine("UpdateCanReceiveRewards");

    // Selecting the first category tab starts the leaderboard load. It comes after the mode
    // switch, so the query uses the rank type that was just set.
    this.tabItems1[0].SetSelected(true);
    this.CheckGuide();

  }

  /// <summary>
  /// Stops all three named coroutines, resets the first tab and recycles the grid rows. It detaches
  /// from the guide only when GuideInterface is already loaded, so hiding never forces that
  /// interface to load.
  /// </summary>
  public override void OnHideInterface()
  {

    this.StopCoroutine("UpdateEndlessRoutine");
    this.StopCoroutine("UpdatePVPRoutine");
    this.StopCoroutine("UpdateCanReceiveRewards");

    this.tabItems1[0].ForceInit(false);
    this.itemGrid.Recycle();

    base.OnHideInterface();

    if(InterfaceManager.IsInterfaceLoaded<GuideInterface>()){
        GuideInterface  guideInterface = InterfaceManager.GetInterface<GuideInterface>();
        guideInterface.RemoveGuideListener(this);
    }
   
  }

  /// <summary>
  /// Fills the endless panel. Join counts for this mode come from slot 0 of _JionRNum.
  /// </summary>
  private void UpdateEndlessInfo()
  {
    this.currentRankType = RANK_TYPE.ENDLESS;

    UserData userData = FriendManager._Get.userData;
    this.myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.ENDLESS);

    SpecialEvent endlessEvent = userData.GetSpecialEvent(SPECIAL_EVENT.SURVIVE);

    // "{0:#,###0}" always prints at least one digit and groups thousands, so 0 shows as "0" and
    // 12345 as "12,345".
    GameLayerInterface.SetLabelText(this.endlessScoreLabel, string.Format("{0:#,###0}", userData.GetMoney(MONEY_TYPE.MT_SURVIVE)));
    GameLayerInterface.SetLabelText(this.endlessJoinCountLabel, userData._Records._JionRNum[0].ToString());
    // rankPercent is stored in tenths of a percent, so a value of 125 shows as "12.5%".
    GameLayerInterface.SetLabelText(this.endlessRankLabel, string.Format("{0}({1}%)", this.myRankData.rank, this.myRankData.rankPercent / 10.0f));
    GameLayerInterface.SetLabelText(this.endlessRemainingCountLabel, string.Format("{0}/{1}", endlessEvent._EventCount, Game.Context.Constant._Max_Endless));
    GameLayerInterface.SetLabelText(this.endlessCoolLabel, "-");

    // The cooldown label starts as "-" and this coroutine rewrites it every second.
    this.StartCoroutine("UpdateEndlessRoutine");

    NGUITools.SetActiveSelf(this.endlessInfo, true);
  }

    /// <summary>
    /// Fills the boss panel the same way, with join counts from slot 1 of _JionRNum. No cooldown
    /// coroutine is started for this mode.
    /// </summary>
    private void UpdateBossInfo() {
        this.currentRankType = RANK_TYPE.BOSS;

        UserData userData = FriendManager._Get.userData;
        this.myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.BOSS);

        SpecialEvent bossEvent = userData.GetSpecialEvent(SPECIAL_EVENT.WORLDBOSS);

        GameLayerInterface.SetLabelText(this.bossScoreLabel, string.Format("{0:#,###0}", userData.GetMoney(MONEY_TYPE.MT_WORLDBOSS)));
        GameLayerInterface.SetLabelText(this.bossJoinCountLabel, userData._Records._JionRNum[1].ToString());
        GameLayerInterface.SetLabelText(this.gainHonorLabel, userData.GetMoney(MONEY_TYPE.MT_HONOR).ToString());
        GameLayerInterface.SetLabelText(this.bossRankLabel, string.Format("{0}({1}%)", this.myRankData.rank, this.myRankData.rankPercent / 10.0f));
        GameLayerInterface.SetLabelText(this.bossGameCountLabel, string.Format("{0}/{1}", bossEvent._EventCount, Game.Context.Constant._Max_Boss));


        NGUITools.SetActiveSelf(this.bossInfo, true);
    }

  /// <summary>
  /// pvpMode picks, for every field, between the new-player and master versions of the rank data,
  /// money, event and win records.
  /// </summary>
  private void UpdatePVPInfo()
  {
    PVP_MODE pvpMode = (PVP_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");

    this.currentRankType = (pvpMode == PVP_MODE.NEWPLAYER) ? RANK_TYPE.PVP_NEW : RANK_TYPE.PVP_MASTER;

    UserData userData = FriendManager._Get.userData;
    this.myRankData = (pvpMode == PVP_MODE.NEWPLAYER) ? FriendManager._Get.GetMyRankData(RANK_TYPE.PVP_NEW) : FriendManager._Get.GetMyRankData(RANK_TYPE.PVP_MASTER);
    uint moneyType = (pvpMode == PVP_MODE.NEWPLAYER) ? userData.GetMoney(MONEY_TYPE.MT_NEW) : userData.GetMoney(MONEY_TYPE.MT_MASTERS);
    SpecialEvent pvpEvent = userData.GetSpecialEvent((pvpMode == PVP_MODE.NEWPLAYER) ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS);

    byte pvpWinCount  = (pvpMode == PVP_MODE.NEWPLAYER) ? userData._Records._PNWNum : userData._Records._PMWNum;
    byte pvpWinCombo  = (pvpMode == PVP_MODE.NEWPLAYER) ? userData._Records._PNCWNum : userData._Records._PMCWNum;

    GameLayerInterface.SetLabelText(this.pvpCurRankLabel, string.Format("{0}({1}%)", this.myRankData.rank, this.myRankData.rankPercent / 10.0f));
    GameLayerInterface.SetLabelText(this.pvpCurScoreLabel, string.Format("{0:#,###0}", moneyType));
    GameLayerInterface.SetLabelText(this.pvpWinCountLabel, pvpWinCount.ToString());
    GameLayerInterface.SetLabelText(this.pvpWinComboLabel, pvpWinCombo.ToString());
    // Here the join count is read at the numeric value of currentRankType, so _JionRNum is read as
    // if laid out in RANK_TYPE order.
    GameLayerInterface.SetLabelText(this.pvpTotalCountLabel, userData._Records._JionRNum[(int)this.currentRankType].ToString());
    GameLayerInterface.SetLabelText(this.pvpRemainingCountLabel, string.Format("{0}/{1}", pvpEvent._EventCount, (pvpMode == PVP_MODE.NEWPLAYER) ? Game.Context.Constant._Max_PVPNew : Game.Context.Constant._Max_PVPMaster));
    GameLayerInterface.SetLabelText(this.pvpCoolLabel, "-");

    // The string overload of StartCoroutine passes pvpMode as the routine's only argument.
    this.StartCoroutine("UpdatePVPRoutine", pvpMode);

    NGUITools.SetActiveSelf(this.pvpInfo, true);
    NGUITools.SetActiveSelf(this.canotReceiveRewardObject, true);
  }

  /// <summary>
  /// Stores the chosen category and requests the first rank page. In the callback, selecting
  /// location tab 0 runs OnSelectRankLocationTab, which rebuilds the grid. If that tab is already
  /// selected, the list is rebuilt directly instead. The callback's value is ignored.
  /// </summary>
  private void OnSelectRankCategoryTab(object obj)
  {
    RANK_CATEGORY rankCategory = (RANK_CATEGORY)(int)obj;

    this.currentRankCategory = rankCategory;

    FriendManager._Get.InitialCheckRankList(this.currentRankType, this.currentRankCategory, delegate(int val)
    {
      UITabItem tabItem2 = this.tabItems2[0];

      if (!tabItem2._IsSelected) {
        this.tabItems2[0].SetSelected(true);
      } else {
        this.UpdateRankList();
      }
    });
  }

  /// <summary>
  /// FIRST_ONES rebuilds the grid from whatever is cached. MY_POS first fetches the ranks around
  /// the player, extends the grid by the count it returns, and then scrolls to the player's row.
  /// </summary>
  private void OnSelectRankLocationTab(object obj)
  {
    RANK_LOCATION rankLocation = (RANK_LOCATION)(int)obj;

    switch (rankLocation) {
      case RANK_LOCATION.FIRST_ONES:
        this.UpdateRankList();
        break;
      case RANK_LOCATION.MY_POS:
        FriendManager._Get.CheckMyNearRankList(this.currentRankType, this.currentRankCategory, delegate(int val) {
          this.UpdateRankList(val);
          this.LocateToMyPos();
        });
        break;
    }
  }

  /// <summary>
  /// Fills one grid row on demand. With a page size of 20, index 45 falls on page 2, whose first
  /// rank is 2*20+1 = 41. If that page was never requested, scrolling is locked, ranks from 41
  /// onward are requested, and the row stays empty until the callback refreshes every row.
  /// </summary>
  private void OnFillGridItem(UIGridItem item)
  {
    int index = item.index;
    int page  = index / Game.Context.Constant._Max_Rank_PerPage;

    if (!FriendManager._Get.IsPageRequested(page, this.currentRankType, this.currentRankCategory)) {
      this.itemGrid._LockScroll = true;
      int rankNumber = page * Game.Context.Constant._Max_Rank_PerPage + 1;
      FriendManager._Get.CheckRankList(this.currentRankType, this.currentRankCategory, rankNumber, delegate(int val) {
        this.itemGrid._LockScroll = false;
        this.itemGrid.RefreshGridItems();
      });
    } else {
      BaseRankData rankData = FriendManager._Get.GetRankData(index, this.currentRankType, this.currentRankCategory);

      item.userData = rankData;

      PVPTargetGridItem gridItem = item.GetComponent<PVPTargetGridItem>();
      // Ranks are 1-based and indices are 0-based, so rank 7 highlights index 6.
      item.SetSelected(index == (this.myRankData.rank - 1));
      gridItem.SetRankData(rankData);
    }
  }

  /// <summary>
  /// Runs when the grid reaches its last row. It asks for ranks that follow the cached ones: with
  /// 50 cached, the request starts at rank 51. The returned count then either extends or rebuilds
  /// the grid.
  /// </summary>
  private void OnEndOfGridItem(int screenItemCount)
  {
    int itemCount   = FriendManager._Get.GetRankDataCount(this.currentRankType, this.currentRankCategory);
    int rankNumber  = itemCount + 1;

    FriendManager._Get.CheckRankList(this.currentRankType, this.currentRankCategory, itemCount + 1, delegate(int val) {

      this.UpdateRankList(val);
    });
  }

  /// <summary>
  /// Turns the 1-based rank into a row index and clamps it at 0, so rank 0 gives index 0. Indices
  /// above 2 are moved back two rows: rank 10 gives index 9 and then 7, while rank 3 stays at index
  /// 2.
  /// </summary>
  private void LocateToMyPos()
  {
    int myIndex = (int)this.myRankData.rank - 1;
    myIndex = (myIndex > 0) ? myIndex : 0;
    if (myIndex > 2) {
      myIndex -= 2;
    }
    this.itemGrid.ScrollTo(myIndex, true);
  }

  /// <summary>
  /// A positive count appends that many rows, and a negative count recycles the grid and rebuilds
  /// it from the cache. Zero changes nothing.
  /// </summary>
  private void UpdateRankList(int extendCount)
  {
    if (extendCount > 0) {
      this.itemGrid.Extends(extendCount);
    }

    if (extendCount < 0) {
      this.itemGrid.Recycle();
      this.UpdateRankList();
    }
  }

  /// <summary>
  /// Recreates the grid with one row for each cached rank entry of the current type and category.
  /// </summary>
  private void UpdateRankList()
  {
    int itemCount = FriendManager._Get.GetRankDataCount(this.currentRankType, this.currentRankCategory);
    this.itemGrid.Create(this.scrollView, itemCount);
  }

  /// <summary>
  /// A Comparison that puts higher scores first: for scores 500 and 300 it returns -1, so 500 sorts
  /// ahead. Equal scores return 0.
  /// </summary>
  private static int SortRank(BaseRankData a, BaseRankData b)
  {
    if (a.score > b.score) {
      return -1;
    } else if (a.score < b.score) {
      return 1;
    }
    return 0;
  }

  private void OnEnterBattle()
  {
    InterfaceManager.ToggleInterface<PrebattleInterface>(true);
  }

  private void OnBossInfoDetails()
  {
    bossInfoDetails.Show(true);
  }
  private void OnViewRewardList()
  {
    this.rewardWindow.Show(true);
  }

  private void OnMedalOfHonor()
  {
    InterfaceManager.ToggleInterface<ShopInterface>(true);
    InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(new object[] {
      "category", SHOP_ITEM_CATEGORY.HONOR
    }));
  }

  /// <summary>
  /// Asks the server for rewards of the current rank type. ReceiveRankRewards runs only when the
  /// request succeeds.
  /// </summary>
  private void OnReceiveRewards()
  {
    TSingleton<DataCommunicationManager>._Get.SendGetRankRewards(HashParameters.Build(new object[] { "rankType", this.currentRankType, "onSuccess", new Action<Hashtable>(this.ReceiveRankRewards) }));
  }

  /// <summary>
  /// An event that is missing defaults to MAX and the method returns early. Events other than the
  /// three listed, boss included, leave every label as it was.
  /// </summary>
  private void RefreshRemainingCount(HashParameters parameters)
  {
    int count         = parameters.Get<int>("count", 0);
    SPECIAL_EVENT evt = parameters.Get<SPECIAL_EVENT>("event", SPECIAL_EVENT.MAX);

    if (evt == SPECIAL_EVENT.MAX) {
      return;
    }

    switch (evt) {
      case SPECIAL_EVENT.SURVIVE:
        GameLayerInterface.SetLabelText(this.endlessRemainingCountLabel, string.Format("{0}/{1}", count, Game.Context.Constant._Max_Endless));
        break;

      case SPECIAL_EVENT.PVPNEW:
        GameLayerInterface.SetLabelText(this.pvpRemainingCountLabel, string.Format("{0}/{1}", count, Game.Context.Constant._Max_PVPNew));
        break;

      case SPECIAL_EVENT.PVPMASTERS:
        GameLayerInterface.SetLabelText(this.pvpRemainingCountLabel, string.Format("{0}/{1}", count, Game.Context.Constant._Max_PVPMaster));
        break;
    }
  }

  private void CommandPVPAgain(HashParameters parameters)
  {
    InterfaceManager.ToggleInterface<PrebattleInterface>(true);
    InterfaceManager.DispatchEvent("Command.EnterPVP", null);
  }

  /// <summary>
  /// Falls back to the player's own user data when the event carries no "character".
  /// </summary>
  private void CommandLobby(HashParameters parameters)
  {
    InterfaceManager.RegisterVariable<LobbyInterface>("character", parameters.Get<CharacterData>("character", FriendManager._Get.userData));
    InterfaceManager.ToggleInterface<LobbyInterface>();
  }

  /// <summary>
  /// Does nothing when the reply has no "data" table. Otherwise it saves GetRPTime as the next
  /// claim time (the old time is kept if the field is missing), flips the claim buttons at once
  /// instead of waiting for the five-second poll, and shows the reward result.
  /// </summary>
  private void ReceiveRankRewards(Hashtable message)
  {
    Hashtable contentTable = HashParameters.Get<Hashtable>(message, "data", null);

    if (contentTable == null) {
      return;
    }

    UserData userData = FriendManager._Get.userData;
    uint oldRewardTime  = userData._Records._RankRewardTime[(int)this.currentRankType];
    uint newRewardTime  = HashParameters.Get<uint>(contentTable, "GetRPTime", oldRewardTime);
    userData._Records._RankRewardTime[(int)this.currentRankType] = newRewardTime;

    NGUITools.SetActiveSelf(this.receiveRewardObject, false);
    NGUITools.SetActiveSelf(this.canotReceiveRewardObject, true);

    this.rewardResultWindow.Show(true, HashParameters.Build(new object[] {
      "content", contentTable
    }));
  }

  /// <summary>
  /// The event object is looked up once, and its overage seconds are read every second until the
  /// coroutine is stopped. Only the Minutes and Seconds parts are shown, so 3725 seconds prints as
  /// "02:05" and the hour is dropped.
  /// </summary>
  private IEnumerator UpdateEndlessRoutine()
  {
    SpecialEvent endlessEvent = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.SURVIVE);
    while (true) {

      if (endlessEvent._Event != null) {
        TimeSpan span = TimeSpan.FromSeconds(endlessEvent._Event.overage);
        GameLayerInterface.SetLabelText(this.endlessCoolLabel, string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds));
      } else {
        GameLayerInterface.SetLabelText(this.endlessCoolLabel, "-");
      }

      yield return new WaitForSeconds(1);
    }
  }

  /// <summary>
  /// Same countdown as the endless routine, but for the PVP event chosen by pvpMode, written into
  /// pvpCoolLabel.
  /// </summary>
  private IEnumerator UpdatePVPRoutine(PVP_MODE pvpMode)
  {
    SpecialEvent pvpEvent = FriendManager._Get.userData.GetSpecialEvent(pvpMode == PVP_MODE.NEWPLAYER ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS);
    while (true) {

      if (pvpEvent._Event != null) {
        TimeSpan span = TimeSpan.FromSeconds(pvpEvent._Event.overage);
        GameLayerInterface.SetLabelText(this.pvpCoolLabel, string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds));
      } else {
        GameLayerInterface.SetLabelText(this.pvpCoolLabel, "-");
      }

      yield return new WaitForSeconds(1);
    }
  }

  /// <summary>
  /// Re-reads currentRankType on every pass, so the result follows a mode change. A claim is
  /// allowed only when the player joined last period and client time has reached the stored reward
  /// time. For example, a reward time of 1000 with client time 999 stays blocked, and a join count
  /// of 0 always blocks.
  /// </summary>
  private IEnumerator UpdateCanReceiveRewards()
  {
    UserData userData = FriendManager._Get.userData;

    while (true) {

      uint rewardTime   = userData._Records._RankRewardTime[(int)this.currentRankType];
      byte joinCount    = userData._Records._LastJoinRNum[(int)this.currentRankType];
      Debug.Log("Rank: " + currentRankType.ToString() + ", Join Count: " + joinCount + ", rewardTime: " + rewardTime + ", currentTime: " + userData._ClientTime);
      bool canReceive   = joinCount > 0 && userData._ClientTime >= rewardTime;
      NGUITools.SetActiveSelf(this.receiveRewardObject, canReceive);
      NGUITools.SetActiveSelf(this.canotReceiveRewardObject, !canReceive);

      yield return new WaitForSeconds(5);
    }
  }

  /// <summary>
  /// For any of the four tutorial IDs the guide resumes at step index 5 on this page. Any other
  /// tutorial does nothing.
  /// </summary>
  public void CheckGuide()
  {
    switch (CoreContext._Get._TutorialId) {
      case TUTORIAL_ID.CHALLENGE:
        GuideInterface guideinterface = InterfaceManager.GetInterface<GuideInterface>();
        guideinterface.ShowGuideFromIndex(this, 5);
        break;
      case TUTORIAL_ID.PVP:
        GuideInterface guideinterface2 = InterfaceManager.GetInterface<GuideInterface>();
        guideinterface2.ShowGuideFromIndex(this, 5);
        break;
       case TUTORIAL_ID.BOSS:
             GuideInterface guideinterface3 = InterfaceManager.GetInterface<GuideInterface>();
             guideinterface3.ShowGuideFromIndex(this, 5);
             break;
        case TUTORIAL_ID.MASTER:
            GuideInterface guideinterface4 = InterfaceManager.GetInterface<GuideInterface>();
            guideinterface4.ShowGuideFromIndex(this, 5);
            break;
    }
  }

  /// <summary>
  /// Finds the button bound to "OnEnterBattle" under this page and points the guide arrow at it.
  /// </summary>
  public void DoGuideStepStart(TutorialStep step)
  {
    switch (step.action2) {
      case TUTORIAL_ACTION2.CLICK_ENTER_ENDLESS_BUTTON:
        Transform btnTrans = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnEnterBattle", true);
        GuideInterface guidInterface = InterfaceManager.GetInterface<GuideInterface>();
        guidInterface.ShowPointer(false, btnTrans.position);
        break;
    }
  }

  /// <summary>
  /// When the guide step ends, the button's action is carried out as if it had been clicked.
  /// </summary>
  public void DoGuideStepEnd(TutorialStep step)
  {
    switch (step.action2) {
      case TUTORIAL_ACTION2.CLICK_ENTER_ENDLESS_BUTTON:
        this.OnEnterBattle();
        break;
    }
  }
}

public class RewardSlot : MonoExtension
{
  public UILabel starLabel;

  public UILabel countLabel;

  public UISprite itemSprite;

  /// <summary>
  /// Index 0 reads the first booty type and number list, and any other index reads the second.
  /// list[0] is shown as the count and is also used as the data ID for EQUIP and HERO. The star
  /// label stays hidden except for the two random types.
  /// </summary>
  public void SetReward(int index, uint reward)
  {
    string str = string.Empty;
    PrizeData prizeData = TSingleton<DataManager>._Get.GetPrizeData(reward);
    PRIZE_REWARD item = (PRIZE_REWARD)((index == 0) ? prizeData.bootyType1 : prizeData.bootyType2);
    List<int> list  = ((index == 0) ? prizeData.bootyNum1 : prizeData.bootyNum2);

    GameLayerInterface.SetLabelText(this.countLabel, string.Format("x{0}", list[0]));
    NGUITools.SetActiveSelf(this.starLabel.cachedGameObject, false);
    switch (item) {
      case PRIZE_REWARD.COIN:
        Interface.ChangeSprite(this.itemSprite, "CommonAtlas", "jinbi1");
        break;
      case PRIZE_REWARD.DIAMOND:
        Interface.ChangeSprite(this.itemSprite, "CommonAtlas", "zuanshi1");
        break;
      case PRIZE_REWARD.EQUIP: {
          EquipData equipData = TSingleton<DataManager>._Get.GetEquipData((uint)list[0]);
          Interface.ChangeSprite(this.itemSprite, equipData.atlasName, equipData.spriteName);
          break;
        }
      case PRIZE_REWARD.HERO: {
          ActorData actorData = TSingleton<DataManager>._Get.GetActorData((uint)list[0]);
          Interface.ChangeSprite(this.itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
          break;
        }
      case PRIZE_REWARD.HONOR:
        Interface.ChangeSprite(this.itemSprite, "CommonAtlas", "rongyu1");
        break;
      case PRIZE_REWARD.RAND_EQUIP:
        NGUITools.SetActiveSelf(this.starLabel.cachedGameObject, true);
        Interface.ChangeSprite(this.itemSprite, "CommonAtlas", "zhuangbei");
        // When list[1] equals list[2] a single star value is shown, otherwise both values are:
        // [1,3,3] uses the single-value text with 3, and [1,3,5] uses the range text with 3 and 5.
        if (list[1] == list[2])
        {
          str = string.Format(Localization.Localize("UI_PREPVP_REWARD_STAR_SPEC"), list[1]);
        }
        else
        {
          str = string.Format(Localization.Localize("UI_PREPVP_REWARD_STAR"), list[1], list[2]);
        }
        GameLayerInterface.SetLabelText(this.starLabel, str);
        break;
      case PRIZE_REWARD.RAND_HERO:
        NGUITools.SetActiveSelf(this.starLabel.cachedGameObject, true);
        Interface.ChangeSprite(this.itemSprite, "CommonAtlas", "wujiang");
        if (list[1] == list[2])
        {
          str = string.Format(Localization.Localize("UI_PREPVP_REWARD_STAR_SPEC"), list[1]);
        }
        else
        {
          str = string.Format(Localization.Localize("UI_PREPVP_REWARD_STAR"), list[1], list[2]);
        }
        GameLayerInterface.SetLabelText(this.starLabel, str);
        break;
      // RANK_SUITE keeps whatever sprite the slot already had.
      case PRIZE_REWARD.RANK_SUITE:
        break;
    }
  }
}

public class InviteFriendGridItem : MonoExtension
{
  public UILabel nameLabel;

  public UILabel heroNameLabel;

  public UILabel coolTimeLabel;

  public ImageGrouper gradesGrouper;

  public UISprite heroSprite;

  public UISprite heroQualitySprite;

  public GameObject inviteObject;

  private PlayerData playerData;

  /// <summary>
  /// Shows the invite button when the cooldown is zero or less, and the cooldown label otherwise.
  /// The quality grouper enables one image per quality level.
  /// </summary>
  public void SetFriendItem(PlayerData friend)
  {
    this.playerData = friend;
    GameLayerInterface.SetLabelText(this.nameLabel, friend.roleName);

    NGUITools.SetActiveSelf(this.inviteObject, (friend._SummonCoolTime <= 0));
    NGUITools.SetActiveSelf(this.coolTimeLabel.cachedGameObject, (friend._SummonCoolTime > 0));

    ActorData actorData = TSingleton<DataManager>._Get.GetActorData(friend._LatestActorID);
    this.gradesGrouper._SortByDepth = true;
    this.gradesGrouper.SetEnabledCount(actorData.RoleQuality);

    Interface.ChangeSprite(this.heroSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
    GameLayerInterface.SetLabelText(this.heroNameLabel, string.Format("LV{0} {1}", friend._LatestActorLevel, actorData.RoleName));
    GameLayerInterface.SetHeroQualitySprite(this.heroQualitySprite, actorData.RoleQuality);

    // Any countdown left from the row's previous friend is stopped before a new one may start.
    this.StopCoroutine("UpdateCoolTimeRoutine");
    if (friend._SummonCoolTime > 0) {
      this.StartCoroutine("UpdateCoolTimeRoutine");
    }
  }

  /// <summary>
  /// Reads _SummonCoolTime again on each pass and stops, showing the invite button, once it is zero
  /// or less. Above 3600 seconds it shows hours and minutes. The wait between updates shrinks from
  /// an hour to a minute to a second as the value drops, so a reading of 5400 shows 1h30m and then
  /// waits 3600 seconds.
  /// </summary>
  private IEnumerator UpdateCoolTimeRoutine()
  {
    while (true) {
      TimeSpan span = TimeSpan.FromSeconds(this.playerData._SummonCoolTime);

      if (this.playerData._SummonCoolTime <= 0) {
        NGUITools.SetActiveSelf(this.inviteObject, true);
        NGUITools.SetActiveSelf(this.coolTimeLabel.cachedGameObject, false);
        break;
      }

      if (this.playerData._SummonCoolTime > 3600) {
        GameLayerInterface.SetLabelText(this.coolTimeLabel, string.Format(Localization.Localize("UI_PREBATTLE_INVITE_COOL_HOUR"), span.Hours, span.Minutes));
      } else {
        GameLayerInterface.SetLabelText(this.coolTimeLabel, string.Format(Localization.Localize("UI_PREBATTLE_INVITE_COOL_MINUTES"), span.Minutes, span.Seconds));
      }

      if (this.playerData._SummonCoolTime >= 3600) {
        yield return new WaitForSeconds(3600);
      } else if (this.playerData._SummonCoolTime >= 60) {
        yield return new WaitForSeconds(60);
      } else {
        yield return new WaitForSeconds(1);
      }
    }
  }
}
