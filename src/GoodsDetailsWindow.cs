/*
 * Shows the detail list for a VIP shop item. The shop cell dispatches "Activate.GoodsDetails" with
 * the item under "item", and Translate stores it. OnShowInterface then builds the grid. Its fill
 * callback, wired in BeforeStart, passes each cell's index and the stored item to GoodsDetaisItem.
 */
using UnityEngine;

using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;

// 内购详情窗口
public class GoodsDetailsWindow : InterfaceWindow
{
    public UIScrollViewEx scrollView;
    public UIGridEx itemGrid;

    public UILabel titleLabel;

    ShopData shopData;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // Prefab path and fill callback must be set before itemGrid.Create runs in
        // OnShowInterface, or the created cells would lack them.
        itemGrid._GridItemPrefab = "GUI/Widget/GoodsDetailsGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
    }

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        shopData = parameters.Get<ShopData>("item");
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // Only VIP items with id 16 or 15 create a grid and set a title here; any other item
        // creates nothing.
        bool isVipItem = shopData.goodsType == SHOP_GOODS_TYPE.VIP;
        if (isVipItem)
        {
            if (shopData.id == 16)
            {
                int maxWeight = 0;
                // TryParse leaves maxWeight at 0 when the localized text is not a number; the
                // value is handed to itemGrid.Create as its second argument.
                int.TryParse(Localization.Localize("UI_SHOP_EVIP_MAX"), out maxWeight);
                itemGrid.Create(scrollView, maxWeight);
                GameLayerInterface.SetLabelText(titleLabel, Localization.Localize("UI_SHOP_TITLE_HIGH"));
            }
            else if (shopData.id == 15)
            {
                int maxWeight = 0;
                int.TryParse(Localization.Localize("UI_SHOP_SVIP_MAX"), out maxWeight);
                itemGrid.Create(scrollView, maxWeight);
                GameLayerInterface.SetLabelText(titleLabel, Localization.Localize("UI_SHOP_TITLE_LOW"));
            }
        }
    }

    private void OnFillGridItem(UIGridItem gridItem)
    {
        GoodsDetaisItem item = gridItem.GetComponent<GoodsDetaisItem>();
        // The grid cell's index picks the detail line, and SetDetails only reads shopData.
        item.SetDetails(gridItem.index, ref shopData);
    }
}
