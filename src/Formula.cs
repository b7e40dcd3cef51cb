/*
 * Turns table rows, equipment and battle state into actor stats, damage and endless-mode values.
 * Each stat is built in two stages: CalculateFixHP and its siblings add the table base, flat
 * equipment bonuses and, for heroes, level and enhance rows; CalculateHP and its siblings then
 * apply one summed percentage from equipment, PvP position, formation and one-shot items.
 * InitActorProperty copies those results into a PropertyComponent, InitBountyMonsterProperty calls
 * it and rescales the result, and ApplyEndlessProperty adds onto a component that is already
 * filled.
 */
using System;
using UnityEngine;

using Game.Extension;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;

public class Formula
{
	/// <summary>
	/// For an actor that is not a HeroDataBase, the level and strengthen arguments are ignored and
	/// the result is the table life plus GetEquipmentBonus.
	/// </summary>
	public static int CalculateFixHP(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var HP = actorDataBase._ActorData.RoleLife;
		HP += actorDataBase.GetEquipmentBonus(PROPERTY_TYPE.HP); 
		var hero = actorDataBase as HeroDataBase;
		if (hero != null) {
			var statusUpData = hero._StatusUpData;
			var enhanceData = hero._EnhanceStatusData;
			HP += GetLevelBonus(level, ref statusUpData, PROPERTY_TYPE.HP);
			HP += GetEnhanceBonus(strengthenLevel, ref enhanceData, PROPERTY_TYPE.HP);
		}
		return HP;
	}
	/// <summary>
	/// Equipment percent applies to every actor. PvP, formation and one-shot percents apply only to
	/// a hero that belongs to its owner and sits in the owner's battle team, and one-shot items
	/// also require the owner to be the local user from FriendManager. Example: flat 1001 with 10
	/// percent in total gives 1001 + ceil(100.1) = 1102, so fractional bonuses round up.
	/// </summary>
	public static int CalculateHP(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var HP = CalculateFixHP(actorDataBase, level, strengthenLevel);
		var hero = actorDataBase as HeroDataBase;
		var user = actorDataBase._Owner;
		var bonusPercent = actorDataBase.GetEquipmentBonusPercent(PROPERTY_TYPE.HP);
		if (hero != null && user != null && user._MyTeams._BattleTeam != null &&
		    user._MyHeros.IsMyCharacter(actorDataBase) && user._MyTeams.InBattleTeam(hero._UniqueID)) {
			// The team slot index selects this hero's entry in the owner's _PVPBonus array, so
			// that array needs an entry for every position the team can return.
			var pos = user._MyTeams._BattleTeam.GetTeamMemberIndex(hero._UniqueID);
			bonusPercent += PVPBonusItem.GetBonusHPPercent(user._PVPBonus[pos]);
			bonusPercent += user._MyTeams._BattleTeam._FormationHPPercent;
			if (user == FriendManager._Get.userData) {
				bonusPercent += BattleOneShotItem.GetOneShotHPPercent(TSingleton<CoreContext>._Get._OneShotItems);
			}
		}
		return HP + Mathf.CeilToInt(HP * bonusPercent * 0.01f);
	}
	/// <summary>
	/// HeroDataBase._HP reads through this overload, so every read of a hero's HP recomputes the
	/// whole chain.
	/// </summary>
	public static int CalculateHP(ActorDataBase actorDataBase)
	{
		return CalculateHP(actorDataBase, actorDataBase._Level, actorDataBase._StrengthenLevel);
	}
	/// <summary>
	/// Level-30 HP from the table row alone, with no equipment, enhance or percent bonus. Level 30
	/// is the last level for which GetLevelBonus still reads a row.
	/// </summary>
	public static int CalculateMaxHP(ref ActorData actorData)
	{
		var HP = actorData.RoleLife;
		HP += GetLevelBonus(30, ref actorData, PROPERTY_TYPE.HP);
		return HP;
	}

