/*
 * Lists what one dungeon level can drop. Translate stores the level ID, theme and label text
 * passed in the event parameters. OnShowInterface then looks up the level and its loot table, and
 * fetches four boxes: first-clear, rare, senior and normal. Each box's hero and item lists pass
 * through GeneralUtils.RemoveListExistedValue. The results go into dungeonDropItems as four rows
 * of six slots, with heroes first and items after them in each row.
 */
using System.Collections.Generic;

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
        // Missing parameters fall back to level 0, theme 1 and an empty label.
        this.levelID = parameters.Get<uint>("levelID", 0u);
        this.theme = parameters.Get<int>("theme", 1);
        this.levelString = parameters.Get<string>("levelString", string.Empty);
    }

    public override void OnShowInterface() {
        base.OnShowInterface();
        Game.Data.LevelData levelData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelData(this.levelID);
        // A level record whose ID is 0 counts as not found, so the window closes before any loot
        // lookup.
        if (levelData.levelId == 0u) {
            this.Close();
            return;
        }
        Game.Data.LevelLootData levelLootData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetLevelLootData(this.levelID);
        // Each box ID from the loot table is turned into its decimal string to look up the box.
        Game.Data.BoxLootData normalBox = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.normalItemId.ToString());
        Game.Data.BoxLootData seniorBox = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.seniorItemId.ToString());
        Game.Data.BoxLootData rareBox = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.rareItemId.ToString());
        Game.Data.BoxLootData firstClearBox = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetBoxLootData(levelLootData.itemIdFirstFinishLevel.ToString());
        List<uint> normalHeroes = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(normalBox.heroIdList);
        List<uint> normalItems = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(normalBox.itemIdList);
        int normalCount = normalHeroes.Count + normalItems.Count;
        List<uint> seniorHeroes = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(seniorBox.heroIdList);
        List<uint> seniorItems = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(seniorBox.itemIdList);
        int seniorCount = seniorHeroes.Count + seniorItems.Count;
        List<uint> rareHeroes = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(rareBox.heroIdList);
        List<uint> rareItems = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(rareBox.itemIdList);
        int rareCount = rareHeroes.Count + rareItems.Count;
        List<uint> firstClearHeroes = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(firstClearBox.heroIdList);
        List<uint> firstClearItems = (List<uint>)Game.Extension.Utils.GeneralUtils.RemoveListExistedValue<uint>(firstClearBox.itemIdList);
        int firstClearCount = firstClearHeroes.Count + firstClearItems.Count;
        // Each grouper's count is the hero-plus-item total of one box: heroGrouper for
        // first-clear, equipmentGrouper for rare, then normal and senior. These totals can be more
        // than the six slots the loop below fills per row.
        this.heroGrouper.SetEnabledCount(firstClearCount);
        this.equipmentGrouper.SetEnabledCount(rareCount);
        this._normalGrouper.SetEnabledCount(normalCount);
        this._seniorGrouper.SetEnabledCount(seniorCount);
        GameLayerInterface.SetThemeSprite(this.themeSprite, this.theme);
        GameLayerInterface.SetLabelText(this.levelLabel, this.levelString);
        // i is the column shared by all four rows. The per-row item cursors advance only when an
        // item is placed, so items follow the heroes. For example, with 2 first-clear heroes and 3
        // items, slots 0-1 get the heroes, slots 2-4 get items 0-2, and SetDropItem is not called
        // for slot 5.
        int i = 0;
        int firstClearItem = 0;
        int rareItem = 0;
        int seniorItem = 0;
        int normalItem = 0;
        // The rows start at offsets 0, 6, 12 and 18, so dungeonDropItems must hold at least 24
        // entries.
        while (i < 6) {
            if (i < firstClearHeroes.Count) {
                this.dungeonDropItems[i].SetDropItem(firstClearHeroes[i], true);
            }
            else if (firstClearItem < firstClearItems.Count) {
                this.dungeonDropItems[i].SetDropItem(firstClearItems[firstClearItem++], false);
            }
            if (i < rareHeroes.Count) {
                this.dungeonDropItems[i + 6].SetDropItem(rareHeroes[i], true);
            }
            else if (rareItem < rareItems.Count) {
                this.dungeonDropItems[i + 6].SetDropItem(rareItems[rareItem++], false);
            }
            if (i < seniorHeroes.Count) {
                this.dungeonDropItems[i + 12].SetDropItem(seniorHeroes[i], true);
            }
            else if (seniorItem < seniorItems.Count) {
                this.dungeonDropItems[i + 12].SetDropItem(seniorItems[seniorItem++], false);
            }
            if (i < normalHeroes.Count) {
                this.dungeonDropItems[i + 18].SetDropItem(normalHeroes[i], true);
            }
            else if (normalItem < normalItems.Count) {
                this.dungeonDropItems[i + 18].SetDropItem(normalItems[normalItem++], false);
            }
            i++;
        }
    }
}
