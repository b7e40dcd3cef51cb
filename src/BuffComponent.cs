/*
 * Keeps at most one active status effect per BUFF_TYPE on the actor, applying it on add and
 * undoing it on removal. AddBuff rejects an invalid id, a resisted negative status or a dead
 * actor. It replaces an existing buff of the same type unless that buff's priority is higher,
 * starts the visual and sound effects, and then DoBuff applies the effect with active set to true.
 * Every frame OnUpdate advances each buff's elapsed time and queues expired buffs in removeList,
 * which RemoveFromList drains through RemoveBuff after the enumeration ends. Damage and healing
 * over time run as coroutines started by name, each looping while its buff type stays in the
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Game.Extension;
using Game.Extension.Utils;
using Game.Data;

public sealed class BuffComponent : ActorComponent 
{
	/// <summary>
	/// Pairs the buff data with its elapsed seconds in now; values holds the stats captured on
	/// first apply, so removal subtracts from the same base that the boost was computed on.
	/// </summary>
	internal class BuffInfo : Base
	{
		public BuffData data;
		public float now;
		/// <summary>
		/// Cached values for init numeric disable.
		/// <summary>
		public object[] values;
	}
	/// <summary>
	/// Keyed by type, so a second buff of the same type replaces the first instead of stacking.
	/// </summary>
	private Dictionary<BUFF_TYPE, BuffInfo> buffs = new Dictionary<BUFF_TYPE, BuffInfo>();
	private List<BuffInfo> removeList = new List<BuffInfo>();

	public BuffComponent()
	{
	}

	public override void Init(ObjectInstance obj)
	{
		base.Init(obj);
	}

	public override void Reset()
	{
		ClearBuff();
		CancelInvoke();
	}
	
	// Buff method
	public bool Contain(BUFF_TYPE type)
	{
		return buffs.ContainsKey(type);
	}

	public void AddBuff(BuffData data)
	{
		if (data.id == 0)
		{
			Debug.LogError("Can NOT get BuffData");
			return;
		}
		// Because && binds tighter than ||, this reads as (negative status and DEBUFF_RESIST
		// active) or actor dead: a dead actor takes no buff at all.
		if (IsNegativeStatusBuff(data.buffType) &&
		    Contain(BUFF_TYPE.DEBUFF_RESIST) || _Actor.IsDead())
		{
			return;
		}

		if (buffs.ContainsKey(data.buffType))
		{
			// Equal priority replaces the current buff; only a strictly higher existing priority
			// keeps it. For example, existing 3 and new 3 gives a replacement, while existing 5
			// and new 3 ignores the new buff.
			if (buffs[data.buffType].data.priority > data.priority)
				return;
			
			// Removing first undoes the old buff's effects and deletes its key, so the block below
			// adds the new entry.
			RemoveBuff(data.buffType);
		}
		if (!buffs.ContainsKey(data.buffType))
		{
			BuffInfo info = new BuffInfo();
			info.data = data;
			info.now = 0f;

			buffs.Add(data.buffType, info);

			Debug.Log(string.Format("# Add buff type:{0}, buff Id:{1}. To actor Name:{2}, actor Id:{3}", data.buffType, data.id, _Actor, _Actor._ID));		
		}
		// DoFxEvent and DoSfxEvent skip empty or "0" ids, so zero ids in the data simply play
		// nothing.
		_Actor._FxComponent.DoFxEvent(data.fxid.ToString(), true);
		_Actor._FxComponent.DoFxEvent(data.fxid2.ToString(), true);
		_Actor._AudioComponent.DoSfxEvent(data.sfxid.ToString());
		DoBuff(data, true);
	}
	/// <summary>
	/// Do buff effect.
	/// <summary>
	private void DoBuff(BuffData data, bool active)
	{
		// action travels with the Activate.Status event; the stat-changing types set it to
		// INCREASE, and all others leave it as NONE.
		BUFF_ACTION action = BUFF_ACTION.NONE;

		switch (data.buffType)
		{
		case BUFF_TYPE.FREEZE:	// 冰冻
			if (active)
			{
				_Actor._SkillComponent.Reset();
				_Actor._AnimComponent.Pause();
			}
			else
			{
				_Actor._AnimComponent.Resume();
				_Actor._AnimComponent.Play("Idle", 1.0f, PlayMode.StopAll);
			}
			break;
		case BUFF_TYPE.DIZZINESS:	//晕眩
			if (active)
			{
				_Actor._SkillComponent.Reset();
				_Actor._AnimComponent.Stop();
				_Actor._AnimComponent.Play("Coma", 1.0f, PlayMode.StopAll);
			}
			else
			{
				_Actor._AnimComponent.Stop();
				_Actor._AnimComponent.Play("Idle", 1.0f, PlayMode.StopAll);
			}
			break;
		case BUFF_TYPE.TRAP:	// 陷阱
			break;
		case BUFF_TYPE.FEAR:	// 恐惧
			if (active)
			{
				// Calls DoEscape on the actor at once and then every second, until removal cancels
				// it.
				_Actor.InvokeRepeating("DoEscape", 0.0f, 1.0f);
			}
			else
			{
				UnityUtils.CancelInvoke(_Actor, "DoEscape");
			}			
			break;
		case BUFF_TYPE.TREATMENT:	// 治疗
			if (active)
			{
				// A time of zero or less applies one instant change: the argument is a percent of
				// max HP, and its sign is forced negative before RefreshHP. For example, argument
				// 10 and MaxHP 500 give 50, and RefreshHP receives -50.
				if (data.time <= 0)
				{
					int value = data.argument.ToInt();
					if (value != 0)
					{
						value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
						if (value > 0)
							value *= -1;
						_Actor.RefreshHP(value);
					}
				}
				else
				{
					StartCoroutine("TreatmentCoroutine", data);
				}
			}
			else
			{
				StopCoroutine("TreatmentCoroutine");
			}
			break;
		case BUFF_TYPE.POISON:	// 中毒
			if (active)
			{
				StartCoroutine("PoisonCoroutine", data);
			}
			else
			{
				StopCoroutine("PoisonCoroutine");
			}
			break;
		case BUFF_TYPE.BLEED:	// 流血
			if (active)
			{
				StartCoroutine("BleedCoroutine", data);
			}
			else
			{
				StopCoroutine("BleedCoroutine");
			}
			break;
		case BUFF_TYPE.VIOLENT:	// 狂暴
			action = BUFF_ACTION.INCREASE;

			// The argument is a percent. For example, argument 20 gives a rate of 0.2, so attack
			// 100 becomes 120.
			float violentRate = data.argument.ToFloat() * 0.01f;
			float violentAttackSpeed = _Actor._PropertyComponent._AttackSpeed;
			int violentAttack = _Actor._PropertyComponent._Attack;
			float violentMoveSpeed = _Actor._PropertyComponent._MoveSpeed;
			// The entry exists both when applying, because AddBuff adds it just before, and when
			// removing, because RemoveBuff calls this before deleting the key.
			BuffInfo buffInfo = buffs[data.buffType];
			if (active)
			{
				// The snapshot is taken only on first apply. Removal then subtracts the boost
				// computed from those earlier stats: move speed 5 at rate 0.2 rises to 6, and
				// removal takes 5 × 0.2 = 1 back off to return to 5.
				if (buffInfo.values == null)
				{
					buffInfo.values = new object[] {
						violentAttackSpeed, violentAttack, violentMoveSpeed
					};
				}
				_Actor._PropertyComponent._AttackSpeed += violentAttackSpeed * violentRate;
				_Actor._PropertyComponent._Attack += (int)(violentAttack * violentRate);
				_Actor._PropertyComponent._MoveSpeed += violentMoveSpeed * violentRate;
			}
			else
			{
				if (buffInfo.values != null)
				{
					violentAttackSpeed = (float)buffInfo.values[0];
					violentAttack = (int)buffInfo.values[1];
					violentMoveSpeed = (float)buffInfo.values[2];
				}
				_Actor._PropertyComponent._AttackSpeed -= violentAttackSpeed * violentRate;
				_Actor._PropertyComponent._Attack -= (int)(violentAttack * violentRate);
				_Actor._PropertyComponent._MoveSpeed -= violentMoveSpeed * violentRate;
			}

			break;
		case BUFF_TYPE.FLAME:	// 燃烧
			if (active)
			{
				StartCoroutine("FlameCoroutine", data);
			}
			else
			{
				StopCoroutine("FlameCoroutine");
			}
			break;
		case BUFF_TYPE.MOVE_SPEED:
			action = BUFF_ACTION.INCREASE;

			float moveSpeedRate = data.argument.ToFloat() * 0.01f;
			// Without a snapshot, removal falls back to the current move speed as its base.
			float baseMoveSpeed = _Actor._PropertyComponent._MoveSpeed;
			BuffInfo info = buffs[data.buffType];
			if (active)
			{
				if (info.values == null)
				{
					info.values = new object[] { baseMoveSpeed };
				}
				_Actor._PropertyComponent._MoveSpeed += baseMoveSpeed * moveSpeedRate;
			}
			else
			{
				if (info.values != null)
				{
					baseMoveSpeed = (float)info.values[0];
				}
				_Actor._PropertyComponent._MoveSpeed -= baseMoveSpeed * moveSpeedRate;
			}
			break;
		case BUFF_TYPE.DOUBLE_GOLD:
			break;
		case BUFF_TYPE.DEBUFF_RESIST:
			if (active)
			{
				foreach (KeyValuePair<BUFF_TYPE, BuffInfo> kvp in buffs)
				{
					if (IsNegativeStatusBuff(kvp.Key))
					{
						// Moves each active negative buff closer to expiry by a percent of its
						// duration. For example, time 10 and argument 30 add 3 seconds to now, so
						// that buff ends 3 seconds early.
						float value = kvp.Value.data.time * data.argument.ToFloat() * 0.01f;
						kvp.Value.now += value;
					}
				}
			}
			break;
		case BUFF_TYPE.ACTOR_ATTACK:
			action = BUFF_ACTION.INCREASE;

			float attackRate = data.argument.ToFloat() * 0.01f;
			int baseAttack = _Actor._PropertyComponent._Attack;
			BuffInfo attackInfo = buffs[data.buffType];
			if (active)
			{
				if (attackInfo.values == null)
				{
					attackInfo.values = new object[] { baseAttack };
				}
				_Actor._PropertyComponent._Attack += (int)(baseAttack * attackRate);
			}
			else
			{
				if (attackInfo.values != null)
				{
					baseAttack = (int)attackInfo.values[0];
				}
				_Actor._PropertyComponent._Attack -= (int)(baseAttack * attackRate);
			}
			break;
		case BUFF_TYPE.ACTOR_DEFENCE:
			action = BUFF_ACTION.INCREASE;

			float defenceRate = data.argument.ToFloat() * 0.01f;
			int baseDefence = _Actor._PropertyComponent._Defence;
			BuffInfo defenceInfo = buffs[data.buffType];
			if (active)
			{
				if (defenceInfo.values == null)
				{
					defenceInfo.values = new object[] { baseDefence };
				}
				_Actor._PropertyComponent._Defence += (int)(baseDefence * defenceRate);
			}
			else
			{
				if (defenceInfo.values != null)
				{
					baseDefence = (int)defenceInfo.values[0];
				}
				_Actor._PropertyComponent._Defence -= (int)(baseDefence * defenceRate);
			}		
			break;
		case BUFF_TYPE.ACTOR_HP:
			break;
		case BUFF_TYPE.ATTACK_SPEED:
			action = BUFF_ACTION.INCREASE;

			float baseAttackSpeed = _Actor._PropertyComponent._AttackSpeed;
			BuffInfo attackSpeedInfo = buffs[data.buffType];
			if (active)
			{
				if (attackSpeedInfo.values == null)
				{
					attackSpeedInfo.values = new object[] { baseAttackSpeed };
				}
				_Actor._PropertyComponent._AttackSpeed += baseAttackSpeed * data.argument.ToFloat() * 0.01f;
			}
			else
			{
				// Removal subtracts the amount that was added from the cached base value.
				if (attackSpeedInfo.values != null)
				{
					baseAttackSpeed = (float)attackSpeedInfo.values[0];
				}
				_Actor._PropertyComponent._AttackSpeed -= baseAttackSpeed * data.argument.ToFloat() * 0.01f;
			}
			break;
		case BUFF_TYPE.GOD:
			if (active)
			{
				foreach (KeyValuePair<BUFF_TYPE, BuffInfo> kvp in buffs)
				{
					if (IsNegativeStatusBuff(kvp.Key))
					{
						// Setting now to the full duration makes the next OnUpdate expire every
						// active negative buff.
						kvp.Value.now = kvp.Value.data.time;
					}
				}
			}
			break;
		default:
			break;
		}

		if (active)
		{
			// Only applying raises the event; removal is silent.
			InterfaceManager.DispatchEvent("Activate.Status", HashParameters.Build(
				"actor", _Actor,
				"action", action,
				"type", data.buffType
			));
		}
	}

	/// <summary>
	/// Order matters: effects and sound are removed and DoBuff undoes the stats while the key still
	/// exists, because DoBuff reads the entry's snapshot; the key is deleted last.
	/// </summary>
	public void RemoveBuff(BUFF_TYPE type)
	{
		if (!Contain(type))
			return;

		BuffInfo info = buffs[type];

		_Actor._FxComponent.RemoveFx(info.data.fxid);
		_Actor._FxComponent.RemoveFx(info.data.fxid2);
		_Actor._AudioComponent.RemoveSfx(info.data.sfxid);
		DoBuff(info.data, false);

		Debug.Log(string.Format("# Remove buff type:{0}, buffId:{1}. From actor Name:{2}, Id:{3}", 
		                        info.data.buffType, info.data.id, _Actor, _Actor._ID));

		buffs.Remove(type);
	}

	/// <summary>
	/// Runs outside any enumeration of buffs, since RemoveBuff changes the dictionary.
	/// </summary>
	public void RemoveFromList()
	{
		for (int i = 0; i < removeList.Count; i++)
		{
			RemoveBuff(removeList[i].data.buffType);
		}
		removeList.Clear();
		removeList.TrimExcess();
	}

	public void ClearBuff()
	{
		if (null == buffs)
			return;

		// Coroutines are stopped first so no tick runs against buffs being cleared; queued
		// expirations are then removed through RemoveBuff.
		StopAllCoroutines();
		RemoveFromList();
		removeList.Clear();
		removeList.TrimExcess();
		foreach (BuffInfo info in buffs.Values)
		{
			_Actor._FxComponent.RemoveFx(info.data.fxid);
			_Actor._FxComponent.RemoveFx(info.data.fxid2);
			_Actor._AudioComponent.RemoveSfx(info.data.sfxid);
		}
		buffs.Clear();
	}
	// Buff method end

	protected override void OnUpdate()
	{
		// A buff ends on the first frame on which now reaches data.time, so a time of 0 lasts
		// exactly one frame.
		foreach (BuffInfo info in buffs.Values)
		{
			info.now += Time.deltaTime;
			if (info.now >= info.data.time)
			{
				removeList.Add(info);
			}
		}
		// Expired buffs are removed only after the loop, because removing inside foreach would
		// change the dictionary during enumeration.
		RemoveFromList();
	}

	protected override void OnBecameDisable()
	{
		StopAllCoroutines();
	}

	protected override void OnRelease()
	{
		StopAllCoroutines();
		ClearBuff();
		GeneralUtils.Destroy(ref buffs);
	}

	// Private method
	private bool IsNegativeStatusBuff(BUFF_TYPE type)
	{
		// These eight types count as negative for DEBUFF_RESIST, GOD and resistance against damage
		// ticks, and VIOLENT is among them.
		switch (type)
		{
		case BUFF_TYPE.FREEZE:
		case BUFF_TYPE.DIZZINESS:
		case BUFF_TYPE.TRAP:
		case BUFF_TYPE.FEAR:
		case BUFF_TYPE.POISON:
		case BUFF_TYPE.BLEED:
		case BUFF_TYPE.VIOLENT:
		case BUFF_TYPE.FLAME:
			return true;
		default:
			return false;
		}
	}
	/// <summary>
	/// Reduces a damage value by the DEBUFF_RESIST argument as a percent, with truncation. For
	/// example, value 50 and argument 30 give 50 - 15 = 35.
	/// </summary>
	private void DebuffResist(ref int value)
	{
		if (!Contain(BUFF_TYPE.DEBUFF_RESIST))
			return;

		BuffInfo data = null;
		if(buffs.TryGetValue(BUFF_TYPE.DEBUFF_RESIST, out data))
		{
			float percent = data.data.argument.ToFloat() * 0.01f;
			value -= (int)(value * percent);
			value = Mathf.Clamp(value, 0, value);
		}
	}
	// Private method end

	// Coroutine
	private IEnumerator TreatmentCoroutine(BuffData data)
	{
		// The first tick waits for the buff's delay.
		yield return new WaitForSeconds(data.delay);

		// A positive interval ticks repeatedly while the buff is present; otherwise the buff heals
		// once after the delay.
		if (data.interval > 0.0f)
		{
			while (buffs.ContainsKey(data.buffType))
			{
				int value = data.argument.ToInt();
				if (value != 0)
				{
					value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
					if (value > 0)
						value *= -1;

					_Actor.RefreshHP(value);
				}
				
				yield return new WaitForSeconds(data.interval);
			}
		}
		else
		{
			int value = data.argument.ToInt();
			if (value != 0)
			{
				value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
				if (value > 0)
					value *= -1;
				
				_Actor.RefreshHP(value);
			}
		}
	}

	private IEnumerator PoisonCoroutine(BuffData data)
	{
		yield return new WaitForSeconds(data.delay);
		
		if (data.interval > 0.0f)
		{
			// The loop ends once the key is gone, which is checked after each interval wait;
			// StopCoroutine in DoBuff also ends it at removal.
			while (buffs.ContainsKey(data.buffType))
			{
				int value = data.argument.ToInt();
				if (value != 0)
				{
					// The damage is a percent of max HP with its sign forced positive. For
					// example, argument 5 and MaxHP 400 give 20 per tick before resistance.
					value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
					if (value < 0)
						value *= -1;
					
					if (IsNegativeStatusBuff(data.buffType))
					{
						DebuffResist(ref value);
					}

					_Actor.RefreshHP(value);
				}
				
				yield return new WaitForSeconds(data.interval);
			}
		}
	}

	private IEnumerator BleedCoroutine(BuffData data)
	{
		yield return new WaitForSeconds(data.delay);
		
		if (data.interval > 0.0f)
		{
			while (buffs.ContainsKey(data.buffType))
			{
				// Same tick rule as poison: positive percent damage reduced by resistance,
				// repeated every interval.
				int value = data.argument.ToInt();
				if (value != 0)
				{
					value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
					if (value < 0)
						value *= -1;
					
					if (IsNegativeStatusBuff(data.buffType))
					{
						DebuffResist(ref value);
					}

					_Actor.RefreshHP(value);
				}
				
				yield return new WaitForSeconds(data.interval);
			}
		}
	}

	private IEnumerator FlameCoroutine(BuffData data)
	{
		yield return new WaitForSeconds(data.delay);
		
		if (data.interval > 0.0f)
		{
			while (buffs.ContainsKey(data.buffType))
			{
				// Same tick rule as poison and bleed; without a positive interval these coroutines
				// apply nothing.
				int value = data.argument.ToInt();
				if (value != 0)
				{
					value = (int)(value * _Actor._PropertyComponent._MaxHP * 0.01f);
					if (value < 0)
						value *= -1;

					if (IsNegativeStatusBuff(data.buffType))
					{
						DebuffResist(ref value);
					}
					
					_Actor.RefreshHP(value);
				}
				
				yield return new WaitForSeconds(data.interval);
			}
		}
	}
	// Coroutine end
}
