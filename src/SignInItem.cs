/*
 * Shows one day of the sign-in calendar. SignInWindow calls SetSignIn for each day, which picks
 * the reward icon and text and shows the day as signed, open for re-signing, or not yet reached.
 * During the first login it plays a stamp animation on the latest signed day. OnResign asks the
 * player to confirm a gold cost. Then it either opens the diamond shop when gold is short or sends
 * a re-sign request and updates the records on success. SetSigned keeps the complete marker,
 * re-sign marker and collider in step.
 */
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System;
using System.Collections;
using UnityEngine;

public class SignInItem : MonoExtension
{
    public UISprite itemSprite;

    public UISprite qualitySprite;

    public UILabel itemLabel;

    public UILabel dayLabel;

    public GameObject completeObject;

    public GameObject resignObject;

    /// <summary>
    /// Enabled exactly when the re-sign marker is shown, so the cell only takes input while
    /// re-signing is possible.
    /// </summary>
    BoxCollider resignCollider;

    /// <summary>
    /// The 1-based day number, kept so that OnResign can send currentDay - 1.
    /// </summary>
    int currentDay;

    protected override void OnAwake()
    {
        base.OnAwake();

        resignCollider = GetComponent<BoxCollider>();
    }

    public void SetSignIn(int day, int lastSignDay, LAND_REWARD_TYPE rewardType, uint param)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        NGUITools.SetActiveSelf(qualitySprite.cachedGameObject, false);

        GameLayerInterface.SetLabelText(dayLabel, day.ToString());

        currentDay = day;

        // Days beyond _SignElapsedDay + 1 are treated as future days, with no marks and no
        // re-sign. For example, with 3 elapsed, days 1 to 4 get a state and day 5 onward stays
        // blank.
        if (userData._Records._SignElapsedDay < day - 1)
        {
            NGUITools.SetActiveSelf(completeObject, false);
            NGUITools.SetActiveSelf(resignObject, false);
            resignCollider.enabled = false;
        }
        else
        {
            bool active = userData._Records.IsSigned(day);
            SetSigned(active);

            // The stamp plays only on the last signed day during the first login. The flag is then
            // cleared, so it plays once, and SignInWindow reads the flag before any cell is
            // filled.
            if (active && day == lastSignDay && GlobalMonoSingleton<FriendManager>._Get.userData._Records._FirstLogin)
            {
                var showObject = completeObject.transform.GetChild(0).gameObject;

                var completeSprite = completeObject.GetComponent<UISprite>();
                // The complete sprite stays invisible until the effect's first callback sets its
                // alpha to 0.76. The second callback sets up the tween to scale from 2.5x to 1x
                // over 0.3 with a cubic ease-in.
                completeSprite.alpha = 0.0f;

                Interface.AddEffect<TweenScaleShowEffect>(showObject, true, (obj) =>
                    {
                        completeSprite.alpha = 0.76f;
                    },
                    (obj) =>
                    {
                        var effect = (TweenScaleShowEffect)obj;

                        effect._LastTime = 0.3f;
                        effect._TweenFrom = Vector3.one * 2.5f;
                        effect._TweenTo = Vector3.one;
                        effect._EaseType = iTween.EaseType.easeInCubic;
                    }
                    );

                GlobalMonoSingleton<FriendManager>._Get.userData._Records._FirstLogin = false;
            }
        }

        // Counted rewards show "x" plus param, and coin and diamond show the bare param. Equipment
        // and hero use param as a data ID and show no text, while random rewards put param into
        // localized text. Only the hero case shows the quality sprite.
        switch (rewardType)
        {
            case LAND_REWARD_TYPE.COIN:
                Interface.ChangeSprite(itemSprite, "CommonAtlas", "jinbi1");
                GameLayerInterface.SetLabelText(itemLabel, param.ToString());
                break;

            case LAND_REWARD_TYPE.DIAMOND:
                Interface.ChangeSprite(itemSprite, "CommonAtlas", "zuanshi1");
                GameLayerInterface.SetLabelText(itemLabel, param.ToString());
                break;

            case LAND_REWARD_TYPE.EQUIPMENT:
                EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(param);

                Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
                GameLayerInterface.SetLabelText(itemLabel, string.Empty);
                break;

            case LAND_REWARD_TYPE.FRIENDPOINT:
                Interface.ChangeSprite(itemSprite, "CommonAtlas", "xinxing");
                GameLayerInterface.SetLabelText(itemLabel, "x" + param);
                break;

            case LAND_REWARD_TYPE.HERO:
                NGUITools.SetActiveSelf(qualitySprite.cachedGameObject, true);

                ActorData actorData = TSingleton<DataManager>._Get.GetActorData(param);

                GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);
                Interface.ChangeSprite(itemSprite,actorData.RoleUIAtlas, actorData.RoleUISprite);
                GameLayerInterface.SetLabelText(itemLabel, string.Empty);
                break;

