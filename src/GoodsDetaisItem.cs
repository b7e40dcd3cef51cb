/*
 * Fills one detail row with a localized line picked by the item's id and the row index.
 */
using Game.Data;

// 道具详情项
public class GoodsDetaisItem : MonoExtension
{
    public UILabel descLabel;

    public void SetDetails(int index, ref ShopData shopItem)
    {
        bool isEvip = false;

        switch (shopItem.goodsType)
        {
            case SHOP_GOODS_TYPE.VIP:
                isEvip = shopItem.id == 16;
                // Id 16 at index 2 builds "UI_SHOP_EVIP_DETAILS_2"; any other VIP id builds the
                // "SVIP" form instead.
                GameLayerInterface.SetLabelText(descLabel, Localization.Localize("UI_SHOP_" + (isEvip ? "E" : "S") + "VIP_DETAILS_" + index));
                break;
        }
    }
}
