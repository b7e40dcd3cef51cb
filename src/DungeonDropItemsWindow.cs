using System.Collections.Generic;

/// <summary>
/// Shows the loot of one level in four rows of six slots, each filled from a different loot box.
/// </summary>
public class DungeonDropItemsWindow : InterfaceWindow {

    public ImageGrouper heroGrouper;

    public ImageGrouper equipmentGrouper;

    public ImageGrouper _normalGrouper;

    public ImageGrouper _seniorGrouper;

    public DungeonDropItem[] dungeonDropItems;

    public UILabel levelLabel;

    public UISprite themeSprite;

    private uint levelID;

    private int theme;

    private string levelString;

    public override void Translate(HashParameters parameters) {
        base.Translate(parameters);
        this.levelID = parameters.Get<uint>("levelID", 0u);
        this.theme = parameters.Get<int>("theme", 1);
        this.levelString = parameters.Get<string>("levelString", string.Empty);
    }

    public override void OnShowInterface() {
        base.OnShowInterface();
        Game.Data.LevelData levelData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelData(this.levelID);
        // A levelId of 0 in the returned data means the level was not found, so the window closes
        // without showing anything.
        if (levelData.levelId == 0u) {
            this.Close();
            return;
        }
        Game.Data.LevelLootData levelLootData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelLootData(this.levelID);
        Game.Data.BoxLootData boxLootData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.normalItemId.ToString());
        Game.Data.BoxLootData boxLootData2 = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.seniorItemId.ToString());
        Game.Data.BoxLootData boxLootData3 = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.rareItemId.ToString());
        Game.Data.BoxLootData boxLootData4 = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.itemIdFirstFinishLevel.ToString());
        // Each box's hero and item lists are reduced to unique ids before they are counted and
        // placed.
        List<uint> list = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData.heroIdList);
        List<uint> list2 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData.itemIdList);
        int num = list.Count + list2.Count;
        List<uint> list3 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData2.heroIdList);
        List<uint> list4 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData2.itemIdList);
        int num2 = list3.Count + list4.Count;
        List<uint> list5 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData3.heroIdList);
        List<uint> list6 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData3.itemIdList);
        int num3 = list5.Count + list6.Count;
        List<uint> list7 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData4.heroIdList);
        List<uint> list8 = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(boxLootData4.itemIdList);
        int num4 = list7.Count + list8.Count;
        // Row order, top to bottom, is first-clear, rare, senior, normal. This matches the slot
        // offsets 0, 6, 12 and 18 below.
        this.heroGrouper.SetEnabledCount(num4);
        this.equipmentGrouper.SetEnabledCount(num3);
        this._normalGrouper.SetEnabledCount(num);
        this._seniorGrouper.SetEnabledCount(num2);
        GameLayerInterface.SetThemeSprite(this.themeSprite, this.theme);
        GameLayerInterface.SetLabelText(this.levelLabel, this.levelString);
        int i = 0;
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        int num8 = 0;
        // In each row the heroes come first, then the items take the remaining slots, each row
        // capped at six. For example, with 2 heroes and 5 items the row shows heroes in slots 0-1
        // and items 0-3 in slots 2-5. A slot left with nothing to show keeps its old content, so
        // the grouper counts set above decide which slots are visible.
        while (i < 6) {
            if (i < list7.Count) {
                this.dungeonDropItems[i].SetDropItem(list7[i], true);
            }
            else if (num5 < list8.Count) {
                this.dungeonDropItems[i].SetDropItem(list8[num5++], false);
            }
            if (i < list5.Count) {
                this.dungeonDropItems[i + 6].SetDropItem(list5[i], true);
            }
            else if (num6 < list6.Count) {
                this.dungeonDropItems[i + 6].SetDropItem(list6[num6++], false);
            }
            if (i < list3.Count) {
                this.dungeonDropItems[i + 12].SetDropItem(list3[i], true);
            }
            else if (num7 < list4.Count) {
                this.dungeonDropItems[i + 12].SetDropItem(list4[num7++], false);
            }
            if (i < list.Count) {
                this.dungeonDropItems[i + 18].SetDropItem(list[i], true);
            }
            else if (num8 < list2.Count) {
                this.dungeonDropItems[i + 18].SetDropItem(list2[num8++], false);
            }
            i++;
        }
    }
}