	public static int CalculateFixAttack(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var attack = actorDataBase._ActorData.RoleAttack;
		attack += actorDataBase.GetEquipmentBonus(PROPERTY_TYPE.ATTACK); 
		var hero = actorDataBase as HeroDataBase;
		if (hero != null) {
			var statusUpData = hero._StatusUpData;
			var enhanceData = hero._EnhanceStatusData;
			attack += GetLevelBonus(level, ref statusUpData, PROPERTY_TYPE.ATTACK);
			attack += GetEnhanceBonus(strengthenLevel, ref enhanceData, PROPERTY_TYPE.ATTACK);
		}
		return attack;
	}
	/// <summary>
	/// Same gating and rounding as CalculateHP but with attack percentages. The three attack
	/// one-shot items together add up to 70 percent.
	/// </summary>
	public static int CalculateAttack(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var attack = CalculateFixAttack(actorDataBase, level, strengthenLevel);
		var hero = actorDataBase as HeroDataBase;
		var user = actorDataBase._Owner;
		var bonusPercent = actorDataBase.GetEquipmentBonusPercent(PROPERTY_TYPE.ATTACK);
		if (hero != null && user != null && user._MyTeams._BattleTeam != null &&
		    user._MyHeros.IsMyCharacter(actorDataBase) && user._MyTeams.InBattleTeam(hero._UniqueID)) {
			var pos = user._MyTeams._BattleTeam.GetTeamMemberIndex(hero._UniqueID);
			bonusPercent += PVPBonusItem.GetBonusAttackPercent(user._PVPBonus[pos]);
			bonusPercent += user._MyTeams._BattleTeam._FormationAttackPercent;
			if (user == FriendManager._Get.userData) {
				bonusPercent += BattleOneShotItem.GetOneShotAttackPercent(TSingleton<CoreContext>._Get._OneShotItems);
			}
		}
		return attack + Mathf.CeilToInt(attack * bonusPercent * 0.01f);
	}
	public static int CalculateAttack(ActorDataBase actorDataBase)
	{
		return CalculateAttack(actorDataBase, actorDataBase._Level, actorDataBase._StrengthenLevel);
	}
	public static int CalculateMaxAttack(ref ActorData actorData)
	{
		var attack = actorData.RoleAttack;
		attack += GetLevelBonus(30, ref actorData, PROPERTY_TYPE.ATTACK);
		return attack;
	}

	public static int CalculateFixDefence(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var defence = actorDataBase._ActorData.RoleDefence;
		defence += actorDataBase.GetEquipmentBonus(PROPERTY_TYPE.DEFENCE); 
		var hero = actorDataBase as HeroDataBase;
		if (hero != null) {
			var statusUpData = hero._StatusUpData;
			var enhanceData = hero._EnhanceStatusData;
			defence += GetLevelBonus(level, ref statusUpData, PROPERTY_TYPE.DEFENCE);
			defence += GetEnhanceBonus(strengthenLevel, ref enhanceData, PROPERTY_TYPE.DEFENCE);
		}
		return defence;
	}
	/// <summary>
	/// Same gating and rounding as CalculateHP. Defence one-shot items add up to 35 percent.
	/// </summary>
	public static int CalculateDefence(ActorDataBase actorDataBase, uint level, uint strengthenLevel)
	{
		var defence = CalculateFixDefence(actorDataBase, level, strengthenLevel);
		var hero = actorDataBase as HeroDataBase;
		var user = actorDataBase._Owner;
		var bonusPercent = actorDataBase.GetEquipmentBonusPercent(PROPERTY_TYPE.DEFENCE);
		if (hero != null && user != null && user._MyTeams._BattleTeam != null &&
		    user._MyHeros.IsMyCharacter(actorDataBase) && user._MyTeams.InBattleTeam(hero._UniqueID)) {
			var pos = user._MyTeams._BattleTeam.GetTeamMemberIndex(hero._UniqueID);
			bonusPercent += PVPBonusItem.GetBonusDefencePercent(user._PVPBonus[pos]);
			bonusPercent += user._MyTeams._BattleTeam._FormationDefencePercent;
			if (user == FriendManager._Get.userData) {
				bonusPercent += BattleOneShotItem.GetOneShotDefencePercent(TSingleton<CoreContext>._Get._OneShotItems);
			}
		}
		return defence + Mathf.CeilToInt(defence * bonusPercent * 0.01f);
	}
	public static int CalculateDefence(ActorDataBase actorDataBase)
	{
		return CalculateDefence(actorDataBase, actorDataBase._Level, actorDataBase._StrengthenLevel);
	}
	public static int CalculateMaxDefence(ref ActorData actorData)
	{
		var defence = actorData.RoleDefence;
		defence += GetLevelBonus(30, ref actorData, PROPERTY_TYPE.DEFENCE);
		return defence;
	}
	/// <summary>
	/// Looks up the enhance row by the actor's RoleEnhanceStatusID on each call, then defers to the
	/// row overload.
	/// </summary>
	public static int GetEnhanceBonus(uint level, ref ActorData actorData, PROPERTY_TYPE type)
	{
		var data = TSingleton<DataManager>._Get.GetEnhanceStatusData(actorData.RoleEnhanceStatusID);
		return GetEnhanceBonus(level, ref data, type);
	}
	/// <summary>
	/// Strengthen levels 1 to 10 read rows 0 to 9, and the column is the property type. Level 0 and
	/// anything above 10 add nothing, so an unstrengthened hero gets no enhance bonus.
	/// </summary>
	public static int GetEnhanceBonus(uint level, ref EnhanceStatusData enhanceData, PROPERTY_TYPE type)
	{
		var index = (int)level - 1;
		if (index < 0 || index >= 10) {
			return 0;
		}
		return enhanceData.properties[index, (int)type];
	}
	
