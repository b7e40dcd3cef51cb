/*
 * Drives one cell of the shop list. SetShopItem fills it from a ShopData, and DealSpecialItem
 * decides per goods type between price, free badge, countdown, VIP expiry or level-card counts.
 * OnBuyItem sends real-money goods to the platform SDK. Other goods pass special-limit checks, a
 * balance check and a confirmation before SendBuyItem. ReceiveBuyItem hands the server reply to a
 * Process method chosen by the cell's goods type; these write results into the shared UserData and
 * mostly dispatch "Refresh.Current" so the shop redraws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class ShopGridIem : MonoExtension
{
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel moneyLabel;
    public UILabel infoLabel;
    public UILabel nextFreeTimeLabel;

    public UISprite itemSprite;
    public UISprite moneyTypeSprite;
    public GameObject buyButton;
    public GameObject detailObject;
    public GameObject maskObject;
    public GameObject priceObject;
    public GameObject freeObject;

    /// <summary>
    /// The item this cell shows; purchase reply handlers read this field when the reply arrives,
    /// not when the buy was clicked.
    /// </summary>
    ShopData shopItem;
    /// <summary>
    /// Caller-supplied context; only the LVUP_CARD branch of DealSpecialItem uses it, and only when
    /// it is a HeroDataBase.
    /// </summary>
    object userContext;

    protected override void OnRelease()
    {
        // The name-based stop matches the string-based StartCoroutine calls in DealSpecialItem, so
        // a running countdown ends with the cell.
        StopCoroutine("UpdatePerSecondRoutine");

        base.OnRelease();
    }

    private IEnumerator UpdatePerSecondRoutine(uint seconds)
    {
        // Counts down inclusively to 0 with one label update per second. A start of 2 shows 2, 1,
        // 0 over about three seconds, then refreshes; a start of 0 shows once and never refreshes.
        int currentSeconds = (int)seconds;
        while (currentSeconds >= 0)
        {
            string freeTip = GeneralUtils.HourMinuteSecFromSeconds(currentSeconds, Localization.Localize("UI_SHOP_NEXT_FREE_TIME"));
            GameLayerInterface.SetLabelText(nextFreeTimeLabel, freeTip);

            yield return new WaitForSeconds(1);
            currentSeconds--;
        }
        // Only a real countdown dispatches "Refresh.Current", so the shop is redrawn once the wait
        // has run out.
        if (seconds > 0)
        {
            InterfaceManager.DispatchEvent("Refresh.Current");
        }
    }

    /// <summary>
    /// 设置商品
    /// </summary>
    public void SetShopItem(ref ShopData shopData, object obj, bool highLight)
    {
        shopItem = shopData;
        // While the SHOP tutorial plays, item 2 is shown and bought as shop data 51 instead.
        if (TSingleton<CoreContext>._Get.IsTutorialPlaying(TUTORIAL_ID.SHOP) && shopItem.id == 2) shopItem = TSingleton<DataManager>._Get.GetShopData(51);
        userContext = obj;
        GameLayerInterface.SetLabelText(nameLabel, shopItem.name);
        GameLayerInterface.SetLabelText(descLabel, shopItem.desc);
        GameLayerInterface.SetLabelText(moneyLabel, shopItem.moneyValue.ToString());
        GameLayerInterface.SetMoneySprite(moneyTypeSprite, shopItem.moneyType);
        Interface.ChangeSprite(itemSprite, shopItem.atlasName, shopItem.spriteName);
        // Runs after the base labels because the VIP branch overwrites descLabel and every branch
        // resets the price, free and timer toggles.
        DealSpecialItem(ref shopItem);

        itemSprite.MakePixelPerfect();
        // The mask covers cells that are not highlighted, and the detail button appears only for
        // VIP goods.
        NGUITools.SetActiveSelf(maskObject, !highLight);
        NGUITools.SetActiveSelf(detailObject, shopItem.goodsType == SHOP_GOODS_TYPE.VIP);
        NGUITools.SetActiveSelf(infoLabel.cachedGameObject, false);
    }

    // 显示详情
    private void OnGoodsDetails()
    {
        InterfaceManager.DispatchEvent("Activate.GoodsDetails", HashParameters.Build(
            "item", shopItem
        ));
    }

    private void OnBuyItem()
    {
        MessageInterface message = InterfaceManager.GetInterface<MessageInterface>();

        // Real-money goods skip every check below. The SDK handles payment, and only a true
        // "result" triggers a server refresh whose success goes to OnPayValidateSuccess.
        if (shopItem.moneyType == SHOP_MONEY_TYPE.RMB)
        {
            PlatformManager._SDK.Pay(shopItem.name, shopItem.id,
                shopItem.moneyValue, (param) =>
                {
                    bool result = param.Get<bool>("result", false);
                    
                    if (result)
                    {
                        TSingleton<DataCommunicationManager>._Get.SendPayRefresh(HashParameters.Build(
                            "onSuccess", (System.Action<System.Collections.Hashtable>)OnPayValidateSuccess,
                            "onFailed", (System.Action<System.Collections.Hashtable>)OnPayValidateFailed));
                    }
                }
            );
            return;
        }

        // Special limits run before the balance check, so a blocked golden hand or full key stock
        // shows its own message instead of a money one.
        if (!CheckSpecialItemSatisfy(ref shopItem))
        {
            return;
        }
        bool enoughMoney = CheckMoneySatisfy(ref shopItem);

        if (!enoughMoney)
        {
            bool showDialog = false;
            string dlgMsg = string.Empty;
            // DIAMOND is only a default; each branch that shows the dialog sets its own target.
            SHOP_ITEM_CATEGORY targetCategory  = SHOP_ITEM_CATEGORY.DIAMOND;

            switch (shopItem.moneyType)
            {
                // Friend points get a plain OK notice with no offer to open a shop category.
                case SHOP_MONEY_TYPE.FRIENDPOINT:
                    message.ShowMessageBox(Localization.Localize("UI_SHOP_FRIEND_UNS"), MESSAGE_BOX_TYPE.OK);
                    break;
                case SHOP_MONEY_TYPE.DIAMOND:
                    dlgMsg = Localization.Localize("UI_SHOP_DIAMOND_UNS");
                    targetCategory = SHOP_ITEM_CATEGORY.DIAMOND;
                    showDialog = true;
                    break;
                case SHOP_MONEY_TYPE.COIN:
                    dlgMsg = Localization.Localize("UI_SHOP_COIN_UNS");
                    targetCategory = SHOP_ITEM_CATEGORY.SILVER;
                    showDialog = true;
                    break;
                case SHOP_MONEY_TYPE.HONOR:
                    dlgMsg = Localization.Localize("UI_SHOP_HONOR_UNS");
                    targetCategory = SHOP_ITEM_CATEGORY.HONOR;
                    showDialog = true;
                    break;
            }

            if (showDialog)
            {
                message.ShowMessageBox(dlgMsg, MESSAGE_BOX_TYPE.OKCANCEL, result =>
                {
                    if (result)
                    {
                        // Confirming reopens the shop on targetCategory; a COIN shortfall, for
                        // example, leads to the SILVER category.
                        InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(
                            "category", targetCategory
                        ));
                    }
                    return true;
                });
            }
            return;
        }

        message.ShowMessageBox(string.Format(Localization.Localize("UI_SHOP_SURE_BUY"), shopItem.name),
            MESSAGE_BOX_TYPE.OKCANCEL, result =>
            {
                if (result)
                {
                    // itemID is taken when the player confirms, while ReceiveBuyItem later reads
                    // shopItem as it is then.
                    int itemID = shopItem.id;
                    TSingleton<DataCommunicationManager>._Get.SendBuyItem(HashParameters.Build(
                        "itemID", itemID,
                        "onSuccess", (System.Action<System.Collections.Hashtable>)ReceiveBuyItem
                    ));
                }
                return true;
            }
        );
    }

    private void DealSpecialItem(ref ShopData shopData)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Resets to the paid look and stops any countdown first, since SetShopItem may run again
        // on the same cell and an earlier item's timer must not keep writing.
        NGUITools.SetActiveSelf(priceObject, true);
        NGUITools.SetActiveSelf(freeObject, false);
        NGUITools.SetActiveSelf(nextFreeTimeLabel.cachedGameObject, false);

        StopCoroutine("UpdatePerSecondRoutine");

        switch (shopData.goodsType)
        {
            case SHOP_GOODS_TYPE.RAIDS_KEY:
                if (shopData.condition1 == 0)
                {
                    bool isFree = IsCurrentFree(ref shopData);

                    uint seconds = 0;
                    if (!isFree)
                    {
                        // Time left until the next boundary of a day shifted by 28800 seconds. For
                        // example, _ClientTime 100000 gives 128800 % 86400 = 42400, so the
                        // countdown starts at 44000 seconds.
                        uint hms = (userData._ClientTime + 28800) % 86400;
                        seconds = 86400 - hms;

                        StartCoroutine("UpdatePerSecondRoutine", seconds);
                    }

                    DealFreeItem(isFree);
                }
                break;

            case SHOP_GOODS_TYPE.VIP:
                // Id 16 reads the second VIP card, and every other VIP item reads the first.
                VIPCardItem vipCard = userData._VIPCards[0];
                if (shopData.id == 16)
                    vipCard = userData._VIPCards[1];

                if (vipCard._ExpireTime > 0)
                {
                    System.DateTime dtm = System.DateTime.Now;
                    // _ExpireTime is treated as seconds from now, and desc as a localization key
                    // whose format takes year, month and day.
                    dtm = dtm.Add(System.TimeSpan.FromSeconds(vipCard._ExpireTime));

                    string vipInfo = string.Format(Localization.Localize(shopData.desc), dtm.Year, dtm.Month, dtm.Day);
                    GameLayerInterface.SetLabelText(descLabel, vipInfo);
                }
                else
                {
                    // Without an active card the description shows "---" instead of the desc text.
                    GameLayerInterface.SetLabelText(descLabel, "---");
                }

                break;

            case SHOP_GOODS_TYPE.RANDOM_HERO:
                if (shopData.id == 2) // 道具商店免费扭蛋
                {
                    bool isFree = IsCurrentFree(ref shopData);

                    uint seconds = 0;
                    if (!isFree)
                    {
                        // Remaining wait is the cooldown minus the time since the last free use
                        // stored in _FreeGGT. A 600-second cooldown with 200 seconds elapsed
                        // counts down from 400; id 3 below does the same with _FreeGST.
                        seconds = Constant._BuyItemID2_CoolTime - (userData._ClientTime - userData._Records._FreeGGT);
                        StartCoroutine("UpdatePerSecondRoutine", seconds);
                    }

                    DealFreeItem(isFree);
                }
                else if (shopData.id == 3) // 中间扭蛋
                {
                    bool isFree = IsCurrentFree(ref shopData);

                    uint seconds = 0;
                    if (!isFree)
                    {
                        seconds = Constant._BuyItemID3_CoolTime - (userData._ClientTime - userData._Records._FreeGST);
                        StartCoroutine("UpdatePerSecondRoutine", seconds);
                    }

                    DealFreeItem(isFree);
                }
                break;

            case SHOP_GOODS_TYPE.LVUP_CARD:
                // Only when the context is a hero: the timer label is reused to show owned cards
                // of the matching kind against the number needed for that hero's quality and
                // level.
                HeroDataBase hero = userContext as HeroDataBase;
                if (hero != null)
                {
                    NGUITools.SetActiveSelf(nextFreeTimeLabel.cachedGameObject, true);

                    MONEY_TYPE moneyType = MONEY_TYPE.MT_JUNIOR_CARD;

                    // condition2 picks the card kind: 2 medium, 3 senior, anything else junior.
                    if (shopData.condition2 == 2)
                    {
                        moneyType = MONEY_TYPE.MT_MEDIUM_CARD;
                    }
                    else if (shopData.condition2 == 3)
                    {
                        moneyType = MONEY_TYPE.MT_SENIOR_CARD;
                    }
                    uint cardNumSale = GlobalMonoSingleton<FriendManager>._Get.userData.GetMoney(moneyType);
                    CardData cardData = TSingleton<DataManager>._Get.GetCardData(hero._ActorData.RoleQuality, (int)hero._Level);

                    GameLayerInterface.SetLabelText(nextFreeTimeLabel, string.Format(Localization.Localize("UI_SHOP_LVCARD_TIP"), cardNumSale, cardData.needNum));
                }
                break;

            default:
                // Other goods still get the free badge when free, but never the countdown label.
                DealFreeItem(IsCurrentFree(ref shopData), false);
                break;
        }
    }

    private void DealFreeItem(bool isFree, bool handleNextFree=true)
    {
        // The countdown label shows only while the item is not free and the caller asks for it,
        // which the default does.
        NGUITools.SetActiveSelf(priceObject, !isFree);
        NGUITools.SetActiveSelf(freeObject, isFree);
        NGUITools.SetActiveSelf(nextFreeTimeLabel.cachedGameObject, handleNextFree && !isFree);
    }

    private bool CheckSpecialItemSatisfy(ref ShopData shopItem)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        switch (shopItem.goodsType)
        {
            case SHOP_GOODS_TYPE.RAIDS_KEY:
                if (shopItem.condition1 == 0)
                {
                    // A full key stock blocks buying a key with condition1 0; IsCurrentFree and
                    // ProcessRaidsKey use the same condition1 test.
                    if (userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY) >= Constant._Max_RaidsKey)
                    {
                        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_FULL_KEY"), MESSAGE_BOX_TYPE.OK);

                        return false;
                    }
                }
                break;

            case SHOP_GOODS_TYPE.GOLDEN_HAND:
                bool isVip = userData.IsVIP();
                // Limits match counts exactly: non-VIP at 2 buys, extreme VIP at 10, other
                // advanced VIP at 5. The non-VIP and advanced prompts offer to open the diamond
                // shop focused on items 15 and 16, or on 16 alone.
                if (!isVip
                    && userData._GoldenHand._BuyCount == 2)
                {
                        InterfaceManager.GetInterface<MessageInterface>()
                            .ShowMessageBox(Localization.Localize("UI_SHOP_GLDHAND_BUYVIP1"),
                            MESSAGE_BOX_TYPE.OKCANCEL,
                            result =>
                            {
                                if (result)
                                {
                                    List<uint> goodsList = new List<uint>();
                                    goodsList.Add(15);
                                    goodsList.Add(16);
                                    InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(
                                        "category", SHOP_ITEM_CATEGORY.DIAMOND,
                                        "focusOnList", goodsList
                                    ));
                                }
                                return true;
                            });
                    return false;
                }
                if (userData.IsExtremeVIP())
                {
                    if (userData._GoldenHand._BuyCount == 10)
                    {
                        // An extreme VIP at 10 buys gets only an OK notice, with no shop offer.
                        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_MAXSILVERHAND"), MESSAGE_BOX_TYPE.OK, result =>
                            {
                                return true;
                            });
                        return false;
                    }
                }
                else if (userData.IsAdvancedVIP()
                    && userData._GoldenHand._BuyCount == 5)
                {
                    InterfaceManager.GetInterface<MessageInterface>()
                        .ShowMessageBox(Localization.Localize("UI_SHOP_GLDHAND_BUYVIP2"),
                        MESSAGE_BOX_TYPE.OKCANCEL, 
                        result =>
                        {
                            if (result)
                            {
                                InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(
                                   "category", SHOP_ITEM_CATEGORY.DIAMOND,
                                   "focusOn",  (uint)16
                                ));
                            }
                            return true;
                        });
                    return false;
                }
                break;
        }

        return true;
    }

    private bool CheckMoneySatisfy(ref ShopData shopItem)
    {
        bool enoughMoney = true;
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Free items pass whatever the balance, so a free pull or key can be taken with zero
        // currency.
        if (IsCurrentFree(ref shopItem))
            return true;

        switch (shopItem.moneyType)
        {
            case SHOP_MONEY_TYPE.COIN:
                enoughMoney = userData.GetMoney(MONEY_TYPE.MT_SLIVER) >= shopItem.moneyValue;
                break;
            case SHOP_MONEY_TYPE.DIAMOND:
                enoughMoney = userData.GetMoney(MONEY_TYPE.MT_GOLD) >= shopItem.moneyValue;
                break;
            case SHOP_MONEY_TYPE.FRIENDPOINT:
                enoughMoney = userData.GetMoney(MONEY_TYPE.MT_FRIEND) >= shopItem.moneyValue;
                break;
            case SHOP_MONEY_TYPE.HONOR:
                enoughMoney = userData.GetMoney(MONEY_TYPE.MT_HONOR) >= shopItem.moneyValue;
                break;
            // RMB never counts as affordable here, and OnBuyItem routes it to the SDK before this
            // check. Money types not listed stay true.
            case SHOP_MONEY_TYPE.RMB:
                enoughMoney = false;
                break;
        }
        return enoughMoney;
    }

    private bool IsCurrentFree(ref ShopData shopItem)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Price 0 is always free. RAIDS_KEY with condition1 0 is decided by IsRaidsKeyFree alone.
        // Other goods fall through to the id checks, where only ids 2 and 3 can be free.
        if (shopItem.moneyValue == 0)
        {
            return true;
        }

        switch (shopItem.goodsType)
        {
            case SHOP_GOODS_TYPE.RAIDS_KEY:
                if (shopItem.condition1 == 0)
                {
                    return userData._Records.IsRaidsKeyFree(userData);
                }
                break;
        }
        switch (shopItem.id)
        {
            case 2:
                return userData._Records.IsItemID2Free(userData);
            case 3:
                return userData._Records.IsItemID3Free(userData);
            default:
                return false;
        }
    }

    private void ReceiveBuyItem(System.Collections.Hashtable message)
    {
        System.Collections.Hashtable user = HashParameters.Get<System.Collections.Hashtable>(message, "data");

        // Dispatches on the cell's shopItem at reply time; goods types without a handler are only
        // logged.
        switch (shopItem.goodsType)
        {
            case SHOP_GOODS_TYPE.RANDOM_HERO:
                ProcessRandomHero(user);
                break;

            case SHOP_GOODS_TYPE.RANDOM_EQUIPMENT:
                ProcessRandomEquipment(user);
                break;

            case SHOP_GOODS_TYPE.RAIDS_KEY:
                ProcessRaidsKey(user);
                break;

            case SHOP_GOODS_TYPE.EXP_SOLUTION:
                ProcessExpSolution(user);
                break;

            case SHOP_GOODS_TYPE.VIP:
                ProcessVIPCard(user);
                break;

            case SHOP_GOODS_TYPE.LVUP_CARD:
                ProcessLevelUpCard(user);
                break;

            case SHOP_GOODS_TYPE.GOLDEN_HAND:
                ProcessGoldenHand(user);
                break;

            case SHOP_GOODS_TYPE.TUTORIAL_HERO:
                ProcessTutorialHero(user);
                break;

            default:
                Debug.Log("Unhandled shop item type: " + shopItem.goodsType.ToString());
                break;
        }
    }

    private void ProcessRandomHero(System.Collections.Hashtable messageData)
    {
        if (messageData != null)
        {
            // condition1 of 10 marks a ten-pull, and single pulls also pass condition2 and
            // condition3 as param1 and param2. Hashtable.Add throws if the reply already holds one
            // of these keys.
            bool ten = shopItem.condition1 == 10;

            InterfaceManager.ShowInterface<RewardInterface>(true);

            messageData.Add("random", true);
            messageData.Add("ten", ten);

            if (!ten)
            {
                messageData.Add("param1", shopItem.condition2);
                messageData.Add("param2", shopItem.condition3);
            }
            InterfaceManager.DispatchEvent("Activate.Hero", HashParameters.Build("content", messageData));

            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            if (shopItem.id == 2) // 道具商店免费扭蛋
            {
                // If this buy used the free pull, the free time is stamped with client time, which
                // restarts the countdown that DealSpecialItem computes on redraw.
                if (userData._Records.IsItemID2Free(userData))
                {
                    userData._Records._FreeGGT = userData._ClientTime;
                }

                InterfaceManager.DispatchEvent("Refresh.Current");
            }
            else if (shopItem.id == 3) // 中间扭蛋
            {
                if (userData._Records.IsItemID3Free(userData))
                {
                    userData._Records._FreeGST = userData._ClientTime;
                }

                // Id 3 also counts every purchase, free or not.
                userData._Records._BuyGSNum++;
                InterfaceManager.DispatchEvent("Refresh.Current");
            }
        }
    }

    private void ProcessTutorialHero(System.Collections.Hashtable messageData)
    {
        ProcessRandomHero(messageData);
    }

    private void ProcessRandomEquipment(System.Collections.Hashtable messageData)
    {
        if (messageData != null)
        {
            InterfaceManager.ShowInterface<RewardInterface>(true);

            messageData.Add("random", true);
            InterfaceManager.DispatchEvent("Activate.Equipment", HashParameters.Build("content", messageData));
        }
    }

    private void ProcessRaidsKey(System.Collections.Hashtable messageData)
    {
        if (messageData != null && shopItem.condition1 == 0)
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

            // A missing "GFKTime" keeps the old value; level cards and golden hand fields use the
            // same default-to-current pattern.
            userData._Records._GFKTime = HashParameters.Get<uint>(messageData, "GFKTime", userData._Records._GFKTime);

            InterfaceManager.DispatchEvent("Refresh.Current");
        }
    }

    private void ProcessLevelUpCard(System.Collections.Hashtable messageData)
    {
        // condition2 must be 1 to 3, and 1 maps to junior cards through the default below.
        GeneralUtils.Assert(shopItem.condition2 >= 1 && shopItem.condition2 <= 3);

        MONEY_TYPE moneyType = MONEY_TYPE.MT_JUNIOR_CARD;
        switch (shopItem.condition2)
        {
            case 2:
                moneyType = MONEY_TYPE.MT_MEDIUM_CARD;
                break;
            case 3:
                moneyType = MONEY_TYPE.MT_SENIOR_CARD;
                break;
        }

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // The reply's "LevelCard" replaces the local balance; when it is absent, the balance is
        // rewritten unchanged.
        uint currentLevelCard = HashParameters.Get<uint>(messageData, "LevelCard", userData.GetMoney(moneyType));

        userData.SetMoney(moneyType, currentLevelCard);

        InterfaceManager.DispatchEvent("Refresh.Current");
    }

    private void ProcessExpSolution(System.Collections.Hashtable messageData)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        userData.ReadExpInfo(messageData);

        InterfaceManager.DispatchEvent("Activate.GoodsPrompt", HashParameters.Build(
            "onSubmit", (System.Action)(() =>
            {
                // Confirming the SOLUTION prompt toggles LobbyDungeonInterface on.
                InterfaceManager.ToggleInterface<LobbyDungeonInterface>(true);

            }),
            "prompt", GOODS_PROMPT.SOLUTION));
    }

    private void ProcessVIPCard(System.Collections.Hashtable messageData)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        userData.ReadVIPInfo(messageData);

        InterfaceManager.DispatchEvent("Refresh.Current");
    }

    private void ProcessGoldenHand(System.Collections.Hashtable messageData)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        GoldenHandItem goldenHand = userData._GoldenHand;
        goldenHand._FirstBuyTime = HashParameters.Get<uint>(messageData, "SilverHandTime", goldenHand._FirstBuyTime);
        goldenHand._BuyCount = HashParameters.Get<int>(messageData, "SilverHandNum", goldenHand._BuyCount);
        
        uint originSilver = userData.GetMoney(MONEY_TYPE.MT_SLIVER);
        uint currentSilver = HashParameters.Get<uint>(messageData, "CurSilver", originSilver);

        // Gain is the reply's silver minus the local balance. Going from 5000 to 7000 gives 2000,
        // and because that differs from a condition1 of 1000 the popup is flagged critical. A
        // missing "CurSilver" gives 0 and no popup.
        int coinIncrease = (int)(currentSilver - originSilver);

        if (coinIncrease > 0)
        {
            HashParameters param = HashParameters.Build(
                "count", coinIncrease);

            if (coinIncrease != shopItem.condition1)
            {
                param.Add("critical", true);
            }

            InterfaceManager.DispatchEvent("Add.CoinIncrease", param);
        }

        InterfaceManager.DispatchEvent("Refresh.Current");
    }

    private void OnPayValidateSuccess(System.Collections.Hashtable messageData)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        userData.ReadVIPInfo(messageData);
        // VIP status and charge totals both come from the validation reply before the shop is
        // refreshed and the completion sound plays.
        userData.ReadChargeConsume(messageData);

        InterfaceManager.DispatchEvent("Refresh.Current");

        GlobalMonoSingleton<AudioManager>._Get.PlaySfx((int)SFX_TYPE.FEMALE, UnityUtils.Load<AudioClip>("Audio/SFX/SFX_CompleteQuest", false));
    }

    private void OnPayValidateFailed(System.Collections.Hashtable messageData)
    {

    }
}
