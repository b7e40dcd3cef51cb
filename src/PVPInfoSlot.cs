/*
 * Shows one hero in a PVP lineup slot and lets the player pick a bonus type for that slot through
 * tabs. OnAwake tags each tab with the PVP_BONUS_TYPE equal to its position and routes tab
 * selection to OnSelectPVPBonus. SetCharacter stores the slot index and hides the slot when there
 * is no hero; otherwise it fills the labels and sprites from the hero's actor data. Picking a tab
 * records the bonus in the user's _PVPBonus at that index and shows a colored, localized
 * description with the bonus percent.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using UnityEngine;

public class PVPInfoSlot : MonoExtension
{
    public UILabel levelLabel;
    public UILabel nameLabel;
    public UILabel descLabel;
    public ImageGrouper gradesGrouper;
    public ImageGrouper skillGrouper;
    public UISprite professinalSprite;
    public UISprite heroSprite;
    public UISprite qualitySprite;
    public UISprite[] skillSprites;
    public UITabItem[] tabItems;

    private int index;

    protected override void OnAwake()
    {
        base.OnAwake();
        for (int i = 0; i < tabItems.Length; i++)
        {
            // Tab order must match enum order: tab 0 carries bonus value 0, tab 1 carries value 1,
            // and so on.
            tabItems[i].userData = (PVP_BONUS_TYPE)i;
            tabItems[i]._OnTabSelected = this.OnSelectPVPBonus;
        }
    }

    public void SetCharacter(int index, HeroDataBase hero)
    {
        this.index = index;
        // The index is stored before this null check, so an empty slot still keeps its position.
        NGUITools.SetActiveSelf(_CachedGameObject, null != hero);
        if (null == hero) return;

        GameLayerInterface.SetLevelLabelText(levelLabel, hero._Level);
        GameLayerInterface.SetLabelText(nameLabel, hero._ActorData.RoleName);
        GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, hero._ActorData);
        GameLayerInterface.SetHeroQualitySprite(qualitySprite, hero._ActorData.RoleQuality);
        for (int i = 0; i < tabItems.Length; i++)
        {
            // Each slot's tabs form their own radio group, so picking a tab only affects the tabs
            // in that slot. Slot 0 uses group 1 and slot 2 uses group 3, which keeps every slot
            // off group 0, the value NGUI treats as no group.
            tabItems[i].GetComponent<UIToggle>().group = index + 1;
        }
        Interface.ChangeSprite(heroSprite, hero._ActorData.RoleUIAtlas, hero._ActorData.RoleUISprite);
        gradesGrouper.SetEnabledCount(hero._ActorData.RoleQuality);

        // Each profession selects a fixed sprite name. Any other value leaves the previous sprite
        // in place.
        switch (hero._ActorData.Professinal)
        {
            case PROFESSIONAL.ATTACK:
                Interface.ChangeSprite(professinalSprite, "gongjixing");
                break;
            case PROFESSIONAL.DEFENCE:
                Interface.ChangeSprite(professinalSprite, "fangyuxing");
                break;
            case PROFESSIONAL.TREATMENT:
                Interface.ChangeSprite(professinalSprite, "fuzhuxing");
                break;
            case PROFESSIONAL.COMPLEX:
                Interface.ChangeSprite(professinalSprite, "zonghexing");
                break;
        }
    }

    void OnSelectPVPBonus(object obj)
    {
        var bonusType = (PVP_BONUS_TYPE)obj;
        // The index comes from the latest SetCharacter call.
        FriendManager._Get.userData._PVPBonus[index] = bonusType;
        switch (bonusType)
        {
            case PVP_BONUS_TYPE.ATTACK:
                // The localized string is the format pattern, and the percent fills its
                // placeholder. The color tags wrap the whole text. Bonus types not listed leave
                // descLabel unchanged.
                GameLayerInterface.SetLabelText(descLabel, string.Format("[e07471]" + Localization.Localize("UI_PREBATTLE_PVP_ATT") + "[-]", PVPBonusItem.GetBonusAttackPercent(bonusType)));
                break;
            case PVP_BONUS_TYPE.DEFENCE:
                GameLayerInterface.SetLabelText(descLabel, string.Format("[75cecd]" + Localization.Localize("UI_PREBATTLE_PVP_DEF") + "[-]", PVPBonusItem.GetBonusDefencePercent(bonusType)));
                break;
            case PVP_BONUS_TYPE.HP:
                GameLayerInterface.SetLabelText(descLabel, string.Format("[70ea73]" + Localization.Localize("UI_PREBATTLE_PVP_HP") + "[-]", PVPBonusItem.GetBonusHPPercent(bonusType)));
                break;
        }
    }
}
