/*
 * Renders one row of a charge or consume reward activity and lets the player claim it. SetItem
 * stores the row's ChargeConsumeData, switches between the received and claimable markers using
 * ActivityManager, fills the condition text, and calls SetRewardItem for each reward slot that has
 * a reward type. The two message handlers read the same stored data. OnPreviewItem opens a hero
 * preview for a clicked slot. OnReceiveReward checks the condition, then either prompts with the
 * shortfall or sends the claim and merges the returned records into the user data. SetItem must
 * run before either handler.
 */
using System.Collections;

using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Context.Activity;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.DataCommunication;
using Game.Context.Friend;

public class ActivityChargeConsumeGridItem : MonoExtension
{
    public UILabel conditionLabel;
    public GameObject rewardReceivedObject;
    public GameObject receiveRewardObject;

    /// <summary>
    /// These four arrays hold the per-slot widgets: index i in each array belongs to reward slot i.
    /// The loops index all four arrays by the length of rewardItemSprites, so none of them may be
    /// shorter than it.
    /// </summary>
    public UISprite[] rewardBackgroundSprites;
    public UISprite[] rewardItemSprites;
    public UISprite[] rewardQualitySprites;
    public UILabel[] rewardCountsLabel;

    /// <summary>
    /// Holds the row from the last SetItem call. The click handlers read it again, and OnRelease
    /// passes it to GeneralUtils.Destroy.
    /// </summary>
    private ChargeConsumeData data;

    #region MonoExtension
    protected override void OnRelease()
    {
        GeneralUtils.Destroy(ref data);
        base.OnRelease();
    }
    #endregion

    public void SetItem(ref ChargeConsumeData data)
    {
        this.data = data;

        // Only one of the two markers is active at a time: a received reward hides the claim
        // button, and an unclaimed one hides the received marker.
        bool isRewardReceived = TSingleton<ActivityManager>._Get.IsRewardReceived(data.type, data.ID);
        NGUITools.SetActiveSelf(rewardReceivedObject, isRewardReceived);
        NGUITools.SetActiveSelf(receiveRewardObject, !isRewardReceived);

        // The charge key is the default, so any type other than CONSUME_REWARD gets the charge
        // wording. data.condition fills the {0} of the localized template.
        string language = "UI_ACTIVITY_CONDITION_CHARGE";
        if (data.type == (uint)ACTIVITY_TYPE.CONSUME_REWARD)
            language = "UI_ACTIVITY_CONDITION_CONSUME";
        GameLayerInterface.SetLabelText(conditionLabel, string.Format(Localization.Localize(language), data.condition));

        // Every slot is hidden first so slots from an earlier row with more rewards don't stay
        // visible. Only slots below rewardTypes.Count are then shown; for example, two reward
        // types leave slot 2 and later slots hidden. A null rewardTypes leaves all slots hidden.
        for (int i = 0; i < rewardItemSprites.Length; ++i)
        {
            NGUITools.SetActiveSelf(rewardItemSprites[i].cachedGameObject, false);
            NGUITools.SetActiveSelf(rewardCountsLabel[i].cachedGameObject, false);
            NGUITools.SetActiveSelf(rewardQualitySprites[i].cachedGameObject, false);
            NGUITools.SetActiveSelf(rewardBackgroundSprites[i].cachedGameObject, false);

            if (data.rewardTypes == null)
                continue;

            if (i < data.rewardTypes.Count)
                SetRewardItem(i);
        }
    }