	public static int GetLevelBonus(uint level, ref ActorData actorData, PROPERTY_TYPE type)
	{
		var data = TSingleton<DataManager>._Get.GetStatusUpData(actorData.RoleExpStatusID);
		return GetLevelBonus(level, ref data, type);
	}
	
	/// <summary>
	/// Levels 1 to 30 read rows 0 to 29, and the column is the property type. Level 0 fails the
	/// assertion. Levels above 30 add nothing.
	/// </summary>
	public static int GetLevelBonus(uint level, ref StatusUpData statusData, PROPERTY_TYPE type)
	{
		var index = (int)level - 1;
		Game.Extension.Utils.GeneralUtils.Assert(index >= 0);
		if (index >= 30) {
			return 0;
		}
		return statusData.properties[index, (int)type];
	}

	/// <summary>
	/// Both bounds start from attack minus defence, scaled by 1.8 and 2.2, with the attacker level
	/// added. A bound of 1 or less is replaced: the 1.8 bound by a random 10 to 20 and the 2.2
	/// bound by 2 plus level. The random pick is scaled by hit.DamageMul as a percentage. Example:
	/// attack 100, defence 50 and level 10 give bounds 100 and 120, and a pick of 110 with
	/// DamageMul 150 rounds to 165.
	/// </summary>
	public static int GetDamage(PropertyComponent attackerProperty, PropertyComponent hitterProperty, HitData hit)
	{
		var max_damage = (attackerProperty._Attack - hitterProperty._Defence) * 1.8f;
		if (max_damage <= 1) {
			max_damage = UnityEngine.Random.Range(10f, 20f);
		} else {
			max_damage += attackerProperty._Level;
		}
		var min_damage = (attackerProperty._Attack - hitterProperty._Defence) * 2.2f;
		if (min_damage <= 1) {
			min_damage = 2 + attackerProperty._Level;
		} else {
			min_damage += attackerProperty._Level;
		}
		var damage = UnityEngine.Random.Range(max_damage, min_damage);
		damage *= 0.01f * hit.DamageMul;
		var damageInt = UnityEngine.Mathf.RoundToInt(damage);
		// A result below zero is replaced by an integer from 10 to 19, because the integer Range
		// excludes its upper bound.
		if (damageInt < 0) {
			damageInt = UnityEngine.Random.Range(10, 20);
		}
		return damageInt;
	}


	public static void InitActorProperty(ref PropertyComponent property, ActorDataBase acData)
	{
		InitActorProperty(ref property, acData, acData._Level);
	}
	
