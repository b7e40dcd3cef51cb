/*
 * Lets the player spend silver on a random one-shot item before a battle and shows the result.
 * OnRandomOneShotItem checks the balance, asks for confirmation, maps the prebattle game mode to a
 * SPECIAL_EVENT and sends the request. ReceiveRandomOneShotItem repeats that mapping on the reply,
 * replaces the stored item for that event and updates CoreContext. It then calls SetOneShotItem to
 * show the new item. The mode is read from PrebattleInterface each time, so each step uses the
 * mode current when it runs.
 */
using UnityEngine;

using Game.Extension;
using Game.Context;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Data;

/// <summary>
/// 使用随机道具
/// </summary>
public class RandomOneShotItem : MonoExtension
{
    public GameObject unknownObject;
    public GameObject resultObject;
    public UISprite resultSprite;
    public UILabel resultLabel;
    public UILabel priceLabel;

    /// <summary>
    /// Fixed price in silver, used both for the price label and for the balance check before
    /// asking.
    /// </summary>
    private int randomOneShotItemPrice = 1000;

    protected override void OnStart()
    {
        base.OnStart();

        GameLayerInterface.SetLabelText(priceLabel, string.Format("{0}", randomOneShotItemPrice));
    }

    /// <summary>
    /// 设置道具
    /// </summary>
    /// <param name="oneShotItem">item id</param>
    public void SetOneShotItem(uint oneShotItem)
    {
        OneShotItem item = TSingleton<DataManager>._Get.GetOneShotItemData(oneShotItem);

        // An id of 0 means no item: the unknown placeholder shows instead of the result, and the
        // result sprite and label keep whatever they showed before.
        NGUITools.SetActiveSelf(resultObject, item.id != 0);
        NGUITools.SetActiveSelf(unknownObject, item.id == 0);

        if (item.id == 0)
        {
            return;
        }

        Interface.ChangeSprite(resultSprite, item.atlas, item.sprite);
        GameLayerInterface.SetLabelText(resultLabel, item.description);
    }

    private void OnRandomOneShotItem()
    {
        uint silverCount = GlobalMonoSingleton<FriendManager>._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER);

        // Checked before any dialog. With 999 silver, for example, only the not-enough-silver box
        // appears and no request is sent.
        if (silverCount < randomOneShotItemPrice)
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_MONEY_SILVER"), MESSAGE_BOX_TYPE.OK);
            return;
        }

        InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
            Localization.Localize("UI_PREBATTLE_RANDONESHOT"),
            MESSAGE_BOX_TYPE.OKCANCEL,
            result =>
            {
                if (result)
                {
                    // Stays MAX if the mode matches none of the cases below; PVP splits into
                    // PVPMASTERS for MASTER and PVPNEW for any other pvp mode.
                    SPECIAL_EVENT eventType = SPECIAL_EVENT.MAX;
                    GAME_MODE gameMode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
                    switch (gameMode)
                    {
                        case GAME_MODE.DUNGEON:
                            eventType = SPECIAL_EVENT.RAIDSKEY;
                            break;
                        case GAME_MODE.BOSS:
                            eventType = SPECIAL_EVENT.WORLDBOSS;
                            break;
                        case GAME_MODE.ENDLESS:
                            eventType = SPECIAL_EVENT.SURVIVE;
                            break;
                        case GAME_MODE.PVP:
                            PVP_MODE pvpMode = (PVP_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
                            eventType = pvpMode == PVP_MODE.MASTER ? SPECIAL_EVENT.PVPMASTERS : SPECIAL_EVENT.PVPNEW;
                            break;
                    }

                    // The event type travels as a byte under "param", and a successful reply is
                    // routed to ReceiveRandomOneShotItem.
                    TSingleton<DataCommunicationManager>._Get.SendGetRandomOneShotItem(HashParameters.Build(
                        "param", (byte)eventType,
                        "onSuccess", (System.Action<System.Collections.Hashtable>)ReceiveRandomOneShotItem
                    ));
                }
                return true;
            }
        );
    }

    private void ReceiveRandomOneShotItem(System.Collections.Hashtable message)
    {
        System.Collections.Hashtable dataTable = HashParameters.Get<System.Collections.Hashtable>(message, "data");
        // A reply without a "data" table changes nothing, including the display.
        if (dataTable == null)
        {
            return;
        }

        SPECIAL_EVENT eventType = SPECIAL_EVENT.MAX;
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        // Recomputes the same mode-to-event mapping as the request, so the result is filed under
        // the mode active when the reply arrives.
        GAME_MODE gameMode = (GAME_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("mode");
        switch (gameMode)
        {
            case GAME_MODE.DUNGEON:
                eventType = SPECIAL_EVENT.RAIDSKEY;
                break;
            case GAME_MODE.BOSS:
                eventType = SPECIAL_EVENT.WORLDBOSS;
                break;
            case GAME_MODE.ENDLESS:
                eventType = SPECIAL_EVENT.SURVIVE;
                break;
            case GAME_MODE.PVP:
                PVP_MODE pvpMode = (PVP_MODE)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
                eventType = pvpMode == PVP_MODE.MASTER ? SPECIAL_EVENT.PVPMASTERS : SPECIAL_EVENT.PVPNEW;
                break;
        }

        uint oneShotItem = HashParameters.Get<uint>(dataTable, "BuffType");
        // Order matters here. The previous random item for this event is cleared and advanced
        // items are removed from CoreContext before the new one is added and recorded at the
        // event's slot in _RandomOneShotItems.
        userData.ClearRandomOneShotItem(eventType);
        TSingleton<CoreContext>._Get.RemoveAdvancedOneShotItems();
        TSingleton<CoreContext>._Get.AddOneShotItem((ONE_SHOT_ITEM)oneShotItem);
        userData._RandomOneShotItems[(int)eventType] = oneShotItem;

        SetOneShotItem(oneShotItem);
        InterfaceManager.DispatchEvent("Refresh.Equipped");
    }
}
