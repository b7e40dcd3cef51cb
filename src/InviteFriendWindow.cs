/*
 * Shows a scrollable grid of friends the player can choose as a dungeon helper, and takes part in
 * the tutorial guide. When shown during the friend-dungeon tutorial, it fills the grid with one
 * artificial entry from TutorialDataManager. Otherwise it clears the summoned-friend choice in
 * CoreContext, asks FriendManager for the friend list, and builds or recycles the grid in the
 * callback. Each filled cell is bound to OnSelectAssistant, which writes the chosen friend into
 * CoreContext and toggles the FRIENDHELP one-shot item. The IGuideObject methods let
 * GuideInterface point at the first cell and select it.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Tutorial;
using UnityEngine;

public class InviteFriendWindow : InterfaceWindow, IGuideObject
{
    public UIGridEx friendItem;
    public UIScrollViewEx scrollView;

    private PlayerData[] friends;

    protected override void BeforeStart()
    {
        base.BeforeStart();
        // The prefab path and fill callback are set in BeforeStart, so they are in place before
        // OnShowInterface calls Create.
        this.friendItem._GridItemPrefab = "GUI/Widget/InviteFriendGridItem";
        this.friendItem._OnFillGridItem = this.OnFillGridItem;
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();
        if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.FRIEND_DUNGEON)
        {
            //新手引导伪数据
            if (friends == null || friends.Length <= 0)
            {
                friends = new[] { TutorialDataManager._Get.CreateArtificialData() };
                friendItem.Create(scrollView, friends.Length);
            }
        }
        else
        {
            // Any friend picked on an earlier visit is cleared before the new list is requested.
            TSingleton<CoreContext>._Get._SummonFriendData = null;
            FriendManager._Get.RequestGameFriends(delegate()
            {
                friends = FriendManager._Get.GetFriendList();
                // An empty list recycles the existing cells instead of creating a grid with zero
                // items.
                if (friends.Length <= 0)
                {
                    friendItem.Recycle();
                }
                else
                {
                    friendItem.Create(scrollView, friends.Length);
                }
            }, 300);
        }
        CheckGuide();
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();

        // The window unregisters from the guide only when the guide interface is already loaded.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            var guide = InterfaceManager.GetInterface<GuideInterface>();
            guide.RemoveGuideListener(this);
        }
    }

    void OnFillGridItem(UIGridItem item)
    {
        item._OnSelect = this.OnSelectAssistant;
        // The cell's index is stored as userData, and OnSelectAssistant casts it back to int to
        // look up friends.
        item.userData = item.index;
        var component = item.GetComponent<InviteFriendGridItem>();
        GeneralUtils.Assert(null != component);
        // The grid index addresses friends directly, so the grid must have been created with
        // friends.Length items.
        var player = this.friends[item.index];
        GeneralUtils.Assert(null != player);
        component.SetFriendItem(player);
    }

    void OnSelectAssistant(object obj)
    {
        // A null argument clears the helper and removes FRIENDHELP. Any other value is unboxed as
        // an index into friends.
        if (null != obj)
        {
            var index = (int)obj;

            TSingleton<CoreContext>._Get._SummonFriendData = friends[index];
            TSingleton<CoreContext>._Get.AddOneShotItem(ONE_SHOT_ITEM.FRIENDHELP);
        }
        else
        {
            TSingleton<CoreContext>._Get._SummonFriendData = null;
            TSingleton<CoreContext>._Get.RemoveOneShotItem(ONE_SHOT_ITEM.FRIENDHELP);
        }
    }

    #region IGuideObject 接口实现

    public void CheckGuide()
    {
        // DUNGEON and FRIEND_DUNGEON both bring the guide forward and advance it with this window
        // as the guide object. Other tutorial ids do nothing.
        switch (TSingleton<CoreContext>._Get._TutorialId)
        {
            case TUTORIAL_ID.DUNGEON:
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.MoveToFront();
                guideInterface.ShowNextGuide(this);
                break;
            case TUTORIAL_ID.FRIEND_DUNGEON:
                var guideFInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideFInterface.MoveToFront();
                guideFInterface.ShowNextGuide(this);
                break;
        }
    }

    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_INVITE_DUNGEON_FRIEND:
                //引导点击邀请好友
                var grids = scrollView.GetComponentsInChildren<UIGridItem>(true);
                for (int i = 0; i < grids.Length; i++)
                {
                    if (grids[i].index == 0)
                    {
                        var buttonMessages = grids[i].gameObject.GetComponentsInChildren<UIButtonMessage>(true);
                        for (int j = 0; j < buttonMessages.Length; j++)
                        {
                            if (GeneralUtils.IsStringEqual(buttonMessages[j].functionName, "OnSelectItem"))
                            {
                                var trans = buttonMessages[j].transform;
                                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                                guideInterface.ShowPointer(false, trans.position);
                            }
                        }
                        break;
                    }
                }
                break;
        }
    }

    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_INVITE_DUNGEON_FRIEND:
                // When the step ends, the first cell is selected on the player's behalf, and then
                // the guide advances.
                var grids = scrollView.GetComponentsInChildren<UIGridItem>(true);
                for (int i = 0; i < grids.Length; i++)
                {
                    if (grids[i].index == 0)
                    {
                        grids[i].SetSelected(true);
                        break;
                    }
                }

                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.ShowNextGuide();
                break;
        }
    }

    #endregion
}
