/*
 * Shows one one-shot item option (icon, description, price) and keeps CoreContext's set of chosen
 * one-shot items in step with the slot's selected state. SetOneShotItem loads the item data by id
 * and fills the widgets. It then decides whether the item is free and finally syncs the selection
 * from what CoreContext already holds. Every change of selection goes through SetSelected, which
 * adds or removes the item in CoreContext and dispatches "Refresh.Equipped".
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using UnityEngine;

public class OneShotItemSlot : MonoExtension
{
    public UISprite itemSprite;
    public UILabel priceLabel;
    public UILabel descLabel;
    public GameObject selectObject;
    public GameObject priceTypeObject;
    public GameObject freeObject;

    bool selected;
    uint itemID;

    public void SetOneShotItem(uint itemID)
    {
        selected = false;
        this.itemID = itemID;
        var itemData = TSingleton<DataManager>._Get.GetOneShotItemData(itemID);
        Interface.ChangeSprite(itemSprite, itemData.atlas, itemData.sprite);
        GameLayerInterface.SetLabelText(descLabel, itemData.description);
        GameLayerInterface.SetLabelText(priceLabel, itemData.prize.ToString());

        // Only AUTOCAST can be free, and only for an extreme-VIP user. For example, a VIP's
        // AUTOCAST is selected by SetFreeOrNot, which adds it to CoreContext, so the check below
        // finds it and keeps it selected.
        SetFreeOrNot(false);
        var user = FriendManager._Get.userData;
        switch ((ONE_SHOT_ITEM)itemID)
        {
            case ONE_SHOT_ITEM.AUTOCAST:
                SetFreeOrNot(user.IsExtremeVIP());
                break;
        }

        NGUITools.SetActiveSelf(selectObject, selected);
        if (TSingleton<CoreContext>._Get.ContainsOneShotItem((ONE_SHOT_ITEM)itemID))
        {
            SetSelected(true);
        }
        else
        {
            SetSelected(false);
        }
    }

    void SetFreeOrNot(bool free)
    {
        NGUITools.SetActiveSelf(priceTypeObject, !free);
        NGUITools.SetActiveSelf(priceLabel.cachedGameObject, !free);
        NGUITools.SetActiveSelf(freeObject, free);

        // 如果是VIP玩法直接打开
        if(free)
        {
            SetSelected(true);
        }
    }

    void OnClick()
    {
        // The click flips the current state. SetSelected then stores it and updates CoreContext to
        // match.
        selected = !selected;
        SetSelected(selected);
    }

    void SetSelected(bool selectedOrNot)
    {
        selected = selectedOrNot;
        NGUITools.SetActiveSelf(selectObject, selected);

        if (selected)
        {
            TSingleton<CoreContext>._Get.AddOneShotItem((ONE_SHOT_ITEM)itemID);
        }
        else
        {
            TSingleton<CoreContext>._Get.RemoveOneShotItem((ONE_SHOT_ITEM)itemID);
        }
        // The event fires on every call, including the one made while SetOneShotItem sets up the
        // slot.
        InterfaceManager.DispatchEvent("Refresh.Equipped", null);
    }
}
