/*
 * Fills an equipment preview with the item's sprite, quality count and name, looked up by ID.
 * Closing it also closes the ItemPreviewInterface page.
 */
using Game.Data;
using Game.Extension;
using UnityEngine;

public class EquipmentPreviewWindow : InterfaceWindow
{
    public UISprite itemSprite;

    public ImageGrouper gradesGrouper;

    public UILabel nameLabel;

    public override void OnHideInterface()
    {
        InterfaceManager.CloseInterface<ItemPreviewInterface>();
        base.OnHideInterface();
    }

    public void LoadEquipment(uint id)
    {
        EquipData equip = TSingleton<DataManager>._Get.GetEquipData(id);

        Interface.ChangeSprite(itemSprite, equip.atlasName, equip.spriteName);

        gradesGrouper.SetEnabledCount(equip.quality);

        GameLayerInterface.SetLabelText(nameLabel, equip.name);
    }
}
