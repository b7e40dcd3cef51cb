/*
 * Routes combat events from the level to HUD widgets: handlers registered in BeforeStart create,
 * update and delete one CombatHUD per actor, and spawn or remove drop-item markers. Each CombatHUD
 * is stored in combatHUDs under the actor's _HudNode transform, and later events for that actor
 * look the HUD up by the same transform and skip the HUD work when it is not registered. Status
 * events are turned into glyph indices by MapStatusIndex before being bubbled. Close deletes all
 * live HUDs and empties the dictionary.
 */
using System.Collections.Generic;
using Game.Data;
using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// 关卡界面
/// </summary>
public class BaseLevelInterface : InterfacePage
{
    /// <summary>
    /// 关卡上的HUD层, 包含战斗文字, HP条等
    /// </summary>
    public HUDContainer hudContainer;

    /// <summary>
    /// HUD字典, 每个HUD都绑定到一个战斗逻辑中的节点上
    /// </summary>
    protected Dictionary<Transform, CombatHUD> combatHUDs = new Dictionary<Transform, CombatHUD>();

    /// <summary>
    /// HP bar tint that ActivateHP uses for actors that are not players; players get white.
    /// </summary>
    private Color monsterHPColor = new Color(0.87f, 0.035f, 0.0f);

    #region Implement Interface Behaviour

    /// <summary>
    /// Binds each event name to its handler, and these names are what the dispatching side must
    /// use; for example DropItem.OnPickUpItem sends PickUp.DropItem, which lands in PickUpDropItem.
    /// </summary>
    protected override void BeforeStart()
    {
        base.BeforeStart();

        this.RegisterEventHandler("Create.CombatHUD", this.CreateCombatHUD);
        this.RegisterEventHandler("Create.DropItem", this.CreateDropItem);
        this.RegisterEventHandler("Delete.CombatHUD", this.DeleteCombatHUD);
        this.RegisterEventHandler("Refresh.HP", this.RefreshHP);
        this.RegisterEventHandler("Activate.HP", this.ActivateHP);
        this.RegisterEventHandler("Activate.Status", this.ActivateStatus);
        this.RegisterEventHandler("Activate.CombatStatus", this.ActivateCombatStatus);
        this.RegisterEventHandler("Activate.Name", this.ActivateName);
        this.RegisterEventHandler("PickUp.DropItem", this.PickUpDropItem);
    }

    public override void Close()
    {
        base.Close();

        // Each HUD is deleted through the container before the dictionary is cleared, so no HUD
        // outlives its entry.
        foreach (var pair in combatHUDs)
            HUDContainer.DeleteCombatHUD(pair.Value);
        combatHUDs.Clear();
    }

    #endregion

    #region Event Processing

    /// <summary>
    /// Builds a HUD for the actor in the "actor" parameter, binds it to the actor's _HudNode and
    /// registers it under that node.
    /// </summary>
    private void CreateCombatHUD(HashParameters parameters)
    {
        var actor = parameters.Get<Actor>("actor");
        var target = actor._HudNode;

        var combatHUD = this.hudContainer.Create();
        // 非Boss怪物显示HP条, Boss有大血条
        combatHUD.ShowHPBar(!actor.IsBoss());
        // The local player's numbers use a different bitmap font from everyone else's.
        combatHUD.SelectFont(actor.IsMinePlayer() ? "GUI/Font/BMP/BattleFont2" : "GUI/Font/BMP/BattleFont");
        combatHUD.uiCamera = this._RootUICamera.cachedCamera;
        combatHUD.SetTargetNode(target);
        // Dictionary.Add throws if this node already has a HUD, so Delete.CombatHUD must come
        // before a second Create.CombatHUD for the same actor.
        this.combatHUDs.Add(target, combatHUD);
    }

