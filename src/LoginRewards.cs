/*
 * Shows the login reward panel and claims its two rewards. RefreshRewardItems works out the days
 * since role creation and reads _FLStep as bit flags, bit 1 for the first claim and bit 2 for the
 * second. From these it picks which items, colliders and descriptions to show. OnGetReward sends a
 * claim, stores the returned step and refreshes the panel, which hides itself once both bits are
 * set.
 */
using System;
using UnityEngine;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class LoginRewards : MonoExtension
{
    public UILabel[] descLabels;

    public UISprite[] itemSprites;

    public ImageGrouper[] gradesGrouper;

    public BoxCollider receiveRewardCollider1;

    public BoxCollider receiveRewardCollider2;

    private ActorData rewardHero;

    private EquipData rewardEquipment;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Reward definitions are looked up once, on awake.
        rewardHero = TSingleton<DataManager>._Get.GetActorData((uint)18);
        rewardEquipment = TSingleton<DataManager>._Get.GetEquipData((uint)9);
    }

    protected override void OnBecameEnable()
    {
        base.OnBecameEnable();

        // Colliders start disabled so that only the rules in RefreshRewardItems can enable them.
        receiveRewardCollider1.enabled = false;
        receiveRewardCollider2.enabled = false;

        RefreshRewardItems();
    }

    public void RefreshRewardItems()
    {
        // Does nothing while inactive, so hourly refreshes skip a hidden panel.
        if (NGUITools.GetActive(_CachedGameObject) == false)
            return;

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        uint MinRoleDate = userData._Records._NewRoleDate;
        // Days between role creation and the client time, as given by GetDay.
        uint day = userData._ClientTime.GetDay() - MinRoleDate.GetDay();

        // A value of 3 means both bits are set and both rewards have been taken.
        if (userData._Records._FLStep >= 3)
        {
            NGUITools.SetActiveSelf(_CachedGameObject, false);
            return;
        }

        // An even step, where the first reward is not taken, shows the hero in the first slot; an
        // odd step shows the equipment.
        int grade = (userData._Records._FLStep & 1) == 0 ? rewardHero.RoleQuality : rewardEquipment.quality;
        string atlasName = (userData._Records._FLStep & 1) == 0 ? rewardHero.RoleUIAtlas : rewardEquipment.atlasName;
        string spriteName = (userData._Records._FLStep & 1) == 0 ? rewardHero.RoleUISprite : rewardEquipment.spriteName;

        // The first button claims step 1 from day 1 onward, or step 2 from day 2 once step 1 is
        // taken. For example, _FLStep 1 on day 2 enables it, but on day 1 it stays off.
        receiveRewardCollider1.enabled = (IsStepRewardReceived(1) == false && day >= 1u) || (IsStepRewardReceived(1) == true && IsStepRewardReceived(2) == false && day >= 2u);
        receiveRewardCollider2.enabled = (day >= 2u);

        NGUITools.SetActiveSelf(itemSprites[0].cachedTransform.parent.gameObject, userData._Records._FLStep < 3);
        // The second slot shows only while nothing is claimed, because after a claim the first
        // slot carries the remaining reward.
        NGUITools.SetActiveSelf(itemSprites[1].cachedTransform.parent.gameObject, userData._Records._FLStep == 0);

        Interface.ChangeSprite(itemSprites[0], atlasName, spriteName);
        Interface.ChangeSprite(itemSprites[1], rewardEquipment.atlasName, rewardEquipment.spriteName);

        gradesGrouper[0].SetEnabledCount(grade);
        gradesGrouper[1].SetEnabledCount(rewardEquipment.quality);
        itemSprites[1].MakePixelPerfect();
        itemSprites[1].cachedTransform.parent.localScale = new Vector3(0.8f, 0.8f, 0.8f);

        // Day 0 and day 2 onward set both labels. On day 1 the labels depend on the step, and
        // steps other than 0 and 1 leave them unchanged.
        if (day == 0u)
        {
            GameLayerInterface.SetLabelText(descLabels[0], Localization.Localize("UI_LOGINREWARD_TIP1"));
            GameLayerInterface.SetLabelText(descLabels[1], Localization.Localize("UI_LOGINREWARD_TIP2"));
        }
        else if (day == 1u)
        {
            if (userData._Records._FLStep == 0)
            {
                GameLayerInterface.SetLabelText(descLabels[0], Localization.Localize("UI_LOGINREWARD_TIP3"));
                GameLayerInterface.SetLabelText(descLabels[1], Localization.Localize("UI_LOGINREWARD_TIP1"));
            }
            else if (userData._Records._FLStep == 1)
            {
                GameLayerInterface.SetLabelText(descLabels[0], Localization.Localize("UI_LOGINREWARD_TIP1"));
            }
        }
        else
        {
            GameLayerInterface.SetLabelText(descLabels[0], Localization.Localize("UI_LOGINREWARD_TIP3"));
            GameLayerInterface.SetLabelText(descLabels[1], Localization.Localize("UI_LOGINREWARD_TIP3"));
        }
    }

    /// <summary>
    /// Tests one bit of _FLStep, so step should be 1 or 2.
    /// </summary>
    private bool IsStepRewardReceived(int step)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        return (userData._Records._FLStep & step) != 0;
    }

    void OnGetReward(GameObject obj)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        // Sprite1 asks for step 1 and anything else for step 2. Once step 1 is taken the request
        // is always step 2, so with _FLStep 1 a click on Sprite1 sends 2.
        byte step = obj.name == "Sprite1" ? (byte)1 : (byte)2;
        step = (userData._Records._FLStep & 1) > 0 ? (byte)2 : step;
        TSingleton<DataCommunicationManager>._Get.SendGetLoginReward(HashParameters.Build("step", step
                                                                                             , "onSuccess", new System.Action<System.Collections.Hashtable>((message) =>
                                                                                                                                                            {
            var data = HashParameters.Get(message, "data", (System.Collections.Hashtable)null);
            if (data != null)
            {
                // The server's CurStep replaces the stored step, which is kept when the key is
                // absent. Any hero or equipment in the reply is added to the user's data.
                userData._Records._FLStep = HashParameters.Get(data, "CurStep", userData._Records._FLStep);
                if (data.ContainsKey("HeroID") == true)
                {
                    userData.ReadOneHeroInfo(data);
                }
                if (data.ContainsKey("EquipMent") == true)
                {
                    var equipInfo = HashParameters.Get<System.Collections.Hashtable>(data, "EquipMent", null);
                    userData._MyEquipments.ReadOneEquipmentInfo(equipInfo);
                }
            }

            // Redraws even when the reply carries no data.
            RefreshRewardItems();
        })));
    }
}