	/// <summary>
	/// The level argument replaces the stored level only for the level bonus. Strengthen level,
	/// equipment and team bonuses still come from acData. HP starts full. Attack speed becomes a
	/// multiplier: 25 percent gives 1.25.
	/// </summary>
	public static void InitActorProperty(ref PropertyComponent property, ActorDataBase acData, uint level)
	{
		property._HP = CalculateHP(acData, level, acData._StrengthenLevel);
		property._MaxHP = property._HP;
		property._Attack = CalculateAttack(acData, level, acData._StrengthenLevel);
		property._Defence = CalculateDefence(acData, level, acData._StrengthenLevel);
		property._Level = (int)level;
		property._MoveSpeed = acData._ActorData.RoleMoveSpeed;
		property._AttackSpeed = 1 + acData.GetEquipmentBonusPercent(PROPERTY_TYPE.ATTACK_SPEED) / 100f;
	}

	/// <summary>
	/// Builds stats from the source actor at its own level, then doubles HP and adds (quality - 2)
	/// * 20 * (taskQuality - 1) to attack and defence. Example: quality 4 with task quality 3 adds
	/// 80 to each. Quality 2 or task quality 1 adds nothing, and lower values subtract.
	/// </summary>
	public static void InitBountyMonsterProperty(ref PropertyComponent property, ActorDataBase sourceActor, int taskQuality)
	{
		InitActorProperty(ref property, sourceActor);
		var propertyEx = (sourceActor._ActorData.RoleQuality - 2) * 20 * (taskQuality - 1);
		property._HP *= 2;
		property._MaxHP = property._HP;
		property._Attack = property._Attack + propertyEx;
		property._Defence = property._Defence + propertyEx;
	}

	/// <summary>
	/// Round 1 is the base round, and the clamp only stops negative values. Every 20th round and
	/// every 5th round add extra steps. For example, round 21 gives real 20, steps 1 and 4, and
	/// 142000 more HP. The bonus adds to the base stats and the actor starts at full health.
	/// </summary>
	public static void ApplyEndlessProperty(ref PropertyComponent property, int round)
	{
		var realRound = round - 1;
		realRound = Mathf.Clamp(realRound, 0, realRound);
		var rareBonusRound1 = Mathf.FloorToInt(realRound * 0.05f);
		var rareBonusRound2 = Mathf.FloorToInt(realRound * 0.2f);
		// Bonuses add to whatever the component already holds, so calling this twice for the same
		// round stacks them.
		property._MaxHP += 120000 * rareBonusRound1 + 5000 * rareBonusRound2 + 100 * realRound;
		property._Attack += 2000 * rareBonusRound1 + 200 * rareBonusRound2 + 20 * realRound;
		property._Defence += 1200 * rareBonusRound1 + 120 * rareBonusRound2 + 12 * realRound;
		property._HP = property._MaxHP;
	}

	/// <summary>
	/// Uses the same step rule and coefficients as the endless attack bonus, but counts from the
	/// round itself instead of round - 1, and rounds below 1 count as 1. Example: round 20 gives 1
	/// and 4 steps, so 2000 + 800 + 400 = 3200.
	/// </summary>
	public static int GetGimmickDamage(int round)
	{
		var realRound = Mathf.Clamp(round, 1, round);
		var rareBonusRound1 = Mathf.FloorToInt(realRound * 0.05f);
		var rareBonusRound2 = Mathf.FloorToInt(realRound * 0.2f);
		return 2000 * rareBonusRound1 + 200 * rareBonusRound2 + 20 * realRound;
	}

	/// <summary>
	/// The boss's table life minus CoreContext's _BossHP times 3600. The subtraction is not
	/// clamped.
	/// </summary>
	public static int GetWorldBossHP(uint id)
	{
		var roleData = TSingleton<DataManager>._Get.GetActorData(id);
		var HP = roleData.RoleLife - TSingleton<CoreContext>._Get._BossHP * 3600;
		return HP;
	}

	/// <summary>
	/// Adds to the caller's running totals instead of replacing them. Integer division makes the
	/// extras rise in steps: round 25 adds 1 + 2 = 3 coins and 10 + 5 = 15 score.
	/// </summary>
	public static void GetEndlessLevelReward(int round, ref int coin, ref int score)
	{
		coin += 1 + round / 10;
		score += 10 + round / 5;
	}
}
