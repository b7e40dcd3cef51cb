/*
 * Represents one level entry in a dungeon selection list. OnAwake sets the lock tooltip text and
 * starts a looping fade on the bounty sprite. SetLevelItem fills in the clear time from the user's
 * dungeon records, the theme and "theme-number" label, the bounty marker and the monster icons. It
 * also stores the theme, level ID and label for the two handlers. OnOpenDropWindow sends these to
 * the drop window, and OnDungeonRank packs the theme and level into a 16-bit ID for the rank
 * window.
 */
using UnityEngine;

public class DungeonItem : MonoExtension {

    public UILabel levelLabel;

    public UILabel clearTimeLabel;

    public ImageGrouper monsterGrouper;

    public UISprite[] monsterSprites;

    public UISprite[] qualitySprites;

    public UISprite themeSprite;

    public GameObject lockObject;

    public GameObject lockSpriteObject;

    public GameObject bountyObject;

    public UISprite bountySprite;

    private TipsSource tips;

    private uint levelID;

    private int theme;

    private string levelString;

    protected override void OnAwake() {
        base.OnAwake();
        // lockObject must carry a TipsSource, because Lock sets its enabled flag and needs OnAwake
        // to have run first.
        this.tips = this.lockObject.GetComponent<TipsSource>();
        this.tips._HideSeconds = 3;
        this.tips._Tips = Localization.Localize("UI_DUNGEON_LEVEL_CON");
        // The fade goes from fully opaque to transparent and back over 1.2 seconds, repeating for
        // as long as the bounty marker is shown.
        Interface.AddEffect<TweenAlphaEffect>(this.bountySprite.cachedGameObject, true, null, delegate(object obj) {
            TweenAlphaEffect tweenAlphaEffect = (TweenAlphaEffect)obj;
            tweenAlphaEffect._Loop = true;
            tweenAlphaEffect._LoopType = "pingPong";
            tweenAlphaEffect._LastTime = 1.2f;
            tweenAlphaEffect._AlphaFrom = 1f;
            tweenAlphaEffect._AlphaTo = 0f;
            tweenAlphaEffect._EaseType = iTween.EaseType.linear;
        });
    }

    public void Lock(bool lockIt, bool hideLockSprite = false) {
        this.tips.enabled = lockIt;
        NGUITools.SetActiveSelf(this.lockObject, lockIt);
        // With hideLockSprite set, the lock overlay and its tooltip stay active but the lock icon
        // is hidden.
        NGUITools.SetActiveSelf(this.lockSpriteObject, lockIt && !hideLockSprite);
    }

    public void SetLevelItem(int theme, uint themeStartLevel, uint levelId) {
        this.theme = theme;
        this.levelID = levelId;
        // Dungeon records are indexed by level ID. A level beyond the record array shows "--"
        // instead of a time.
        if (levelId < GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._Records._DungeonRecords.Length) {
            DungeonRecord dungeonRecord = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._Records._DungeonRecords[(int)levelId];
            GameLayerInterface.SetDungeonTimeLabel(this.clearTimeLabel, dungeonRecord._UseTime);
        }
        else {
            GameLayerInterface.SetLabelText(this.clearTimeLabel, "--");
        }
        GameLayerInterface.SetThemeSprite(this.themeSprite, theme);
        // The second number counts from 1 within the theme. For example, theme 2, themeStartLevel
        // 11 and levelId 13 give "2-3".
        this.levelString = string.Format("{0}-{1}", theme, levelId - themeStartLevel + 1u);
        this.levelLabel.text = this.levelString;
        Game.Data.ActorData[] monsterDataFromLevel = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetMonsterDataFromLevel(levelId);
        Game.Extension.Utils.GeneralUtils.Assert(null != monsterDataFromLevel);
        int monsterCount = monsterDataFromLevel.Length;
        NGUITools.SetActiveSelf(this.bountyObject, GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._BountyHunters.IsBountyDungeon(levelId));
        this.monsterGrouper.SetEnabledCount(monsterCount);
        // Icons are set for at most _MAX_UI_DUNGEON_SELECT_ITEM monsters, even though the grouper
        // above gets the full monster count.
        for (int i = 0; i < monsterCount && i < Game.Context.Constant._MAX_UI_DUNGEON_SELECT_ITEM; i++) {
            Interface.ChangeSprite(this.monsterSprites[i], monsterDataFromLevel[i].RoleUIAtlas, monsterDataFromLevel[i].RoleUISprite);
            GameLayerInterface.SetHeroQualitySprite(this.qualitySprites[i], monsterDataFromLevel[i].RoleQuality);
        }
    }

    private void OnOpenDropWindow() {
        InterfaceManager.DispatchEvent("Activate.DropWindow", HashParameters.Build(new object[]
        {
            "levelID",
            this.levelID,
            "levelString",
            this.levelString,
            "theme",
            this.theme
        }));
    }

    private void OnDungeonRank() {
        // The theme goes in the high byte and the low 8 bits of the level ID in the low byte. For
        // example, theme 3 and level 37 give 0x300 | 0x25 = 0x325. DungeonRankWindow takes the
        // level back with & 255.
        ushort id = (ushort)((ushort)(this.theme << 8) | (ushort)(this.levelID & 0xFFu));
        InterfaceManager.DispatchEvent("Activate.RankWindow", HashParameters.Build(new object[]
        {
            "ID",
            id
        }));
    }
}