    /// <summary>
    /// Shows one slot for the reward type rewardTypes[index]. Depending on the type, the matching
    /// param1 entry is either an amount or an ID. The quality sprite stays hidden unless the type
    /// is SPECIFIED_HERO.
    /// </summary>
    private void SetRewardItem(int index)
    {
        NGUITools.SetActiveSelf(rewardItemSprites[index].cachedGameObject, true);
        NGUITools.SetActiveSelf(rewardCountsLabel[index].cachedGameObject, true);
        NGUITools.SetActiveSelf(rewardBackgroundSprites[index].cachedGameObject, true);

        ACTIVITY_REWARD_TYPE rewardType = (ACTIVITY_REWARD_TYPE)data.rewardTypes[index];
        TipsSource tipsSource = rewardItemSprites[index].GetComponent<TipsSource>();
        // The tooltip is off by default and only re-enabled for SPECIFIED_EQUIPMENT, so a reused
        // slot does not keep the tooltip of an earlier equipment reward.
        tipsSource.enabled = false;

        // The default count text uses param1 as the amount; for example, a COIN reward with param1
        // 500 shows "x500". The random and specified hero and equipment cases below overwrite it
        // with "x1".
        GameLayerInterface.SetLabelText(rewardCountsLabel[index], string.Format("x{0}", data.param1[index]));

        switch (rewardType)
        {
            case ACTIVITY_REWARD_TYPE.COIN:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "jinbi1");
                break;
            case ACTIVITY_REWARD_TYPE.DIAMOND:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "zuanshi1");
                break;
            case ACTIVITY_REWARD_TYPE.FRIEND_POINT:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "xinxing");
                break;
            case ACTIVITY_REWARD_TYPE.RAIDSKEY:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "yaoshi1");
                break;
            case ACTIVITY_REWARD_TYPE.RANDOM_HERO:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "wujiang");
                GameLayerInterface.SetLabelText(rewardCountsLabel[index], "x1");
                break;
            case ACTIVITY_REWARD_TYPE.RANDOM_EQUIPMENT:
                Interface.ChangeSprite(rewardItemSprites[index], "CommonAtlas", "zhuangbei");
                GameLayerInterface.SetLabelText(rewardCountsLabel[index], "x1");
                break;
            case ACTIVITY_REWARD_TYPE.SPECIFIED_HERO:
                {
                    NGUITools.SetActiveSelf(rewardQualitySprites[index].cachedGameObject, true);
                    // Here param1 is the actor ID. Its data supplies both the portrait and the
                    // quality frame.
                    ActorData actorData = TSingleton<DataManager>._Get.GetActorData(data.param1[index]);
                    Interface.ChangeSprite(rewardItemSprites[index], actorData.RoleUIAtlas, actorData.RoleUISprite);
                    GameLayerInterface.SetHeroQualitySprite(rewardQualitySprites[index], actorData.RoleQuality);
                    GameLayerInterface.SetLabelText(rewardCountsLabel[index], "x1");
                }
                break;
            case ACTIVITY_REWARD_TYPE.SPECIFIED_EQUIPMENT:
                {
                    tipsSource.enabled = true;
                    // Here param1 is the equipment ID. The same data feeds both the icon and the
                    // re-enabled tooltip.
                    EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(data.param1[index]);
                    Interface.ChangeSprite(rewardItemSprites[index], equipData.atlasName, equipData.spriteName);
                    GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
                    GameLayerInterface.SetLabelText(rewardCountsLabel[index], "x1");
                }
                break;
            case ACTIVITY_REWARD_TYPE.LOW_LVCARD:
                {
                    Interface.ChangeSprite(rewardItemSprites[index], "ShopAtlas", "shengjika1");
                }
                break;
            case ACTIVITY_REWARD_TYPE.MEDIUM_LVCARD:
                {
                    Interface.ChangeSprite(rewardItemSprites[index], "ShopAtlas", "shengjika2");

                }
                break;
            case ACTIVITY_REWARD_TYPE.HIGH_LVCARD:
                {
                    Interface.ChangeSprite(rewardItemSprites[index], "ShopAtlas", "shengjika3");
                }
                break;
            // An unknown type logs an error but leaves the slot visible, with the count text
            // already set.
            default:
                Debug.LogError("Unsupported reward type");
                break;
        }
    }
    #region Messages
    /// <summary>
    /// Handles a click on a reward icon. It finds the slot whose sprite is obj, and opens the hero
    /// preview only when that slot's type is SPECIFIED_HERO, passing param1 as the hero ID.
    /// </summary>
    private void OnPreviewItem(GameObject obj)
    {
        int index = 0;
        for (int i = 0; i < rewardItemSprites.Length; ++i)
        {
            if (rewardItemSprites[i].cachedGameObject == obj)
            {
                index = i;
                break;
            }
        }

        if (index < data.rewardTypes.Count)
        {
            ACTIVITY_REWARD_TYPE rewardType = (ACTIVITY_REWARD_TYPE)data.rewardTypes[index];

            if (rewardType == ACTIVITY_REWARD_TYPE.SPECIFIED_HERO)
            {
                // Shows the preview page, then sends it the hero type and ID through the
                // "Activate.Preview" event.
                InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
                InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build(
                    "type", ITEM_PREVIEW_TYPE.HERO,
                    "ID", data.param1[index]
                    ));
            }
        }
    }

    /// <summary>
    /// Claims the row's reward. For charge and consume rows, the matching ActivityManager check
    /// runs first; if it fails, a message box shows how much is still missing and no request is
    /// sent. Rows of any other type go straight to the request.
    /// </summary>
    private void OnReceiveReward()
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        if (data.type == (uint)ACTIVITY_TYPE.CHARGE_REWARD)
        {
            if (!TSingleton<ActivityManager>._Get.IsChargeSatisfy(ref data))
            {
                // The shortfall is the condition minus the recorded charge count; for example, a
                // condition of 100 with 30 charged shows 70. Choosing OK opens the shop on the
                // diamond category, and the callback returns true either way.
                InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(string.Format(Localization.Localize("UI_ACTIVITY_CHARGE_TIP"), data.condition - userData._Records._ChargeCount),
                   MESSAGE_BOX_TYPE.OKCANCEL,
                   (result) =>
                   {
                       if (result)
                       {
                           InterfaceManager.ToggleInterface<ShopInterface>();
                           InterfaceManager.DispatchEvent("Activate.Shop",
                               HashParameters.Build("category", SHOP_ITEM_CATEGORY.DIAMOND));
                       }

                       return true;
                   });
                return;
            }
        }
        else if (data.type == (uint)ACTIVITY_TYPE.CONSUME_REWARD)
        {
            if (!TSingleton<ActivityManager>._Get.IsConsumeSatisfy(ref data))
            {
                // Shows the same shortfall message for consumption, but passes no callback, so
                // neither button opens anything.
                InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(string.Format(Localization.Localize("UI_ACTIVITY_CONSUME_TIP"), data.condition - userData._Records._ConsumeCount), MESSAGE_BOX_TYPE.OKCANCEL, null);
                return;
            }
        }

        // Sends the row ID. On success, the reply's "data" table, when present, is read into the
        // user's charge and consume records through ReadChargeConsume.
        TSingleton<DataCommunicationManager>._Get.SendGetActivityReward(
     HashParameters.Build("ID", data.ID,
     "onSuccess", new System.Action<System.Collections.Hashtable>((Hashtable message) =>
     {
         Hashtable recordHash = HashParameters.Get<Hashtable>(message, "data", null);
         if (recordHash != null)
         {
             GlobalMonoSingleton<FriendManager>._Get.userData.ReadChargeConsume(recordHash);
         }
     })));
    }
    #endregion
}
