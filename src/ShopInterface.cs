/*
 * Lists the goods of one shop category in a recycled grid. Selecting a tab rebuilds
 * currentShopData (fetched, filtered, sorted by order) and recreates the grid, and
 * OnFillItemGridItem fills each item on demand by index. Other pages drive the shop through
 * events: "Activate.Shop" switches category a frame later and can set items to focus on,
 * "Refresh.Current" rebuilds the data in place, and "Refresh.ShopNew" updates the new-goods
 * markers. As an IGuideObject, it also points at and presses buttons for the shop tutorial.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopInterface : InterfacePage, IGuideObject
{
    public UIGridEx itemGrid;

    public UIScrollViewEx scrollView;

    /// <summary>
    /// Tab i stands for category (SHOP_ITEM_CATEGORY)i, so the order of the tabs must follow the
    /// order of the enum.
    /// </summary>
    public UITabItem[] tabItems;

    /// <summary>
    /// These markers are indexed by category, like tabItems.
    /// </summary>
    public GameObject[] itemNewObjects;

    public Transform coinTransform;

    public GameMoney gameMoney;

    public InterfaceWindow goodsDetailsWindow;

    public InterfaceWindow goodsPromptWindow;

    SHOP_ITEM_CATEGORY currentCategory;

    /// <summary>
    /// The goods shown, in grid order. A grid item's index is an index into this array.
    /// </summary>
    ShopData[] currentShopData;

    /// <summary>
    /// The golden-hand entry with the largest condition2 in the SILVER category. It is set once in
    /// BeforeStart, and FilterOutShopItems falls back to it once the buy count passes every tier.
    /// </summary>
    ShopData lastGoldenHandShopData;

    /// <summary>
    /// IDs set by "Activate.Shop". When the list is not null, the grid scrolls to its first ID and
    /// marks only listed items as available. Hiding the page or the next activation clears it.
    /// </summary>
    List<uint> focusOnIDs;

    /// <summary>
    /// A value taken from "Activate.Shop" and handed unchanged to every grid item.
    /// </summary>
    object userContext;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        itemGrid._GridItemPrefab = "GUI/Widget/ShopItemGridItem";
        // The grid creates its items from this prefab and fills them through this callback.
        itemGrid._OnFillGridItem = OnFillItemGridItem;

        for (int i = 0; i < tabItems.Length; i++)
        {
            tabItems[i].userData = (SHOP_ITEM_CATEGORY)i;
            tabItems[i]._OnTabSelected = OnSelectShop;
        }

        RegisterEventHandler("Activate.Shop", ActivateShop);
        RegisterEventHandler("Activate.GoodsDetails", ActivateGoodsDetails);
        RegisterEventHandler("Activate.GoodsPrompt", ActivateGoodsPrompt);
        RegisterEventHandler("Add.CoinIncrease", AddCoinIncrease);
        RegisterEventHandler("Refresh.Current", RefreshCurrent);
        RegisterEventHandler("Refresh.ShopNew", RefreshShopNew);

        // Collects the golden-hand goods and sorts them by condition2 ascending, keeping the last
        // one. For example, condition2 values 3, 1 and 2 sort to 1, 2, 3, so the tier with 3 is
        // kept. With no golden-hand goods, the field stays unset.
        ShopData[] itemData = TSingleton<DataManager>._Get.GetShopDataByCategory(SHOP_ITEM_CATEGORY.SILVER);
        List<ShopData> goldenHandData = new List<ShopData>();

        for (int i = 0; i < itemData.Length; i++)
            if (itemData[i].goodsType == SHOP_GOODS_TYPE.GOLDEN_HAND)
                goldenHandData.Add(itemData[i]);

        goldenHandData.Sort(new Comparison<ShopData>(SortGoldenHand));

        if (goldenHandData.Count > 0)
            lastGoldenHandShopData = goldenHandData[goldenHandData.Count - 1];
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // Each show starts on the first tab, which runs OnSelectShop and loads its list.
        tabItems[(int)0].SetSelected(true);

        GlobalMonoSingleton<FriendManager>._Get.userData._Records.ValidateShopItemsFree(true, true);

        CheckGuide();
    }

    public override void OnHideInterface()
    {
        tabItems[(int)0].ForceInit(false);
        // Dropping the focus list lets the next visit show every item as available. The guide
        // listener is removed only if GuideInterface is already loaded, so hiding never loads it.
        GeneralUtils.Destroy(ref focusOnIDs);

        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
            guideInterface.RemoveGuideListener(this);
        }
    }

    /// <summary>
    /// Never returns 0, so entries that share a condition2 end up in arbitrary order. Only a tie at
    /// the top value affects which entry is kept.
    /// </summary>
    int SortGoldenHand(ShopData a, ShopData b)
    {
        if (a.condition2 < b.condition2)
            return -1;
        else
            return 1;
    }

    void OnSelectShop(object val)
    {
        currentCategory = (SHOP_ITEM_CATEGORY)val;
        UpdateShopItemList(currentCategory);
    }

    /// <summary>
    /// Destroys the old array and replaces it with fresh, filtered, order-sorted data. Callers must
    /// then recreate or refresh the grid so that item indices match the new array.
    /// </summary>
    void UpdateShopData(SHOP_ITEM_CATEGORY category)
    {
        GeneralUtils.Destroy(ref currentShopData);
        currentShopData = TSingleton<DataManager>._Get.GetShopDataByCategory(category);
        currentShopData = FilterOutShopItems(currentShopData);

        Array.Sort(currentShopData, SortByOrder);
    }

    void UpdateShopItemList(SHOP_ITEM_CATEGORY category)
    {
        UpdateShopData(category);

        // An empty category just recycles the grid, with nothing to scroll to.
        if (currentShopData.Length <= 0)
        {
            itemGrid.Recycle();
            return;
        }

        itemGrid.Create(scrollView, currentShopData.Length);

        // Only the first focus ID is used for scrolling. If that ID is not in this category, the
        // grid does not scroll.
        if (focusOnIDs != null)
        {
            for (int i = 0; i < currentShopData.Length; i++)
            {
                if (currentShopData[i].id == focusOnIDs[0])
                {
                    itemGrid.ScrollTo(i, false);
                    break;
                }
            }
        }
    }

    void OnFillItemGridItem(UIGridItem item)
    {
        // This relies on the grid having been created with currentShopData.Length items.
        ShopData shopData = currentShopData[item.index];
        ShopGridIem shopGridIem = item.GetComponent<ShopGridIem>();
        // Without a focus list, every item is available. With one, only the listed IDs are.
        bool available = (focusOnIDs != null) ? focusOnIDs.Contains((uint)shopData.id) : true;
        shopGridIem.SetShopItem(ref shopData, userContext, available);
    }

    void ActivateShop(HashParameters parameters)
    {
        // A missing category defaults to the current one. Asking for the category already shown is
        // ignored entirely, including any new focus or userContext.
        SHOP_ITEM_CATEGORY category = parameters.Get<SHOP_ITEM_CATEGORY>("category", currentCategory);

        if (category == currentCategory)
            return;

        GeneralUtils.Destroy(ref focusOnIDs);

        userContext = parameters.Get("userContext", null as object);

        // uint.MaxValue means no single focus ID was given, so the "focusOnList" parameter is read
        // instead, and it may be null.
        uint focusOn = parameters.Get("focusOn", uint.MaxValue);

        if (focusOn != uint.MaxValue)
        {
            focusOnIDs = new List<uint>();
            focusOnIDs.Add(focusOn);
        }
        else
        {
            focusOnIDs = parameters.Get("focusOnList", null as List<uint>);
        }

        // Selecting the tab is put off to a later frame by DelayActivate.
        StartCoroutine(DelayActivate(category));
    }

    void ActivateGoodsDetails(HashParameters parameters)
    {
        goodsDetailsWindow.Show(true, parameters);
    }

    void ActivateGoodsPrompt(HashParameters parameters)
    {
        goodsPromptWindow.Show(true, parameters);
    }

    void AddCoinIncrease(HashParameters parameters)
    {
        int count = parameters.Get<int>("count", 0);
        string text = count.ToString();

        // A critical increase gets a fixed extra line put in front of the count.
        if (parameters.Get<bool>("critical", false))
            text = text.Insert(0, "Z\n");

        // The label appears 100 units below and 94 units right of the coin transform, in that
        // transform's local space. The point is turned into world space and then into viewport
        // coordinates for the effect.
        Vector3 pos = coinTransform.TransformPoint(Vector3.down * 100.0f + Vector3.right * 94.0f);

        InterfaceManager.DispatchEvent("Add.LabelEffect", HashParameters.Build(
            new object[] {
            "effect", LABEL_EFFECTS.STYLE_1,
            "text", text,
            "point", rootUICamera.cachedCamera.WorldToViewportPoint(pos)
        }));

        gameMoney.Blink(MONEY_TYPE.MT_SLIVER, 6, 0.8f);
    }

    void RefreshCurrent(HashParameters parameters)
    {
        // Rebuilds the data for the current category and refills the existing grid items without
        // recreating the grid. It then checks free items again.
        UpdateShopData(currentCategory);
        itemGrid.RefreshGridItems();
        GlobalMonoSingleton<FriendManager>._Get.userData._Records.ValidateShopItemsFree(true, false);
    }

    void RefreshShopNew(HashParameters parameters)
    {
        bool newValue = false;
        bool activate = parameters.Get<bool>("activate", false);
        SHOP_ITEM_CATEGORY goodCategory = SHOP_ITEM_CATEGORY.MAX;

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Walks the categories from the last to the first, and only REWARD and RAIDSKEY have their
        // markers set. Because the walk runs downward, goodCategory ends up as the free category
        // with the lower enum value when both are free.
        for (int i = itemNewObjects.Length - 1; i >= 0; i--)
        {
            var catgeory = (SHOP_ITEM_CATEGORY)i;

            switch (catgeory)
            {
                case SHOP_ITEM_CATEGORY.REWARD:
                    {
                        var itemId2 = userData._Records.IsItemID2Free(userData);
                        newValue = itemId2 || userData._Records.IsItemID3Free(userData);

                        if (newValue)
                            goodCategory = catgeory;

                        NGUITools.SetActiveSelf(itemNewObjects[i], newValue);
                    }
                    break;

                case SHOP_ITEM_CATEGORY.RAIDSKEY:
                    {
                        newValue = userData._Records.IsRaidsKeyFree(userData);

                        if (newValue)
                            goodCategory = catgeory;

                        NGUITools.SetActiveSelf(itemNewObjects[i], newValue);
                    }
                    break;
            }
        }

        // Only when "activate" is true does it switch to that category, through ActivateShop,
        // which does nothing if that category is already shown.
        if (goodCategory != SHOP_ITEM_CATEGORY.MAX && activate)
            ActivateShop(HashParameters.Build(new object[] { "category", goodCategory }));
    }

    /// <summary>
    /// Keeps only the one golden-hand entry whose condition2 equals the player's current buy count,
    /// or the one with the highest condition2 once the count passes it; all other goods pass through.
    /// </summary>
    ShopData[] FilterOutShopItems(ShopData[] shopItems)
    {
        List<ShopData> result = new List<ShopData>();

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        for (int i = 0; i < shopItems.Length; i++)
        {
            // Example with tiers whose condition2 is 1, 2 and 3: a buy count of 2 keeps only tier
            // 2, and a buy count of 5 matches none but keeps tier 3 because 5 > 3. A buy count of
            // 0 keeps no golden-hand entry.
            if (shopItems[i].goodsType == SHOP_GOODS_TYPE.GOLDEN_HAND &&
                shopItems[i].condition2 != userData._GoldenHand._BuyCount &&
                !(userData._GoldenHand._BuyCount > lastGoldenHandShopData.condition2 &&
                  shopItems[i].id == lastGoldenHandShopData.id))
                continue;

            result.Add(shopItems[i]);
        }

        return result.ToArray();
    }

    IEnumerator DelayActivate(SHOP_ITEM_CATEGORY category)
    {
        // Yields at the end of each frame until the frame count changes, so the tab is selected in
        // a later frame than the event.
        var current = Time.frameCount;

        for (; ; )
        {
            if (current != Time.frameCount)
                break;

            yield return new WaitForEndOfFrame();
        }

        currentCategory = category;
        // Selecting the tab runs OnSelectShop, which sets currentCategory again and reloads the
        // list.
        tabItems[(int)currentCategory].SetSelected(true);
    }

    /// <summary>
    /// Sorts ascending by order and never returns 0.
    /// </summary>
    static int SortByOrder(ShopData a, ShopData b)
    {
        if (a.order < b.order)
            return -1;
        else
            return 1;
    }

    public void CheckGuide()
    {
        // Does anything only during the SHOP tutorial: it shows the guide and moves it to the next
        // step with this page as the target.
        var tutorialId = CoreContext._Get._TutorialId;

        if (tutorialId != TUTORIAL_ID.SHOP)
            return;

        var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
        guideInterface.Show(true);
        guideInterface.ShowNextGuide(this);
    }

    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_BUY_ACTOR_200:
                // Searches only active grid items and points at the buy button of the one with
                // index 1, which is the second entry in the sorted list.
                var shopGridIems = _CachedGameObject.GetComponentsInChildren<ShopGridIem>(false);

                for (int i = 0; i < shopGridIems.Length; i++)
                {
                    var uIGridItem = shopGridIems[i].GetComponent<UIGridItem>();

                    if (uIGridItem != null && uIGridItem.index == 1)
                    {
                        var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                        guideInterface.ShowPointer(false, shopGridIems[i].buyButton.transform.position);
                        break;
                    }
                }

                break;

            case TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
                // Looks up the button whose handler is "OnReturnToLobby" and points at it.
                var t = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnReturnToLobby", true);
                var guideInterface2 = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface2.ShowPointer(false, t.position);
                break;
        }
    }

    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action1)
        {
            case TUTORIAL_ACTION1.SHOP_END:
                // SHOP_END reports the tutorial as completed, but only if the SHOP tutorial is
                // still the current one.
                if (CoreContext._Get._TutorialId == TUTORIAL_ID.SHOP)
                    CoreContext._Get.SendTutorialCompleted();
                break;
        }

        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_BUY_ACTOR_200:
                var shopGridIems = _CachedGameObject.GetComponentsInChildren<ShopGridIem>(false);

                for (int i = 0; i < shopGridIems.Length; i++)
                {
                    var uIGridItem = shopGridIems[i].GetComponent<UIGridItem>();

                    if (uIGridItem != null && uIGridItem.index == 1)
                    {
                        // At the end of the step, the same index-1 buy button is pressed by
                        // calling its OnClick.
                        UnityUtils.Call(shopGridIems[i].buyButton, "OnClick");
                        break;
                    }
                }
                break;

            case TUTORIAL_ACTION2.CLICK_BACK_BUTTON:
                // The back step leaves the shop directly, without waiting for a press.
                OnReturnToLobby();
                break;
        }
    }
}