    /// <summary>
    /// The created marker is not stored; it is identified later by the DropItem reference that
    /// comes back with PickUp.DropItem.
    /// </summary>
    private void CreateDropItem(HashParameters parameters)
    {
        var bindTarget = parameters.Get<GameObject>("bindTarget");
        var atlasName = parameters.Get<string>("atlasName");
        var spriteName = parameters.Get<string>("spriteName");
        // itemName falls back to an empty string, which leaves the name label blank.
        var itemName = parameters.Get<string>("itemName", string.Empty);

        var dropItem = this.hudContainer.CreateDropItem();
        dropItem.uiCamera = this._RootUICamera.cachedCamera;
        dropItem.SetBindTarget(bindTarget.transform);
        dropItem.ChangeApperance(atlasName, spriteName);
        dropItem.SetName(itemName);
    }

    private void DeleteCombatHUD(HashParameters parameters)
    {
        var actor = parameters.Get<Actor>("actor");
        var target = actor._HudNode;
        // An actor with no registered HUD is ignored, so a repeated delete does nothing.
        if (!this.combatHUDs.ContainsKey(target))
            return;
        var hud = this.combatHUDs[target];
        HUDContainer.DeleteCombatHUD(hud);
        this.combatHUDs.Remove(target);
    }

    private void RefreshHP(HashParameters parameters)
    {
        // A positive delta bubbles damage text, a negative one bubbles recovery text, and zero
        // updates only the bar; maxValue defaults to 1.
        var delta = parameters.Get<int>("delta", 0);
        var HP = parameters.Get<int>("value");
        var maxHP = parameters.Get<int>("maxValue", 1);
        var actor = parameters.Get<Actor>("actor");
        var critical = parameters.Get<bool>("critical", false);

        // RefreshHPInternal returns null when the actor has no HUD, which stops the text bubbling
        // below.
        var combatHUD = this.RefreshHPInternal(HP, maxHP, actor);
        if (null == combatHUD)
            return;
        // Example: delta 35 with critical true bubbles "35" in the critical style, while delta -20
        // passes "-20" to the recovery text.
        if (delta > 0)
            combatHUD.BubbleDamageText(delta.ToString(), critical);
        else if (delta < 0)
            combatHUD.BubbleRecoverText(delta.ToString());
    }

    private void ActivateHP(HashParameters parameters)
    {
        var activate = parameters.Get<bool>("activate", true);
        var actor = parameters.Get<Actor>("actor");
        if (null != actor)
        {
            // Even without a registered HUD, a boss still toggles the container's boss bar below.
            var target = actor._HudNode;
            if (this.combatHUDs.ContainsKey(target))
            {
                var combatHUD = this.combatHUDs[target];
                // Players get a white bar and every other actor gets monsterHPColor.
                combatHUD.ShowHPBar(activate, actor.IsPlayer() ? Color.white : this.monsterHPColor);
                // For a boss the small bar is shown and then hidden again at once, so only the big
                // boss bar reflects activate.
                if (actor.IsBoss())
                    combatHUD.ShowHPBar(false);
            }
            if (actor.IsBoss())
                this.hudContainer.ShowBossHPBar(activate);
        }
    }

    private void ActivateName(HashParameters parameters)
    {
        var actor = parameters.Get<Actor>("actor");
        // The name defaults to the role name from the actor's data when no "name" parameter is
        // given.
        var name = parameters.Get<string>("name", actor._ActorData._ActorData.RoleName);
        if (null != actor)
        {
            var target = actor._HudNode;
            if (this.combatHUDs.ContainsKey(target))
            {
                var combatHUD = this.combatHUDs[target];
                combatHUD.ShowName(name);
            }
        }
    }

    private void ActivateStatus(HashParameters parameters)
    {
        var actor = parameters.Get<Actor>("actor");
        var target = actor._HudNode;
        if (this.combatHUDs.ContainsKey(target))
        {
            var combatHUD = this.combatHUDs[target];

            // A missing type defaults to COUNT, for which MapStatusIndex returns 0, so nothing is
            // bubbled.
            var type = parameters.Get<BUFF_TYPE>("type", BUFF_TYPE.COUNT);
            int[] arr;
            var glyphCount = this.MapStatusIndex(type, out arr);
            // MapStatusIndex writes into a fresh array of three slots, so the count it returns
            // must not exceed three.
            GeneralUtils.Assert(glyphCount <= arr.Length);

            var action = parameters.Get<BUFF_ACTION>("action", BUFF_ACTION.NONE);
            // Glyphs are staggered by a quarter second each; VIOLENT's three glyphs start at 0,
            // 0.25 and 0.5 seconds.
            for (int i = 0; i < glyphCount; ++i)
                combatHUD.BubbleStatusText(arr[i], action, 0.25f * i);
        }
    }

