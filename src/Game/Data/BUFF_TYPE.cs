namespace Game.Data
{
	/// <summary>
	/// 生效的Buff类型，与DebuffSpellRate和DebuffDispelRate属性对应
	/// </summary>
	public enum BUFF_TYPE
	{
		INVALID = -1,
		/// <summary>
		/// Values after FREEZE are implicit, so COUNT is 18; dropping any member, even a retired
		/// one, renumbers later types.
		/// </summary>
		FREEZE = 0,					// 冰冻
		DIZZINESS,                  // 眩晕
		TRAP,						// 禁锢，废弃
		FEAR,						// 恐惧
		TREATMENT,					// 治疗
		POISON,						// 毒
		BLEED,						// 流血
		VIOLENT,					// 暴怒
		FLAME,						// 火焰
		MOVE_SPEED,					// 移动速度Buff（废弃）
		DOUBLE_GOLD,				// 双倍金币
		SIPHON_LIFE,				// 吸血
		DEBUFF_RESIST,				// Debuff抵御
		ACTOR_ATTACK,				// 角色攻击力修改
		ACTOR_DEFENCE,				// 角色防御力修改
		ACTOR_HP,					// 角色生命值修改
		ATTACK_SPEED,				// 角色攻击速度修改
		GOD,						// 无敌
		COUNT,						// 数量
	}
}
