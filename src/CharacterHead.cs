/*
 * Drives one character portrait panel in a level: Init resolves the character's data from
 * FriendManager, on the enemy or own side by _Enemy, records its unique id and prepares
 * mode-specific state; SetHP, SetSkillCoolTime and the SetCharacterSprite overloads then update
 * the widgets. In PVP mode the panel shows percentage HP, skill icons with cooldown masks indexed
 * by the skillIDs list built in Init, and strategy and grade icons. Outside PVP it shows absolute
 * HP and drives a shared screenWarning object. Buff icons are filled once in Init, and only for
 * the own team's leader.
 */
using System.Collections.Generic;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class CharacterHead : MonoExtension
{
    public ImageGrouper gradeGrouper;
    public ImageGrouper skillGrouper;
    public UILabel      HPLabel;
    public UILabel      levelLabel;
    public UILabel      enchantLabel;
    public UISlider     HPSlider;
    public UISprite     characterSprite;
    public UISprite     strategySprite;
    public UISprite     warningSprite;
    public UISprite     maskSprite;
    public UISprite     qualitySprite;
    public UISprite[]   skillSprites;
    public UISprite[]   skillMaskSprites;
    public UISprite[] buffSprites;
    /// <summary>
    /// Chooses the enemy or own-side lookup in Init and keeps buff icons off for enemies.
    /// </summary>
    public bool        _Enemy;

    private GameObject   screenWarning;
    private List<uint>   skillIDs;
    private uint         acId;

    /// <summary>
    /// Must run before the other methods, since it sets acId, skillIDs and screenWarning, which
    /// they read.
    /// </summary>
    public void Init(uint characterUniqueId)
    {
        var characterDataBase = this._Enemy ? GlobalMonoSingleton<FriendManager>._Get.GetEnemyCharacterData(characterUniqueId)
                                            : GlobalMonoSingleton<FriendManager>._Get.GetMyCharacterData(characterUniqueId);
        this.acId = characterDataBase._UniqueID;
        if (TSingleton<CoreContext>._Get._GameMode != GAME_MODE.PVP)
        {
            // The screen warning object belongs to LevelInterface and is fetched by name; it
            // starts hidden.
            this.screenWarning     = (GameObject)InterfaceManager.RequestVariable<LevelInterface>("screenWarning");
            NGUITools.SetActiveSelf(this.screenWarning, false);
        }
        else
        {
            // The list order becomes the skill icon order, so index i here matches
            // skillMaskSprites[i] in SetSkillCoolTime.
            this.skillIDs = new List<uint>();
            for (var i = 0; i < characterDataBase._ActorData.skills.Count; ++i)
            {
                var skillData = TSingleton<DataManager>._Get.GetSkillData(characterDataBase._ActorData.skills[i]);
                // The normal skill is skipped, so only the actor's other skills get icons.
                if (characterDataBase._ActorData.normalSkill == characterDataBase._ActorData.skills[i])
                {
                    continue;
                }

                skillIDs.Add(skillData.Skill_ID);
            }
        }

        this.UpdateBuffIcons();
        this.SetCharacterSprite(characterDataBase);
        this.warningSprite.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the cooldown mask for a skill to remaining over total; 3 of 12 seconds left gives a
    /// fill of 0.25.
    /// </summary>
    public void SetSkillCoolTime(uint skillID, float remaining, float total)
    {
        var ratio = remaining / total;

        var index = this.skillIDs.FindIndex(id => id == skillID);
        // Skills not in the list, or beyond the number of mask sprites, are ignored.
        if (index < 0 || index >= this.skillMaskSprites.Length)
            return;

        this.skillMaskSprites[index].fillAmount = ratio;
    }

    #region UI Sprite

    public void SetHP(int HP, int maxHP)
    {
        if (TSingleton<CoreContext>._Get._GameMode == GAME_MODE.PVP)
        {
            // PVP shows a rounded percentage; 37 of 120 HP gives 30.83, shown as "31%".
            var value = Mathf.Round((float)HP / (float)maxHP * 100.0f);
            this.HPLabel.text = value.ToString() + "%";
            // The mask appears when the rounded value is 0, so anything under 0.5% counts as
            // defeated here.
            NGUITools.SetActiveSelf(this.maskSprite.cachedGameObject, value <= 0.0f);
        }
        else
        {
            this.HPLabel.text = HP + "/" + maxHP;
            this.warningSprite.cachedGameObject.SetActive(HPSlider.value <= 0.2f);
        }

        this.HPSlider.value = (float)HP / (float)maxHP;
        // The warning sprite shows only between 0 and 20% exclusive of 0, so a defeated character
        // shows no warning.
        NGUITools.SetActiveSelf(this.warningSprite.cachedGameObject, this.HPSlider.value <= 0.2f && this.HPSlider.value > 0.0f);
        if (null != this.screenWarning)
            this.screenWarning.SetActive(this.HPSlider.value <= 0.2f);
    }

    /// <summary>
    /// Runs the HeroDataBase overload first and then sets the level label again from the actor's
    /// live property level, so that level wins over the stored one.
    /// </summary>
    public void SetCharacterSprite(Actor actor)
    {
        this.SetCharacterSprite(actor._ActorData as HeroDataBase);
        GameLayerInterface.SetLevelLabelText(this.levelLabel, (uint)actor._PropertyComponent._Level);
    }

    public void SetCharacterSprite(HeroDataBase character)
    {
        var actorData = character._ActorData;
        GameLayerInterface.SetEnhanceLevelLabelText(this.enchantLabel, character._StrengthenLevel);
        GameLayerInterface.SetHeroQualitySprite(this.qualitySprite, actorData.RoleQuality);
        GameLayerInterface.SetLevelLabelText(this.levelLabel, character._Level);
        this.gradeGrouper.SetEnabledCount(actorData.RoleQuality);
        this.SetCharacterSprite(actorData);
    }

    public void SetCharacterSprite(ActorData actorData)
    {
        // A RolePID of 0 hides the portrait.
        NGUITools.SetActiveSelf(this.characterSprite.cachedGameObject, actorData.RolePID != 0);
        Interface.ChangeSprite(this.characterSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
        GameLayerInterface.SetHeroQualitySprite(this.qualitySprite, actorData.RoleQuality);

        var isPVP = TSingleton<CoreContext>._Get._GameMode == GAME_MODE.PVP;
        // Strategy, grade and skill icons are PVP only, and skill icons are built from the
        // skillIDs list filled in Init.
        NGUITools.SetActiveSelf(strategySprite.cachedGameObject, isPVP);
        NGUITools.SetActiveSelf(gradeGrouper._CachedGameObject, isPVP);
        NGUITools.SetActiveSelf(skillGrouper._CachedGameObject, isPVP);
        if (isPVP)
            GameLayerInterface.SetSkillGrouper(this.skillGrouper, this.skillSprites, this.skillIDs);
    }

    #endregion

    /// <summary>
    /// Fills buffSprites from slot 0 in a fixed order; each active buff group takes the next free
    /// slot.
    /// </summary>
    private void UpdateBuffIcons()
    {
        if (this._Enemy)
            return;

        // Only the member at index 0 of the battle team gets buff icons.
        var isMyLeader = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMemberIndex(this.acId) == 0;
        if (!isMyLeader)
            return;
        
        // Example: with an attack item and an auto-cast item, slot 0 gets BUFF1 and slot 1 gets
        // BUFF4; slots not reached are left as they are.
        var buffIndex = 0;
        if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.ATTACKBUFF) ||
            TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_ATT1) ||
            TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_ATT2))
        {
            NGUITools.SetActiveSelf(this.buffSprites[buffIndex].cachedGameObject, true);
            Interface.ChangeSprite(this.buffSprites[buffIndex++], "BUFF1");
        }

        if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF) ||
            TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_DEF1) ||
            TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_DEF2))
        {
            NGUITools.SetActiveSelf(this.buffSprites[buffIndex].cachedGameObject, true);
            Interface.ChangeSprite(this.buffSprites[buffIndex++], "BUFF2");
        }

        if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.ADDHELPTIME))
        {
            NGUITools.SetActiveSelf(this.buffSprites[buffIndex].cachedGameObject, true);
            Interface.ChangeSprite(this.buffSprites[buffIndex++], "BUFF3");
        }

        if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.AUTOCAST))
        {
            NGUITools.SetActiveSelf(this.buffSprites[buffIndex].cachedGameObject, true);
            Interface.ChangeSprite(this.buffSprites[buffIndex++], "BUFF4");
        }
    }


    #region Event Processing

    private void OnZoom()
    {
        // Points the level camera at this character, passing whether it is on the player's side.
        LevelManager._Controller.SetCameraTarget(this.acId, !_Enemy);
    }

    #endregion
}
