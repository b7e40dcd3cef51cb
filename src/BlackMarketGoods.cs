/*
 * Shop cell for one black market offer: the goods icon and frame, an optional piece count, the
 * currency icon and the price. SetDetails stores the BlackMarketData and fills the visuals from
 * its goods and money types. The stored copy is read again when the tooltip source is clicked;
 * OnAwake wires that click to OnPreviewItem, so hero goods open a hero preview. For fragments,
 * param1 is the count and param2 the ID; for the other ID-based goods, param1 is the ID.
 */
using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class BlackMarketGoods : MonoExtension
{
    public UISprite itemSprite;
    public UISprite backSprite;

    public UISprite moneySprite;

    /// <summary>
    /// Price label, filled with "x" followed by the cost.
    /// </summary>
    public UILabel daoCostLabe;
    //碎片可能会有个数
    public UILabel countLabel;

    public TipsSource tipsSource;

    /// <summary>
    /// Holds the offer from the last SetDetails call; OnPreviewItem reads it.
    /// </summary>
    BlackMarketData marketData;
    #region MonoExtension
    protected override void OnAwake()
    {
        base.OnAwake();
        // Adds a click forwarder at runtime so the tooltip object calls OnPreviewItem on this
        // cell's object.
        UIButtonMessage btnMessage = tipsSource._CachedGameObject.AddComponent<UIButtonMessage>();
        btnMessage.target = _CachedGameObject;
        btnMessage.functionName = "OnPreviewItem";
    }
    #endregion

    public void SetDetails(int index, ref BlackMarketData data)
    {
        marketData = data;
        // The count label is hidden by default and only fragment goods turn it back on, so a
        // reused cell loses an earlier count.
        NGUITools.SetActiveSelf(countLabel.cachedGameObject, false);
        SetItemSprite(ref data);
        SetMoneySprite(ref data);
        GameLayerInterface.SetLabelText(daoCostLabe, string.Format("x{0}", data.cost));
    }

    private void SetItemSprite(ref BlackMarketData data)
    {
        // The background is reset to the plain frame first because the hero cases replace it with
        // a quality frame. Without the reset, other goods would keep that frame in a reused cell.
        Interface.ChangeSprite(backSprite, "CommonAtlas", "wupinkuang");

        switch (data.goodsType)
        {
            case SHOP_GOODS_TYPE.SPECIFIED_EQUIP:
                {
                    EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(data.param1);
                    Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
                    GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
                }
                break;
            case SHOP_GOODS_TYPE.EQUIPMENT_FRAG:
                {
                    // For equipment fragments, param2 is the equipment ID and param1 the piece
                    // count; for example, param1 of 5 shows "x5".
                    EquipData equipData = TSingleton<DataManager>._Get.GetEquipData(data.param2);

                    NGUITools.SetActiveSelf(countLabel.cachedGameObject, true);
                    GameLayerInterface.SetLabelText(countLabel, string.Format("x{0}", data.param1));

                    Interface.ChangeSprite(itemSprite, equipData.atlasName, equipData.spriteName);
                    GameLayerInterface.SetEquipmentTips(tipsSource, ref equipData);
                }

                break;
            case SHOP_GOODS_TYPE.SPECIFIED_HERO:
                {
                    ActorData actorData = TSingleton<DataManager>._Get.GetActorData(data.param1);
                    Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
                    GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
                }
                break;
            case SHOP_GOODS_TYPE.HERO_FRAG:
                {
                    NGUITools.SetActiveSelf(countLabel.cachedGameObject, true);
                    GameLayerInterface.SetLabelText(countLabel, string.Format("x{0}", data.param1));

                    // Hero fragments use the same layout: param1 is the count and param2 the actor
                    // ID.
                    ActorData actorData = TSingleton<DataManager>._Get.GetActorData(data.param2);
                    Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
                    GameLayerInterface.SetHeroQualitySprite(backSprite, actorData.RoleQuality);
                }
                break;
            case SHOP_GOODS_TYPE.KNIFE_MONEY:
                {
                    Interface.ChangeSprite(itemSprite, "BountyHunterAtlas", "gouyu");
                }
                break;
        }
    }

    private void SetMoneySprite(ref BlackMarketData data)
    {
        // Money types outside these five cases leave the currency icon as it was.
        switch (data.moneyType)
        {
            case MONEY_TYPE.MT_DAO:
                Interface.ChangeSprite(moneySprite, "BountyHunterAtlas", "gouyu");
                break;
            case MONEY_TYPE.MT_FRIEND:
                Interface.ChangeSprite(moneySprite, "CommonAtlas", "xinxing");
                break;
            case MONEY_TYPE.MT_GOLD:
                Interface.ChangeSprite(moneySprite, "CommonAtlas", "zuanshi1");
                break;
            case MONEY_TYPE.MT_HONOR:
                Interface.ChangeSprite(moneySprite, "CommonAtlas", "rongyu2");
                break;
            case MONEY_TYPE.MT_SLIVER:
                Interface.ChangeSprite(moneySprite, "CommonAtlas", "jinbi2");
                break;
        }
    }

    #region Message
    private void OnPreviewItem()
    {
        // Only hero goods open a preview. The hero ID comes from param2 for fragments and from
        // param1 for a whole hero, matching SetItemSprite.
        if (marketData.goodsType == SHOP_GOODS_TYPE.HERO_FRAG || marketData.goodsType == SHOP_GOODS_TYPE.SPECIFIED_HERO)
        {
            uint param = marketData.goodsType == SHOP_GOODS_TYPE.HERO_FRAG ? marketData.param2 : marketData.param1;
            InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
            InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build(
                "type", ITEM_PREVIEW_TYPE.HERO,
                "ID", param));
        }
    }
    #endregion
}
