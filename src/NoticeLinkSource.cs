/*
 * Handles clicks on notice hyperlinks: the link value is a comma-separated pair of link type and
 * shop category, and only shop links open the shop on that category.
 */
using Game.Data;
using System;

public class NoticeLinkSource : HyperLinkSource
{
  protected override void OnLinkTo(HyperLink hyperLink, string val)
  {
    string[] strArray = val.Split(',');
    // Convert.ToByte throws on a non-numeric first field; a link value without a second field
    // fails only when the type is SHOP.
    NOTICE_LINK_TYPE noticeLinkType = (NOTICE_LINK_TYPE) Convert.ToByte(strArray[0]);
    SHOP_ITEM_CATEGORY category;
    NOTICE_LINK_TYPE noticeLinkType1 = noticeLinkType;
    if (noticeLinkType1 != NOTICE_LINK_TYPE.SHOP)
      return;
    category = (SHOP_ITEM_CATEGORY) Convert.ToUInt32(strArray[1]);
    this.OnLinkToShop(category);
  }

  private void OnLinkToShop(SHOP_ITEM_CATEGORY category)
  {
    // Categories outside the range from REWARD up to, but not including, MAX are ignored.
    if (category < SHOP_ITEM_CATEGORY.REWARD || category >= SHOP_ITEM_CATEGORY.MAX)
      return;
    // Opens the shop, then sends the category through the Activate.Shop event.
    InterfaceManager.ToggleInterface<ShopInterface>(true);
    InterfaceManager.DispatchEvent("Activate.Shop", HashParameters.Build("category", category));
  }
}