    private void ActivateCombatStatus(HashParameters param)
    {
        var actor = param.Get<Actor>("actor");
        var target = actor._HudNode;

        if (this.combatHUDs.ContainsKey(target))
        {
            var combatHUD = this.combatHUDs[target];

            var action = param.Get<string>("action", string.Empty);
            // Only "Miss" and "LvUp" produce a status glyph; any other action string shows
            // nothing.
            if (GeneralUtils.IsStringEqual(action, "Miss"))
                combatHUD.BubbleStatusText(8, Color.white, 0.0f);

            if (GeneralUtils.IsStringEqual(action, "LvUp"))
                combatHUD.BubbleStatusText(74);
        }
    }

    private void PickUpDropItem(HashParameters parameters)
    {
        var dropItem = parameters.Get<DropItem>("dropItem");
        // The container removes the marker that reported its own pickup.
        this.hudContainer.DeleteDropItem(dropItem);
    }

    #endregion

    #region Internal Method

    /// <summary>
    /// Fills array with the status-glyph indices for a buff type and returns how many are valid;
    /// unused slots stay 0.
    /// </summary>
    private int MapStatusIndex(BUFF_TYPE buffType, out int[] array)
    {
        array = new int[3];
        switch (buffType)
        {
            case BUFF_TYPE.ACTOR_ATTACK:
                array[0] = 2;
                return 1;
            case BUFF_TYPE.ACTOR_DEFENCE:
                array[0] = 1;
                return 1;
            case BUFF_TYPE.ACTOR_HP:
                // Types that return 0 bubble no glyph.
                return 0;
            case BUFF_TYPE.ATTACK_SPEED:
                array[0] = 3;
                return 1;
            case BUFF_TYPE.BLEED:
                array[0] = 7;
                return 1;
            case BUFF_TYPE.DEBUFF_RESIST:
                return 0;
            case BUFF_TYPE.DIZZINESS:
                array[0] = 10;
                return 1;
            case BUFF_TYPE.DOUBLE_GOLD:
                return 0;
            case BUFF_TYPE.FEAR:
                array[0] = 6;
                return 1;
            case BUFF_TYPE.FLAME:
                array[0] = 13;
                return 1;
            case BUFF_TYPE.FREEZE:
                array[0] = 0;
                return 1;
            case BUFF_TYPE.GOD:
                array[0] = 14;
                return 1;
            case BUFF_TYPE.MOVE_SPEED:
                array[0] = 11;
                return 1;
            case BUFF_TYPE.POISON:
                array[0] = 12;
                return 1;
            case BUFF_TYPE.TRAP:
                // TRAP leaves the switch and reaches the final return 0, as does any type not
                // listed, including COUNT.
                break;
            case BUFF_TYPE.TREATMENT:
                array[0] = 4;
                return 1;
            // The only type with several glyphs: the attack, attack-speed and move-speed indices
            // used by their single-glyph cases.
            case BUFF_TYPE.VIOLENT:
                array[0] = 2;
                array[1] = 3;
                array[2] = 11;
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Virtual so a derived level interface can change how HP reaches the HUD; returns the updated
    /// HUD, or null when the actor has none.
    /// </summary>
    protected virtual CombatHUD RefreshHPInternal(int HP, int maxHP, Actor actor)
    {
        var target = actor._HudNode;
        if (!this.combatHUDs.ContainsKey(target))
            return null;
        var hud = this.combatHUDs[target];
        // Sets the bar's fill ratio; HP 30 of maxHP 120 gives 0.25.
        hud.SetHP((float)HP / (float)maxHP);
        return hud;
    }

    #endregion
}
