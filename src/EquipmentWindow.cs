/*
 * Shows the selected hero's equipment screen, with two tabs (owned equipment and equipment
 * fragments) that share one grid. Selecting a tab asks the user data for fresh info. Its callback
 * copies the user's equipment into myEquipments and rebuilds the grid. The grid's fill callback
 * then reads either that list or the fragment store by row index, depending on currentFilter. Row
 * actions send equip, discard or exchange requests, and their success handlers update local user
 * data, dispatch refresh events and rebuild the grid. The class also drives the equip tutorial's
 * guide steps, pointing at and clicking one item row and the close button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Context.Item;
using Game.Context;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Utils;


/// <summary>
/// Implements IGuideObject so it can pass itself to the guide interface, which then calls
/// DoGuideStepStart and DoGuideStepEnd on it.
/// </summary>
public class EquipmentWindow : InterfaceWindow, IGuideObject
{
    /// <summary>
    /// Shared by both tabs; its row count and the data behind each row depend on currentFilter.
    /// </summary>
    public UIGridEx itemGrid;
    public UIScrollViewEx scrollView;

    public UILabel equipmentCountLabel;
    public UILabel characterNameLabel;
    public UISprite characterSprite;
    public UISprite qualitySprite;

    /// <summary>
    /// Handed to SetEquipments to show what the selected hero currently has equipped.
    /// </summary>
    public UISprite[] myEquipmentSprites;
    /// <summary>
    /// A tab's position doubles as its FILTER value: BeforeStart stores (FILTER)i as each tab's
    /// userData, so tab 0 is equipment and tab 1 is fragments.
    /// </summary>
    public UITabItem[] tabEquipOrFragments;

    /// <summary>
    /// Holds the item between the click and the server reply, because ReceiveEquipInventory and
    /// ReceiveDiscardEquipInventory get only the message and read the item from here.
    /// </summary>
    private EquipmentDataBase selectedEquipment;
    /// <summary>
    /// Local copy of the user's equipment, refilled by CopyEquipments; equipment-tab rows index
    /// into it, and the tutorial searches it for its target item.
    /// </summary>
    private List<EquipmentDataBase> myEquipments;
    /// <summary>
    /// Set by OnSelectTab and read by the fill, refresh and end-of-grid callbacks to decide which
    /// data source the grid shows.
    /// </summary>
    private FILTER currentFilter;

    /// <summary>
    /// Values match the tab positions in tabEquipOrFragments, so the casts in BeforeStart and
    /// OnSelectTab line up.
    /// </summary>
    enum FILTER
    {
        EQUIPMENT = 0,
        FRAGMENT,
    }

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // The prefab and callbacks must be set before any Create call, since Create builds rows
        // from this prefab and fills them through OnFillGridItem.
        itemGrid._GridItemPrefab = "GUI/Widget/EquipmentGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
        itemGrid._OnEndOfGridItem = OnEndOfGridItem;

        // Created here so the fill callback and the guide steps can read it even before the first
        // refresh has copied anything.
        myEquipments = new List<EquipmentDataBase>();

        for (int i = 0; i < tabEquipOrFragments.Length; i++)
        {
            tabEquipOrFragments[i].userData = (FILTER)i;
            tabEquipOrFragments[i]._OnTabSelected = OnSelectTab;
        }
    }

    public override void OnShowInterface()
    {
        // Show Character Image, Quality Image, Name
        HeroDataBase character = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
        // Display data (atlas, sprite, quality, name) comes from the static _ActorData of the hero
        // held in the embattle interface's "selectedActor" variable.
        ActorData character_data = character._ActorData;
        Interface.ChangeSprite(characterSprite, character_data.RoleUIAtlas, character_data.RoleUISprite);
        GameLayerInterface.SetHeroQualitySprite(qualitySprite, character_data.RoleQuality);
        GameLayerInterface.SetLabelText(characterNameLabel, character_data.RoleName);

        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        /** Refresh to the first time. */
        tabEquipOrFragments[0].SetSelected(true);
    }

    public override void OnHideInterface()
    {
        // Resets tab 0 through ForceInit(false) before hiding, as the counterpart of the
        // SetSelected(true) call in OnShowInterface.
        tabEquipOrFragments[0].ForceInit(false);
        base.OnHideInterface();

        // Checked first so the guide interface is only reached when it is loaded.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
            guide.RemoveGuideListener(this);
        }
    }

    void OnSelectTab(object val)
    {
        // val is the tab's userData, a boxed FILTER; the runtime allows unboxing an int-based enum
        // as int, and the result is cast back to FILTER.
        this.currentFilter = (FILTER)(int)val;

        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        // The equipment case refreshes after the server reports equipment info, and every other
        // filter falls to default and requests fragments.
        switch (this.currentFilter)
        {
            case FILTER.EQUIPMENT:
            {
                // Read before the request, so the callback uses the hero that was selected when
                // the tab was clicked.
                HeroDataBase character = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
                user._MyEquipments.RequestEquipmentInfo
                (
                    delegate(int extendCount) 
                    {
                        SetEquipment(character);
                        RefreshEquipments();
                        // CheckGuide comes after the refresh, so any guide step it starts sees the
                        // rebuilt myEquipments and grid.
                        CheckGuide();
                    }
                );
                break;
            }
            default:
            {
                // The fragment tab only rebuilds the grid; the equipped-slot sprites are left as
                // they are.
                user._MyFragments.RequestFragments
                (
                    delegate()
                    {
                        RefreshEquipments();
                    }
                );
                break;
            }
        }
    }

    /// <summary>
    /// Gathers the user's equipment into a temporary list, then copies it into myEquipments through
    /// the two-list CopyEquipments overload.
    /// </summary>
    void CopyEquipments()
    {
        List<EquipmentDataBase> equipmentList = new List<EquipmentDataBase>();
        GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments.CopyEquipments(equipmentList);
        CopyEquipments(equipmentList, myEquipments);
    }

    void RefreshEquipments()
    {
        // Recopies on both tabs, so myEquipments stays current for equipment rows and for the
        // tutorial search.
        CopyEquipments();

        // A filter with no case keeps count at 0, which builds an empty grid.
        int count = 0;
        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        switch (this.currentFilter)
        {
            case FILTER.EQUIPMENT:
            {
                count = myEquipments.Count;
                break;
            }
            case FILTER.FRAGMENT:
            {
                count = user._MyFragments._EquipFragmentsCount;
                break;
            }
        }
        // Rebuilds the grid with count rows; each row gets its content through OnFillGridItem.
        itemGrid.Create(scrollView, count);

        RefreshEquipmentCount();
    }

    void RefreshEquipmentCount()
    {
        // Formats the store's item count and the user's limit into the UI_EQUIPMENT_COUNT
        // template; for example, 12 items and a limit of 40 pass 12 and 40.
        GameLayerInterface.SetLabelText(equipmentCountLabel, string.Format(Localization.Localize("UI_EQUIPMENT_COUNT"), GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments._Count, GlobalMonoSingleton<FriendManager>._Get.userData._MaxEquipmentsCount));
    }

    void SetEquipment(HeroDataBase character)
    {
        // Updates myEquipmentSprites to show the items the given hero has equipped.
        SetEquipments(GlobalMonoSingleton<FriendManager>._Get.userData, myEquipmentSprites, character);
    }

    /// <summary>
    /// Buys a larger equipment limit for 50 gold. With less gold it offers to open the shop on its
    /// diamond category instead. Otherwise it confirms the price and sends the expand request,
    /// which ReceiveExpandEquipment handles.
    /// </summary>
    void OnBuyMaxEquipmentCount()
    {
        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        uint haveGold = user.GetMoney(MONEY_TYPE.MT_GOLD);

        // show shop window if gold is not enough
        if (haveGold < 50u)
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_SHOP_DIAMOND_UNS"), MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
            {
                if (result)
                {
                    InterfaceManager.ToggleInterface<ShopInterface>(true);
                    InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build("category", SHOP_ITEM_CATEGORY.DIAMOND));
                }
                return true;
            });
            return;
        }

        string message = string.Format(Localization.Localize("UI_EQUIPMENT_EXPAND_COST"), 50);
        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(message, MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
        {
            if (result)
            {
                // Nothing changes locally until the server replies; ReceiveExpandEquipment then
                // applies the new limit.
                TSingleton<DataCommunicationManager>._Get.SendExpandEquipment(HashParameters.Build("onSuccess", new System.Action<Hashtable>(ReceiveExpandEquipment)));
            }

            return true;
        });
    }

    /// <summary>
    /// Called for each grid row, where item.index is the row's position in the current tab's data.
    /// Handlers and userData are assigned on every fill, so a row always carries the handlers for
    /// the tab it is shown in.
    /// </summary>
    void OnFillGridItem(UIGridItem item)
    {
        ItemDataBase itemData = null;
        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;

        EquipmentGridItem equipmentGridItem = item.GetComponent<EquipmentGridItem>();
        switch (this.currentFilter)
        {
            case FILTER.EQUIPMENT:
            {
                itemData = myEquipments[item.index] as ItemDataBase;

                item._OnSelect = OnEquip;
                // Only equipment rows get a remove handler; fragment rows get just a select
                // handler that exchanges.
                item._OnRemove = OnDiscard;
                item.userData = itemData;
                break;
            }
            case FILTER.FRAGMENT:
            {
                // Fragment rows index the user's equipment-type fragments, whose count set the row
                // total in RefreshEquipments.
                itemData = user._MyFragments.GetFragmentByIndex(Game.Context.Item.FRAGMENT_TYPE.EQUIPMENT, item.index);
                item._OnSelect = OnExchange;

                item.userData = itemData;
                break;
            }
        }

        // The row's visuals are set from itemData the same way for both tabs, since equipment and
        // fragments both come through as ItemDataBase.
        equipmentGridItem.SetEquipmentItem(itemData);
    }

    /// <summary>
    /// Called when the grid is scrolled to its end. If the server reports extra equipment while the
    /// equipment tab is shown, the list is recopied before the grid grows by that many rows, so the
    /// new rows index valid entries.
    /// </summary>
    void OnEndOfGridItem(int count)
    {
        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;

        // request server count
        user._MyEquipments.RequestEquipmentInfo
        (
            (int extendCount) =>
            {
                // Both checks matter: a zero count needs no new rows, and if the user switched to
                // the fragment tab while the request was pending, extending would add equipment
                // rows to the fragment grid.
                if (extendCount > 0 && FILTER.EQUIPMENT == this.currentFilter)
                {
                    CopyEquipments();
                    itemGrid.Extends(extendCount);
                }
            }
        );
    }


    /// <summary>
    /// Equips the clicked item on the selected hero. If that hero already has an item in the same
    /// slot type, a confirmation box is shown first; either path sends the same request, and its
    /// success runs ReceiveEquipInventory.
    /// </summary>
    void OnEquip(object val)
    {
        this.selectedEquipment = val as EquipmentDataBase;
        GeneralUtils.Assert(null != this.selectedEquipment);

        HeroDataBase character_data = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
        GeneralUtils.Assert(null != character_data);

        // The static equip data, looked up by the item's _ID, supplies the slotType used for the
        // occupied-slot check.
        EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(this.selectedEquipment._ID);
        if (GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments.ContainsInventory(character_data._UniqueID, equipData.slotType))
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EQUIPMENT_PROMPT"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
            {
                if (result)
                {
                    TSingleton<DataCommunicationManager>._Get.SendEquipInventory(HashParameters.Build("equipTarget", character_data._UniqueID, "equipUniqueID", this.selectedEquipment._UniqueID, "onSuccess", new System.Action<Hashtable>(ReceiveEquipInventory)));
                }

                return true;
            });
        }
        else
        {
            TSingleton<DataCommunicationManager>._Get.SendEquipInventory(HashParameters.Build("equipTarget", character_data._UniqueID, "equipUniqueID", this.selectedEquipment._UniqueID, "onSuccess", new System.Action<Hashtable>(ReceiveEquipInventory)));
        }
    }

    void OnDiscard(object val)
    {
        // Stored before the confirmation box so the box callback and ReceiveDiscardEquipInventory
        // act on this item.
        this.selectedEquipment = val as EquipmentDataBase;
        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EQUIPMENT_PROMPT2"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
        {
            if (result)
            {
                TSingleton<DataCommunicationManager>._Get.SendDiscardInventory(HashParameters.Build("equipUniqueID", this.selectedEquipment._UniqueID, "onSuccess", new System.Action<Hashtable>(ReceiveDiscardEquipInventory)));
            }

            return true;
        });
    }

    /// <summary>
    /// Turns fragments into an item once the owned count reaches the required count; for example, 8
    /// of 10 shows an error and sends nothing, while 10 of 10 sends the exchange request.
    /// </summary>
    void OnExchange(object val)
    {
        FragmentDataBase fragmentData = val as FragmentDataBase;
        if (fragmentData._Count < fragmentData._NeedCount)
        {
            // doesnt have enough piece
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_ITEMPIECE_NUM"), MESSAGE_BOX_TYPE.OK);
            return;
        }

        TSingleton<DataCommunicationManager>._Get.SendExchangeItem
        (
            HashParameters.Build
            (
                "fragmentID", fragmentData._UniqueID,
                "onSuccess", new System.Action<Hashtable>
                (
                    (Hashtable message) =>
                    {
                        Hashtable data = HashParameters.Get(message, "data", (Hashtable)null);
                        if(null != data)
                        {
                            UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
                            // When the reply carries a new piece of equipment, it is added to the
                            // local store so the equipment tab and count include it.
                            if (data.ContainsKey("EquipMent"))
                            {
                                Hashtable equipData = HashParameters.Get(data, "EquipMent", null as Hashtable);
                                user._MyEquipments.ReadOneEquipmentInfo(equipData);
                            }
                            // Because this callback is run before server process finished

                            DelayAction
                            (
                                () =>
                                {
                                    // Refreshes with the current fragment count, so the rows pick
                                    // up the reduced or removed fragments.
                                    itemGrid.RefreshGridItems(user._MyFragments._EquipFragmentsCount);
                                }
                            );
                        }
                    }
                )
            )
        );
    }

    /// <summary>
    /// A reply without a data table changes nothing. CurLimit falls back to the old limit, so a
    /// reply missing it leaves the limit as it was.
    /// </summary>
    void ReceiveExpandEquipment(Hashtable message)
    {
        Hashtable data = HashParameters.Get(message, "data", (Hashtable)null);
        if(null == data)
        {
            return;
        }

        // A missing ExpandType defaults to MAX, which fails the assert below.
        LIMIT_EXPAND_TYPE expandType = (LIMIT_EXPAND_TYPE)HashParameters.Get(data, "ExpandType", (byte)LIMIT_EXPAND_TYPE.MAX);
        GeneralUtils.Assert(LIMIT_EXPAND_TYPE.EQUIPMENT == expandType);

        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        int oldLimit = user._MaxEquipmentsCount;
        user._MaxEquipmentsCount = HashParameters.Get(data, "CurLimit", oldLimit);

        RefreshEquipmentCount();
    }

    /// <summary>
    /// Applies a successful equip locally, using the hero from "selectedActor" and
    /// selectedEquipment. It then tells other interfaces through events and rebuilds the grid and
    /// the equipped-slot sprites.
    /// </summary>
    void ReceiveEquipInventory(Hashtable message)
    {
        HeroDataBase character = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
        GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments.PerformEquip(character._UniqueID, this.selectedEquipment);

        // These events let other open interfaces update their equipment displays, since this
        // window only rebuilds its own.
        InterfaceManager.DispatchEvent("Refresh.Equipments");
        InterfaceManager.DispatchEvent("Refresh.Equipped");
        RefreshEquipments();

        SetEquipment(character);

        /// Trigger tutorial
        var coreContext = TSingleton<CoreContext>._Get;
        // Equipping during the EQUIP tutorial completes it and moves the guide straight to the
        // next tutorial (COMPOSITE) from its first step.
        if(TUTORIAL_ID.EQUIP == coreContext._TutorialId)
        {
            coreContext.SendTutorialCompleted();

            var guide = InterfaceManager.GetInterface<GuideInterface>();
            guide.MoveToFront();
            guide.ShowGuideFromIndex(this);
        }
    }

    void ReceiveDiscardEquipInventory(Hashtable message)
    {
        // Removes the item locally only after the server has accepted the discard.
        GlobalMonoSingleton<FriendManager>._Get.userData._MyEquipments.DiscardInventory(this.selectedEquipment._UniqueID, true);

        HeroDataBase character = InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor") as HeroDataBase;
        GeneralUtils.Assert(null != character);

        InterfaceManager.DispatchEvent("Refresh.Equipped");
        RefreshEquipments();
    }

    /// <summary>
    /// Advances the guide by one step only while the EQUIP tutorial is active; other tutorials are
    /// left untouched.
    /// </summary>
    public void CheckGuide()
    {
        switch (TSingleton<CoreContext>._Get._TutorialId)
        {
            case TUTORIAL_ID.EQUIP:
            {
                var guide = InterfaceManager.GetInterface<GuideInterface>();
                guide.MoveToFront();
                guide.ShowNextGuide(this);
                break;
            }
        }
    }

    /// <summary>
    /// The tutorial targets the item whose _ID is 7. If it is missing or its button isn't found,
    /// the EQUIP tutorial is completed and the guide skips to the next tutorial so it doesn't stall.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        switch(step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_EQUIP_ITEM:
            {
                bool findEquip = false;
                if (myEquipments.Count > 0)
                {
                    int index = -1;
                    // FindIndex returns -1 when no item matches, which the next check treats as
                    // not found.
                    index = myEquipments.FindIndex((equipData) => (7u == equipData._ID));
                    if (-1 != index)
                    {
                        // Scrolls to the row before searching, because rows are matched by their
                        // index field among the grid's child rows.
                        itemGrid.ScrollTo(index, true);

                        // Passing true includes inactive children in the search.
                        var grids = itemGrid.GetComponentsInChildren<UIGridItem>(true);
                        for(int i = 0; i < grids.Length; ++i)
                        {
                            UIGridItem grid = grids[i];
                            if (index == grid.index)
                            {
                                var msgs = grid.GetComponentsInChildren<UIButtonMessage>(true);
                                for(int j = 0; j < msgs.Length; ++j)
                                {
                                    // The pointer targets the row's button that sends
                                    // OnSelectItem, the same button a player would tap to equip.
                                    if(GeneralUtils.IsStringEqual("OnSelectItem", msgs[j].functionName))
                                    {
                                        var target = msgs[j].transform;
                                        var guide = InterfaceManager.GetInterface<GuideInterface>();
                                        guide.ShowPointer(false, target.position);
                                        findEquip = true;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }

                if(!findEquip)
                {
                    TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    var guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.MoveToFront();
                    guide.ShowGuideFromIndex(this);
                }
                break;
            }

            case TUTORIAL_ACTION2.CLICK_CLOSE_EQUIP_BUTTON:
            {
                // The close button is found as the button among this window's children that sends
                // OnClose.
                var msgs = _CachedGameObject.GetComponentsInChildren<UIButtonMessage>(true);
                for(int i = 0; i < msgs.Length; ++i)
                {
                    if(GeneralUtils.IsStringEqual("OnClose", msgs[i].functionName))
                    {
                        var target = msgs[i].transform;
                        var guide = InterfaceManager.GetInterface<GuideInterface>();
                        guide.ShowPointer(false, target.position);
                        break;
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// Runs when a guide step finishes. EQUIP_END in action1 completes the EQUIP tutorial if it is
    /// still current. action2 then performs the action the step pointed at: clicking the item row
    /// or closing the window.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch(step.action1)
        {
            case TUTORIAL_ACTION1.EQUIP_END:
            {
                if(TUTORIAL_ID.EQUIP == TSingleton<CoreContext>._Get._TutorialId)
                {
                    var coreContext = TSingleton<CoreContext>._Get;
                    coreContext.SendTutorialCompleted();
                }
                break;
            }
        }

        switch(step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_EQUIP_ITEM:
            {
                // Simulates the click the pointer asked for. No -1 check is made here;
                // DoGuideStepStart already skipped to the next tutorial when the item was missing.
                int index = myEquipments.FindIndex((equipData) => (7u == equipData._ID));
                itemGrid.ScrollTo(index, true);

                var grids = itemGrid.GetComponentsInChildren<UIGridItem>(true);
                for (int i = 0; i < grids.Length; ++i)
                {
                    UIGridItem grid = grids[i];
                    if (index == grid.index)
                    {
                        var msgs = grid.GetComponentsInChildren<UIButtonMessage>(true);
                        for (int j = 0; j < msgs.Length; ++j)
                        {
                            if (GeneralUtils.IsStringEqual("OnSelectItem", msgs[j].functionName))
                            {
                                // Calls OnClick on the button's GameObject so the row reacts as if
                                // the player had tapped it.
                                UnityUtils.Call(msgs[j].gameObject, "OnClick");
                                break;
                            }
                        }
                        break;
                    }
                }
                break;
            }

            case TUTORIAL_ACTION2.CLICK_CLOSE_EQUIP_BUTTON:
            {
                // Hides this window first, then lets the embattle character window continue the
                // guide if it is active.
                Show(false);

                EmbattleCharacterWindow characterWindow = GlobalMonoSingleton<InterfaceManager>._Get.GetComponentInChildren<EmbattleCharacterWindow>();
                if (characterWindow.IsActive())
                {
                    characterWindow.CheckGuide();
                }
                break;
            }
        }
    }
}
