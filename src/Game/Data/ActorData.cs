/*
 * Holds one role's configuration record: identity and type, combat stats, asset and UI names,
 * skill lists, animation key events, body sizes, effect IDs and display flags. Every member is a
 * public field with no logic, so nothing here keeps KeyEventSize in step with KeyEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Data
{
	public struct ActorData
	{
		public uint RolePID;

		public string RoleName;

		public ACTOR_TYPE RoleType;

		public PROFESSIONAL Professinal;

		public Int32 RoleQuality;

		public ACTOR_CATEGORY category;		// 角色展示阵营(影响角色语音)

		public bool isActivity;				// 是否处于活动期间

		public string RoleEnhanceID;				// 强化消耗流水Id
		public uint RoleEnhanceStatusID;
		public string RoleExpID;					// 进阶消耗流水ID
		public uint RoleExpStatusID;
		public string RoleSellID;					// 出售奖励

		public string RoleBundleName;

		public string RoleModelName;

		public string RoleSkinName;

		public Single RoleMoveSpeed;

		public Single RoleAttackSpeed;

		public Int32 RoleLife;

		public Int32 RoleAttack;

		public Int32 RoleDefence;

		public float RoleCritChance;

		public Int32 RoleCritStrikeDamage;

		public float RoleDodgeRate;

		public float RoleDebuffSpellRate;

		public float RoleDebuffDispelRate;

		public string RoleUIAtlas;

		public string RoleUISprite;

		public uint normalSkill;

		/// <summary>
		/// Because this is a struct, a copy gets its own value fields but shares these List objects
		/// with the original, so editing skills through a copy changes both.
		/// </summary>
		public List<uint> skills;

		public List<Int32> skillRates;

		public Int32 KeyEventSize;

		public List<String> KeyEvents;

		public Single uiScale;

		public Single scale;

		public Single height;

		public Single radius;

		public Single patrolRange;

		public float sightDistance;

		public float dashRange;

		public float dashSpeed;
		
		public string RoleEffId;		// 角色自身特效
		public string FootEffId;		// 角色脚下特效
		public string WeaponEffId;		// 角色武器特效

		public bool canCompose;			// 只表示是否可以合成，其他均以职业和星级来判断

		public ACTOR_VISIBLE visible;	// 队伍展示可见性
	}
}
