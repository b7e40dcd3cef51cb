/// <summary>
/// Shows one possible dungeon reward in a slot. SetDropItem hides the slot when the ID is 0.
/// Otherwise it looks the ID up as a hero or as equipment and sets the slot's frame and icon. It
/// also keeps the ID and the hero flag, so that OnPreviewItem can open the hero preview. For
/// equipment that handler does nothing.
/// </summary>
public class DungeonDropItem : MonoExtension {

    public UISprite qualitySprite;
    public UISprite itemSprite;

    private uint itemID;
    private bool hero;

    public void SetDropItem(uint itemID, bool hero) {
        // An ID of 0 means the slot is empty, and the stored itemID and hero fields are left as
        // they were.
        if (itemID == 0u) {
            NGUITools.SetActiveSelf(this._CachedGameObject, false);
        } else {
            this.itemID = itemID;
            this.hero = hero;
            NGUITools.SetActiveSelf(this._CachedGameObject, true);
            if (hero) {
                Game.Data.ActorData actorData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetActorData(itemID);
                GameLayerInterface.SetHeroQualitySprite(this.qualitySprite, actorData.RoleQuality);
                Interface.ChangeSprite(this.itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
            }
            else {
                Game.Data.EquipData data = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipData(itemID);
                // Equipment always gets the same common frame instead of a quality-based one, and
                // its tooltip comes from the equipment data.
                Interface.ChangeSprite(this.qualitySprite, "CommonAtlas", "wupinkuang");
                GameLayerInterface.SetEquipmentTips(base.GetComponent<TipsSource>(), ref data);
                Interface.ChangeSprite(this.itemSprite, data.atlasName, data.spriteName);
            }
        }
    }

    private void OnPreviewItem() {
        if (!this.hero) {
            return;
        }
        InterfaceManager.ShowInterface<ItemPreviewInterface>(true);
        InterfaceManager.DispatchEvent("Activate.Preview", HashParameters.Build(new object[]
        {
            "type",
            ITEM_PREVIEW_TYPE.HERO,
            "ID",
            this.itemID
        }));
    }
}
