/*
 * Fills the sign-in calendar from the player's land-reward table. It finds the latest signed day
 * and whether every day is signed, and fills one SignInItem per day with that day's reward. Entry
 * MAX_REWARD of the table is the full-attendance prize, shown on its own with its condition range.
 * Hiding the window lets the lobby carry on its guide.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class SignInWindow : InterfaceWindow
{
    public SignInItem[] signInItems;

    public UILabel attendenceAwardLabel;

    public GameObject attendenceReceivedObject;

    public UISprite attendenceItemSprite;

    public UISprite extraSprite;

    public UILabel extraLabel;

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        LandRewardData landRewardData = TSingleton<DataManager>._Get.GetLandRewardData(userData._Records._LandRewardID);

        // Days run from 1 to MAX_DAY and use reward entries 0 to MAX_DAY-1. Entry MAX_DAY is the
        // attendance prize, so rewardType needs MAX_DAY + 1 entries.
        int MAX_DAY = DataSet_LandReward.MAX_REWARD;
        int day = 1;
        bool isReceived = true;

        // day ends as the highest signed day (1 if none is signed), and isReceived stays true only
        // if every day is signed. For example, with days 1, 2 and 4 of 7 signed, day is 4 and
        // isReceived is false.
        for (int i = 0; i < MAX_DAY; i++)
        {
            if (userData._Records.IsSigned(i + 1))
                day = i + 1;
            else
                isReceived = false;
        }

        NGUITools.SetActiveSelf(attendenceReceivedObject, isReceived);

        // _FirstLogin is read before the loop below because the SignInItem that plays its stamp
        // clears it.
        if (isReceived && userData._Records._FirstLogin)
        {
            Interface.AddEffect<TweenScaleShowEffect>(attendenceReceivedObject, true, null,
                (obj) =>
                {
                    var effect = (TweenScaleShowEffect)obj;

                    effect._LastTime = 0.3f;
                    effect._TweenFrom = Vector3.one * 2.5f;
                    effect._TweenTo = Vector3.one;
                    effect._EaseType = iTween.EaseType.easeInCubic;
                }
            );
        }

        for (int i = 0; i < MAX_DAY; i++)
        {
            int current = i + 1;

            // signInItems needs at least MAX_DAY entries. Each cell gets the latest signed day so
            // it can tell whether to play the stamp.
            signInItems[i].SetSignIn(current, day, landRewardData.rewardType[i], landRewardData.rewardParam[i]);
        }

        LAND_REWARD_TYPE rewardType = landRewardData.rewardType[MAX_DAY];

        switch (rewardType)
        {
            case LAND_REWARD_TYPE.RANDHERO:
                Interface.ChangeSprite(attendenceItemSprite, "ShopAtlas", "gaojiyingxiong");
                // Random prizes show their range as "condition1~condition2" inside the localized
                // text.
                GameLayerInterface.SetLabelText(attendenceAwardLabel, string.Format(Localization.Localize("UI_SIGN_IN_TIP5"), string.Format("{0}~{1}", landRewardData.condition1, landRewardData.condition2)));
                break;

            case LAND_REWARD_TYPE.RANDEQUIPMENT:
                Interface.ChangeSprite(attendenceItemSprite, "ShopAtlas", "putongzhuangbei2");
                GameLayerInterface.SetLabelText(attendenceAwardLabel, string.Format(Localization.Localize("UI_SIGN_IN_TIP6"), string.Format("{0}~{1}", landRewardData.condition1, landRewardData.condition2)));
                break;

            case LAND_REWARD_TYPE.DIAMOND:
            case LAND_REWARD_TYPE.COIN:
            case LAND_REWARD_TYPE.EQUIPMENT:
            case LAND_REWARD_TYPE.FRIENDPOINT:
            case LAND_REWARD_TYPE.HERO:
            case LAND_REWARD_TYPE.HIGHLVCARD:
            case LAND_REWARD_TYPE.LOWLVCARD:
            case LAND_REWARD_TYPE.MEDIUMLVCARD:
            case LAND_REWARD_TYPE.RAIDKEY:
            // Any other type for the attendance prize is only logged, which leaves its icon and
            // label as they were.
            default:
                Debug.LogError("Designer says that it will not be here!");
                break;
        }

        Interface.ChangeSprite(extraSprite, "CommonAtlas", "zuanshi1");
        // The extra line always shows the diamond icon with UI_SIGN_IN_TIP3 formatted with 5.
        GameLayerInterface.SetLabelText(extraLabel, string.Format(Localization.Localize("UI_SIGN_IN_TIP3"), 5));
    }

    public override void OnHideInterface()
    {
        base.OnHideInterface();
        // Closing the sign-in window gives the lobby a chance to carry on its guide; not when the
        // lobby itself is hiding, as it can start no coroutine then.
        if (NGUITools.GetActive(_ResidesPage))
            InterfaceManager.GetInterface<LobbyInterface>().CheckGuide();
    }
}
