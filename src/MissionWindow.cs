/*
 * Shows missions grouped by category in tabs, one scrolling grid per tab. It lets the player claim
 * one completed mission's reward or every pending reward in the current category, and it drives
 * the mission tutorial steps. Tab selection reloads currentMissions, and the grid fills its items
 * from that list by index. Claiming sends the selected IDs through DataCommunicationManager. The
 * server reply then marks the returned task IDs as received, and the window refreshes the list,
 * the claim-all button and the per-category "new" markers. The shared rewardTargetMissionIDs list
 * is cleared and refilled for each request and for each reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Game.Data;
using Game.Extension;
using Game.Context;
using Game.Context.Mission;
using Game.Extension.Utils;
using Game.Context.DataCommunication;
using Game.Context.Friend;

public class MissionWindow : InterfaceWindow, IGuideObject
{
  public UIGridEx itemGrid;
  public UIScrollViewEx scrollView;
  public UITabItem[] missionTabs;
  public GameObject[] missionNewObjects;
  public UISprite receiveAllRewardsSprite;
  public BoxCollider receiveAllRewardsCollider;
  /// <summary>
  /// Category of the selected tab; used by claim-all, the button state and the refresh after each
  /// reply.
  /// </summary>
  private MISSION_CATEGORY currentCategory;
  private List<Mission> currentMissions;
  private List<int> rewardTargetMissionIDs;
  /// <summary>
  /// Set only by OnGetAllRewards and cleared on every show; ReceiveMissionReward shows an extra
  /// notice when it is true.
  /// </summary>
  private bool containsSpecialReward;
  /// <summary>
  /// When true, OnShowInterface selects delayedCategory's tab after a delay instead of keeping the
  /// current selection.
  /// </summary>
  private bool delayCategory;
  private MISSION_CATEGORY delayedCategory;

  protected override void BeforeStart()
  {
    base.BeforeStart();
    this.currentMissions = new List<Mission>();
    this.rewardTargetMissionIDs = new List<int>();
    this.itemGrid._GridItemPrefab = "GUI/Widget/MissionGridItem";
    this.itemGrid._OnFillGridItem = new System.Action<UIGridItem>(this.OnFillGridItem);
    // Each tab's userData is its array index cast to MISSION_CATEGORY, so the tab order in
    // missionTabs must match the enum order; OnSelectMission casts it back.
    for (int index = 0; index < this.missionTabs.Length; ++index)
    {
      this.missionTabs[index].userData = (MISSION_CATEGORY) index;
      this.missionTabs[index]._OnTabSelected = new System.Action<object>(this.OnSelectMission);
    }
  }

  public override void Translate(HashParameters parameters)
  {
    base.Translate(parameters);
    this.delayCategory = parameters.Get<bool>("delay", false);
    // Without a "category" parameter, the delayed tab falls back to the category shown last time.
    this.delayedCategory = parameters.Get<MISSION_CATEGORY>("category", this.currentCategory);
  }

  public override void OnShowInterface()
  {
    base.OnShowInterface();
    this.containsSpecialReward = false;
    this.RefreshMissionNew();
    // In the delayed case the guide check runs after the tab is selected, so a tutorial pointer
    // sees the selected tab.
    if (this.delayCategory)
      this.DelayAction(() =>
      {
        this.missionTabs[(int) this.delayedCategory].SetSelected(true);
        this.CheckGuide();
      }, 1);
    else
      this.CheckGuide();
  }

  public override void OnHideInterface()
  {
    base.OnHideInterface();
    // Unregisters only when the guide interface is loaded, so hiding this window never has to
    // fetch a guide that was never opened.
    if (!InterfaceManager.IsInterfaceLoaded<GuideInterface>())
      return;
    InterfaceManager.GetInterface<GuideInterface>().RemoveGuideListener(this);
  }

  public void RefreshMissionNew()
  {
    // Walks every category below MAX, so missionNewObjects needs at least MAX entries in enum
    // order. Each marker is active while its category still has unclaimed rewards.
    for (int index = 0; index < (int) MISSION_CATEGORY.MAX; ++index)
      NGUITools.SetActiveSelf(this.missionNewObjects[index], TSingleton<MissionManager>._Get.HasRewardsNotReceived((MISSION_CATEGORY) index));
  }

  private void UpdateReceiveRewardButton()
  {
    bool hasRewards = TSingleton<MissionManager>._Get.HasRewardsNotReceived(this.currentCategory);
    // With nothing to claim, the button is greyed and its collider disabled, so it cannot be
    // clicked.
    this.receiveAllRewardsSprite.color = !hasRewards ? Color.gray : Color.white;
    this.receiveAllRewardsCollider.enabled = hasRewards;
  }

  private void OnSelectMission(object val)
  {
    this.currentCategory = (MISSION_CATEGORY) (int) val;
    this.UpdateMissionList(this.currentCategory);
    this.UpdateReceiveRewardButton();
  }

  private void UpdateMissionList(MISSION_CATEGORY category)
  {
    // currentMissions is passed as the list to fill. Its Count then sets how many grid items
    // Create makes, and an empty list recycles the grid instead.
    TSingleton<MissionManager>._Get.GetMissionsByCategory(category, this.currentMissions);
    if (this.currentMissions.Count > 0)
      this.itemGrid.Create(this.scrollView, this.currentMissions.Count);
    else
      this.itemGrid.Recycle();
  }

  private void OnFillGridItem(UIGridItem item)
  {
    // item.index points into currentMissions, so the list must not change between Create and the
    // fills it triggers.
    Mission currentMission = this.currentMissions[item.index];
    GeneralUtils.Assert(null != currentMission);
    item._OnSelect = new System.Action<object>(this.OnMissionReward);
    item.userData = currentMission;
    item.GetComponent<MissionGridItem>().SetMissionItem(currentMission);
  }

  private void OnMissionReward(object val)
  {
    Mission mission = (Mission) val;
    // Clicks on missions that are not COMPLETE do nothing.
    if (mission._Status != MISSION_STATUS.COMPLETE)
      return;
    string text = string.Empty;
    // When the manager refuses, the text it returns through out is shown in an OK box and no
    // request is sent.
    if (!TSingleton<MissionManager>._Get.CanRewardBeReceived(false, mission, out text))
    {
      InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(text, MESSAGE_BOX_TYPE.OK);
    }
    else
    {
      // The request carries a single ID; ReceiveMissionReward handles the reply.
      this.rewardTargetMissionIDs.Clear();
      this.rewardTargetMissionIDs.Add(mission._Data.ID);
      TSingleton<DataCommunicationManager>._Get.SendGetMissionRewards(HashParameters.Build("missionIDs", this.rewardTargetMissionIDs, "onSuccess", new System.Action<Hashtable>(this.ReceiveMissionReward)));
    }
  }

  private void OnGetAllRewards()
  {
    this.rewardTargetMissionIDs.Clear();
    // The manager fills rewardTargetMissionIDs for the current category, and its bool result
    // records whether a special reward is included.
    this.containsSpecialReward = TSingleton<MissionManager>._Get.GetAllRewardsByMissionCategory(this.currentCategory, this.rewardTargetMissionIDs);
    // This reply handler repeats ReceiveMissionReward's bookkeeping but opens no RewardInterface.
    // It also advances the guide when the mission tutorial is playing.
    TSingleton<DataCommunicationManager>._Get.SendGetMissionRewards(HashParameters.Build("missionIDs", this.rewardTargetMissionIDs, "onSuccess", new System.Action<Hashtable>(message =>
    {
      Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
      UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
      userData._MyEquipments.ReadOneEquipmentInfo(data);
      userData.ReadOneHeroInfo(data);
      ArrayList taskIDList = HashParameters.Get<ArrayList>(data, "TaskIDList", null);
      if (taskIDList != null)
      {
        // The list is rebuilt from the IDs the server confirmed, not from the IDs that were sent.
        this.rewardTargetMissionIDs.Clear();
        for (int index = 0; index < taskIDList.Count; ++index)
        {
          int taskID = HashParameters.Get<int>(taskIDList, index, 0);
          if (taskID != 0)
            this.rewardTargetMissionIDs.Add(taskID);
        }
        TSingleton<MissionManager>._Get.SetMissionRewardReceived(this.rewardTargetMissionIDs);
      }
      this.UpdateMissionList(this.currentCategory);
      this.UpdateReceiveRewardButton();
      this.RefreshMissionNew();
      InterfaceManager.DispatchEvent("Refresh.MissionNew");
      if (!TSingleton<CoreContext>._Get.IsTutorialPlaying(TUTORIAL_ID.MISSION))
        return;
      GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
      guideInterface.MoveToFront();
      guideInterface.ShowNextGuide();
    })));
  }

  /// <summary>
  /// Handles the reply to a single-mission claim. If the reply has no "data" table, nothing else
  /// happens: no reward screen and no refresh.
  /// </summary>
  private void ReceiveMissionReward(Hashtable message)
  {
    Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
    if (data == null)
      return;
    // Opens the reward screen and passes the whole data table to it as "content".
    InterfaceManager.ShowInterface<RewardInterface>(true);
    InterfaceManager.DispatchEvent("Activate.Reward", HashParameters.Build("content", data));
    UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
    userData._MyEquipments.ReadOneEquipmentInfo(data);
    userData.ReadOneHeroInfo(data);
    // Zero entries (HashParameters.Get's default) are skipped. For example, a TaskIDList of [12,
    // 0, 15] marks 12 and 15 as received.
    ArrayList taskIDList = HashParameters.Get<ArrayList>(data, "TaskIDList", null);
    if (taskIDList != null)
    {
      this.rewardTargetMissionIDs.Clear();
      for (int index = 0; index < taskIDList.Count; ++index)
      {
        int taskID = HashParameters.Get<int>(taskIDList, index, 0);
        if (taskID != 0)
          this.rewardTargetMissionIDs.Add(taskID);
      }
      TSingleton<MissionManager>._Get.SetMissionRewardReceived(this.rewardTargetMissionIDs);
    }
    this.UpdateMissionList(this.currentCategory);
    this.UpdateReceiveRewardButton();
    this.RefreshMissionNew();
    // Lets other interfaces refresh their own mission markers.
    InterfaceManager.DispatchEvent("Refresh.MissionNew");
    if (!this.containsSpecialReward)
      return;
    InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_MISSION_NOTIFY"), MESSAGE_BOX_TYPE.OK);
  }

  public void CheckGuide()
  {
    // Acts only while the current tutorial is the mission tutorial; passes this window to the
    // guide for the next step.
    if (TSingleton<CoreContext>._Get._TutorialId != TUTORIAL_ID.MISSION)
      return;
    GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
    guideInterface.MoveToFront();
    guideInterface.ShowNextGuide(this);
  }

  public void DoGuideStepStart(TutorialStep step)
  {
    // Places the guide pointer on the close button, the claim-all button or the accomplishment
    // tab; any other action2 shows no pointer.
    if (step.action2 != TUTORIAL_ACTION2.CLICK_ACHIEVEMENT_TAB)
    {
      if (step.action2 != TUTORIAL_ACTION2.CLICK_GET_ALL_REWARDS_BUTTON)
      {
        if (step.action2 != TUTORIAL_ACTION2.CLICK_MISSION_CLOSE_BUTTON)
          return;
        Transform buttonTransfom = this._CachedGameObject.GetButtonTransfom("OnClose", true);
        InterfaceManager.GetInterface<GuideInterface>().ShowPointer(false, buttonTransfom.position);
      }
      else
      {
        Transform buttonTransfom = this._CachedGameObject.GetButtonTransfom("OnGetAllRewards", true);
        InterfaceManager.GetInterface<GuideInterface>().ShowPointer(false, buttonTransfom.position);
      }
    }
    else
    {
      Vector3 position = this.missionTabs[(int) MISSION_CATEGORY.ACCOMPLISHMENT].transform.position;
      InterfaceManager.GetInterface<GuideInterface>().ShowPointer(false, position);
    }
  }

  public void DoGuideStepEnd(TutorialStep step)
  {
    TUTORIAL_ACTION1 action1 = step.action1;
    // The completed-tutorial report is sent only when the step is MISSION_END and the mission
    // tutorial is still the current one.
    if (action1 == TUTORIAL_ACTION1.MISSION_END && TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.MISSION)
      TSingleton<CoreContext>._Get.SendTutorialCompleted();
    switch (step.action2)
    {
      case TUTORIAL_ACTION2.CLICK_ACHIEVEMENT_TAB:
        // Sends OnSelectItem to the accomplishment tab object, the same path a real tab click
        // takes, then moves the guide on.
        this.missionTabs[(int) MISSION_CATEGORY.ACCOMPLISHMENT].gameObject.Call("OnSelectItem");
        InterfaceManager.GetInterface<GuideInterface>().ShowNextGuide();
        break;
      case TUTORIAL_ACTION2.CLICK_GET_ALL_REWARDS_BUTTON:
        // The next guide step is shown by OnGetAllRewards's reply handler, not here.
        this.OnGetAllRewards();
        break;
      case TUTORIAL_ACTION2.CLICK_MISSION_CLOSE_BUTTON:
        // After closing, the lobby checks its own guide so the tutorial continues there.
        this.Close();
        InterfaceManager.GetInterface<LobbyInterface>().CheckGuide();
        break;
    }
  }
}
