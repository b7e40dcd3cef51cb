/*
 * Shows one row of a dungeon ranking: player name, clear time, a medal for the first three places,
 * and one icon per hero slot. DungeonRankWindow uses it for the scrolling list rows and for the
 * player's own row, which it passes index 3.
 */
using System.Collections.Generic;

public class DungeonRankGridItem : MonoExtension {

    public WWWTexture userTexture;
    public UISprite[] heroQualitySprites;
    public UISprite[] heroSprites;
    public UISprite rankSprite;

    public UILabel userNameLabel;
    public UILabel timeLabel;

    private string[] rankSprites = new string[]
    {
        "guanjun",
        "yaqun",
        "jijun"
    };

    public void SetRankInfo(int index, string roleName, ushort time, List<uint> heroList) {
        GameLayerInterface.SetLabelText(this.userNameLabel, roleName);
        GameLayerInterface.SetDungeonTimeLabel(this.timeLabel, time);
        NGUITools.SetActiveSelf(this.rankSprite.cachedGameObject, false);
        // Indices 0-2 pick the first, second or third medal from rankSprites. Any other index,
        // including the 3 used for the player's own row, leaves the medal hidden.
        if (index >= 0 && index < 3) {
            NGUITools.SetActiveSelf(this.rankSprite.cachedGameObject, true);
            Interface.ChangeSprite(this.rankSprite, this.rankSprites[index]);
        }
        Game.Extension.Utils.GeneralUtils.Assert(this.heroSprites.Length == this.heroQualitySprites.Length);
        for (int i = 0; i < this.heroSprites.Length; i++) {
            // Every slot is hidden first, so a reused row does not keep heroes from earlier data.
            NGUITools.SetActiveSelf(this.heroQualitySprites[i].cachedGameObject, false);
            NGUITools.SetActiveSelf(this.heroSprites[i].cachedGameObject, false);
            // Slots past the end of the list, or holding hero ID 0, stay hidden.
            if (i < heroList.Count && heroList[i] > 0u) {
                Game.Data.ActorData actorData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetActorData(heroList[i]);
                NGUITools.SetActiveSelf(this.heroQualitySprites[i].cachedGameObject, true);
                NGUITools.SetActiveSelf(this.heroSprites[i].cachedGameObject, true);
                Interface.ChangeSprite(this.heroSprites[i], actorData.RoleUIAtlas, actorData.RoleUISprite);
                GameLayerInterface.SetHeroQualitySprite(this.heroQualitySprites[i], actorData.RoleQuality);
            }
        }
    }
}
