/*
 * Handles the "Activate.Preview" event by passing the "ID" parameter to the hero or equipment
 * preview window that matches the "type" parameter, then showing that window.
 */
using Game.Data;
using Game.Extension.Utils;
using UnityEngine;

public class ItemPreviewInterface : InterfacePage
{
    public CharacterPreviewWindow heroPreviewWindow;

    public EquipmentPreviewWindow equipmentPreviewWindow;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        RegisterEventHandler("Activate.Preview", ActivatePreview);
    }

    void ActivatePreview(HashParameters parameters)
    {
        // A missing "type" falls back to MAX, which the assert rejects. A missing "ID" becomes 0.
        // Any type other than HERO or EQUIPMENT shows nothing.
        ITEM_PREVIEW_TYPE type = parameters.Get<ITEM_PREVIEW_TYPE>("type", ITEM_PREVIEW_TYPE.MAX);
        GeneralUtils.Assert(type != ITEM_PREVIEW_TYPE.MAX);

        uint ID = parameters.Get<uint>("ID", 0);

        switch (type)
        {
            case ITEM_PREVIEW_TYPE.HERO:
                heroPreviewWindow.LoadActor(ID);
                heroPreviewWindow.Show(true);
                break;

            case ITEM_PREVIEW_TYPE.EQUIPMENT:
                equipmentPreviewWindow.LoadEquipment(ID);
                equipmentPreviewWindow.Show(true);
                break;
        }
    }
}
