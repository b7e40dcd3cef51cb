/*
 * Fills the pre-battle versus panel. OnPrepareShowInterface walks the slots and, for each index,
 * fills the player's and the opponent's slot from their battle team, hero list and PVP bonus
 * array, then sets both role names. SetVSInfoSlot picks the side's arrays by the self flag, hides
 * empty slots, and shows portrait, quality, profession and a coloured bonus line.
 */
using UnityEngine;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension.Asset;
using Game.Data;
using Game.Extension.Utils;
using Game.Extension;

public class PVPVSWindow : InterfaceWindow
{
    public UITexture myUserTexture;
    public UITexture counterUserTexture;
    public UILabel myUserNameLabel;
    public UILabel counterUserNameLabel;
    public UISprite[] myPlayersHead;
    public UISprite[] counterPlayersHead;
    public UISprite[] myPlayersProfessional;
    public UISprite[] counterPlayersProfessional;
    public UISprite[] myPlayersQuality;
    public UISprite[] counterPlayersQuality;
    public UILabel[] myPlayersInfo;
    public UILabel[] counterPlayersInfo;

    public override void OnPrepareShowInterface()
    {
        base.OnPrepareShowInterface();

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        EnemyData enemyData = GlobalMonoSingleton<FriendManager>._Get.enemyData;

		// The bound is myPlayersHead.Length for both sides, so the opponent's arrays and both
		// bonus arrays need that many entries.
		for (int i = 0; i < myPlayersHead.Length; i++)
		{
			SetVSInfoSlot(i, userData._MyHeros.GetCharacter(userData._MyTeams._BattleTeam.GetTeamMember(i)), userData._PVPBonus, true);
            SetVSInfoSlot(i, enemyData._MyHeros.GetCharacter(enemyData._MyTeams._BattleTeam.GetTeamMember(i)), enemyData._PVPBonus, false);
		}

        GameLayerInterface.SetLabelText(myUserNameLabel, userData.roleName);
        GameLayerInterface.SetLabelText(counterUserNameLabel, enemyData.roleName);
    }

    private void SetVSInfoSlot(int slot, HeroDataBase character, PVP_BONUS_TYPE[] pvpBonus, bool self)
    {
        UISprite[] heads = self ? myPlayersHead : counterPlayersHead;
        UISprite[] professionals = self ? myPlayersProfessional : counterPlayersProfessional;
        UISprite[] quality = self ? myPlayersQuality : counterPlayersQuality;
        UILabel[] bonusInfo = self ? myPlayersInfo : counterPlayersInfo;

        // The bonus is read before the null check, so the bonus array must cover the slot even
        // when it is empty.
        PVP_BONUS_TYPE bonus = pvpBonus[slot];
        if (null == character)
        {
            // An empty slot hides the quality sprite's parent object and leaves the other widgets
            // as they were.
            NGUITools.SetActiveSelf(quality[slot].cachedTransform.parent.gameObject, false); 
            return;
        }

        ActorData actorData = character._ActorData;
        NGUITools.SetActiveSelf(quality[slot].cachedTransform.parent.gameObject, true);
        Interface.ChangeSprite(heads[slot], actorData.RoleUIAtlas, actorData.RoleUISprite);

        // Other bonus types leave the label text from any earlier show.
        switch (bonus)
        {
            case PVP_BONUS_TYPE.ATTACK:
                // The localized text is a format string whose {0} takes the percentage; NGUI's
                // [ff3030]...[-] tags colour it.
                GameLayerInterface.SetLabelText(bonusInfo[slot], string.Format("[ff3030]" + Localization.Localize("UI_PREBATTLE_PVP_ATT") + "[-]", PVPBonusItem.GetBonusAttackPercent(bonus)));
                break;
            case PVP_BONUS_TYPE.DEFENCE:
                GameLayerInterface.SetLabelText(bonusInfo[slot], string.Format("[00deff]" + Localization.Localize("UI_PREBATTLE_PVP_DEF") + "[-]", PVPBonusItem.GetBonusDefencePercent(bonus)));
                break;
            case PVP_BONUS_TYPE.HP:
                GameLayerInterface.SetLabelText(bonusInfo[slot], string.Format("[30ff43]" + Localization.Localize("UI_PREBATTLE_PVP_HP") + "[-]", PVPBonusItem.GetBonusHPPercent(bonus)));
                break;
        }

        GameLayerInterface.SetHeroQualitySprite(quality[slot], actorData.RoleQuality);
        GameLayerInterface.SetActorProfessionalSprite(professionals[slot], actorData.Professinal, true);
    }
}