            case LAND_REWARD_TYPE.HIGHLVCARD:
                Interface.ChangeSprite(itemSprite, "ShopAtlas", "shengjika3");
                GameLayerInterface.SetLabelText(itemLabel, "x" + param);
                break;

            case LAND_REWARD_TYPE.LOWLVCARD:
                Interface.ChangeSprite(itemSprite, "ShopAtlas", "shengjika1");
                GameLayerInterface.SetLabelText(itemLabel, "x" + param);
                break;

            case LAND_REWARD_TYPE.MEDIUMLVCARD:
                Interface.ChangeSprite(itemSprite, "ShopAtlas", "shengjika2");
                GameLayerInterface.SetLabelText(itemLabel, "x" + param);
                break;

            case LAND_REWARD_TYPE.RAIDKEY:
                Interface.ChangeSprite(itemSprite, "CommonAtlas", "yaoshi1");
                GameLayerInterface.SetLabelText(itemLabel, "x" + param);
                break;

            case LAND_REWARD_TYPE.RANDEQUIPMENT:
                Interface.ChangeSprite(itemSprite, "ShopAtlas", "putongzhuangbei2");
                GameLayerInterface.SetLabelText(itemLabel, string.Format(Localization.Localize("UI_SIGN_IN_EQUIPMENT"), param));
                break;

            case LAND_REWARD_TYPE.RANDHERO:
                Interface.ChangeSprite(itemSprite, "ShopAtlas", "gaojiyingxiong");
                GameLayerInterface.SetLabelText(itemLabel, string.Format(Localization.Localize("UI_SIGN_IN_HERO"), param));
                break;
        }
    }

    void OnResign()
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int newSignTimes = userData._Records._ReSignTimes + 1;
        // The cost is n(n+1)/2 × 10, where n is the re-sign count including this one. The first
        // re-sign costs 10, the second 30 and the third 60. (1+n)×n is always even, so the
        // division is exact.
        uint cost = (uint)((1 + newSignTimes) * newSignTimes / 2 * 10);
        // Gold is read when the box opens and compared with the cost only when the player
        // confirms.
        uint current = GlobalMonoSingleton<FriendManager>._Get.userData.GetMoney(MONEY_TYPE.MT_GOLD);

        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(string.Format(Localization.Localize("UI_SIGN_IN_COST"), cost), MESSAGE_BOX_TYPE.OKCANCEL, (result) =>
        {
            if (result)
            {
                if (cost > current)
                {
                    // If gold is short, confirming opens the shop on its DIAMOND category instead
                    // of sending a request.
                    InterfaceManager.ToggleInterface<ShopInterface>(true);
                    InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build(new object[] { "category", SHOP_ITEM_CATEGORY.DIAMOND }));
                }
                else
                {
                    TSingleton<DataCommunicationManager>._Get.SendResign(HashParameters.Build(new object[] {
                    "day", currentDay - 1,
                    "onSuccess", new Action<Hashtable>((message) => {
                    Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
    
                    if (data != null)
                    {
                        // Only fields present in the response replace the records; missing ones
                        // keep their old values. With no "data", nothing changes and the cell
                        // stays unsigned.
                        userData._Records._SignData = HashParameters.Get<uint>(data, "SignData", userData._Records._SignData);
                        userData._Records._ReSignTimes = HashParameters.Get<byte>(data, "ReSignTimes", userData._Records._ReSignTimes);
    
                        SetSigned(true);
                    }
                })
            }));
                }
            }

            return true;
        });
    }

    /// <summary>
    /// Signed shows the complete marker. Unsigned shows the re-sign marker and enables the
    /// collider.
    /// </summary>
    void SetSigned(bool isSigned)
    {
        NGUITools.SetActiveSelf(completeObject, isSigned);
        NGUITools.SetActiveSelf(resignObject, !isSigned);
        resignCollider.enabled = !isSigned;
    }
}
