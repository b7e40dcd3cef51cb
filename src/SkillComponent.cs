/*
 * Runs an actor's skills: it registers skill data on init, starts a skill by playing its
 * animation, and can start a movement coroutine and an end-timer coroutine for it. ComponentTick
 * runs each Update outside PVP and each FixedUpdate in PVP. It counts down cooldowns and cancels
 * the current skill once its animation stops, or once a normal skill's target dies. Animation
 * events call DoSkillEvent, which spawns the hit, missile, casting or trap through ProcessStart.
 * CancelSkill resets the state and can chain into the skill's NextId follow-up. currentId is the
 * shared "skill in use" marker, and zero means none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Game.Context;
using Game.Data;
using Game.Extension;

public sealed class SkillComponent : ActorComponent
{
	

	/// <summary>
	/// Cooldown entry for one skill: time is the full cooldown and remainingTime counts down from
	/// it. IsUsable treats a remainingTime of zero or less as ready.
	/// </summary>
	class SkillCoolTime : Game.Extension.Base
	{
		public uint skillId;
		public float time;
		public float remainingTime;
		public SkillCoolTime()
		{
		}
	}
	/// <summary>
	/// Zero means no skill is active; IsUsingSkill, IsMovable and StartSpecialSkillIfExisted all
	/// test this.
	/// </summary>
	private uint currentId = 0;
	private int hitCount;
	private bool isMoving = false;
	private AnimationState skillAnimationState;
	/// <summary>
	/// DoSkillEvent clears this flag and only Reset sets it again, so after a skill event the actor
	/// stays unmovable until the skill is reset.
	/// </summary>
	private bool isMovable = true;

	/// <summary>
	/// Keyed by Skill_ID; RegisterSkill keeps the first entry for an id and ignores later
	/// duplicates.
	/// </summary>
	Dictionary<uint, SkillData> skillMap = new Dictionary<uint, SkillData>();
	List<SkillCoolTime> coolTimeCache = new List<SkillCoolTime>();

	public override void Init(ObjectInstance obj)
	{
		base.Init(obj);
		// The normal skill is registered first, then each listed skill and its NextId follow-up,
		// so StartSpecialSkillIfExisted can look the follow-up up later.
		if (null != _Actor._ActorData._ActorData.skills)
		{
			SkillData data = DataManager._Get.GetSkillData(_Actor._ActorData._ActorData.normalSkill);
			RegisterSkill(data);

			List<uint> skills = _Actor._ActorData._ActorData.skills;
			for (int i = 0; i < skills.Count; i++)
			{
				data = DataManager._Get.GetSkillData(skills[i]);
				RegisterSkill(data);
				if (data.NextId != 0)
				{
					SkillData specialData = DataManager._Get.GetSkillData(data.NextId);
					RegisterSkill(specialData);
				}
			}
		}
	}

	public override void Reset()
	{
		// Stopping all coroutines also ends any running ProcessMove or ProcessEnd for the previous
		// skill.
		StopAllCoroutines();
		currentId = 0;
		skillAnimationState = null;
		_Actor.StopNavMesh();
		isMovable = true;
	}

	protected override void OnUpdate()
	{
		// Outside PVP the tick follows the frame rate; in PVP OnFixedUpdate drives it instead, at
		// the fixed step.
		if (CoreContext._Get._GameMode != GAME_MODE.PVP)
		{
			ComponentTick();
		}
	}

	protected override void OnFixedUpdate()
	{
		if (CoreContext._Get._GameMode == GAME_MODE.PVP)
		{
			ComponentTick();
		}
	}

	void ComponentTick()
	{
		UpdateSkillCoolDown();
		if(null != skillAnimationState)
		{
			// The skill counts as finished as soon as its animation is no longer playing.
			if (!_Actor._AnimComponent.IsPlaying(skillAnimationState.name))
			{
				CancelSkill();
			}
			else
			{
				// 单帧异常终止
				bool bCancel = false;
				if (null != _Actor._Target)
				{
					if(_Actor._Target is Actor)
					{
						Actor targetActor = _Actor._Target as Actor;
						if(null == targetActor || targetActor.IsDead() || targetActor._ActorData._ActorData.RoleLife <= 0)
						{
							bCancel = true;
						}
					}
					else if(_Actor._Target is Chest)
					{
						Chest chest = _Actor._Target as Chest;
						if(null == chest || chest.IsDead() || chest._data.life <= 0)
						{
							bCancel = true;
						}
					}
				}
				// Only the normal attack is aborted when its target dies mid-animation; its
				// effects are destroyed along with it.
				if(bCancel && currentId != 0 && IsNormalSkill(currentId))
				{
					CancelSkill();
					_Actor._FxComponent.Destruct();
				}
			}
		}
	}

	/// <summary>
	/// True when there is no target, or when the target is dead: an Actor in the DEAD AI state, or
	/// a dead Chest.
	/// </summary>
	bool CanCancelSkill()
	{
		bool bCancel = null == _Actor._Target;
		bool bTargetDead = false;
		if (!bCancel)
		{
			if(_Actor._Target is Actor)
			{
				Actor targetActor = _Actor._Target as Actor;
				bTargetDead = targetActor._ActivedStateId == AI_STATE_ID.DEAD;
			}
			else if(_Actor._Target is Chest)
			{
				Chest chest = _Actor._Target as Chest;
				bTargetDead = chest.IsDead();
			}
		}
		return bCancel || bTargetDead;
	}

	// check skill cool down
	void UpdateSkillCoolDown()
	{
		// Each cooling entry loses deltaTime per tick and reports the new value to the UI. An
		// entry at 0.01 with a deltaTime of 0.02 drops to -0.01, is reported once with that
		// negative value, and is skipped from then on.
		for (int i = 0; i < coolTimeCache.Count; i++)
		{
			// ignore the no cool down skill
			if (coolTimeCache[i].time <= 0)
			{
				continue;
			}

			// ignore finished skill
			if (coolTimeCache[i].remainingTime < 0)
			{
				continue;
			}

			coolTimeCache[i].remainingTime -= Time.deltaTime;
			InterfaceManager.DispatchEvent("Refresh.SkillCoolTime",
				HashParameters.Build(
					"skillId", coolTimeCache[i].skillId,
					"remaining", coolTimeCache[i].remainingTime,
					"total", coolTimeCache[i].time,
					"actor", _Actor
					));
		}
	}

	void CancelSkillEffect()
	{

	}

	void RegisterSkill(SkillData data)
	{
		uint id = data.Skill_ID;
		if (!skillMap.ContainsKey(id))
		{
			skillMap.Add(id, data);
		}
	}

	/// <summary>
	/// For an unknown id the out parameter sets data to SkillData's default, so the instance built
	/// on the line below is not what gets returned.
	/// </summary>
	public SkillData GetSkillData(uint id)
	{
		SkillData data = new SkillData();
		try
		{

			skillMap.TryGetValue(id, out data);
		}
		catch (Exception ex)
		{
			Debug.LogError("<Exception>" + ex.Message + "\n" + ex.StackTrace);
		}
		return data;
	}

	/// <summary>
	/// With no target, the move direction is the actor's forward. Otherwise it is the normalized
	/// vector toward the target for FORWARD, and away from the target for any other MoveDirection.
	/// </summary>
	Vector3 GetMoveDirection(SkillData data)
	{
		Vector3 moveDir = _Actor.GetPosition();

		if (null == _Actor._Target)
		{
			moveDir = _Actor._CachedTransform.forward;
			Debug.Log("# Skill move to forward");
		}
		else
		{
			if (data.MoveDirection == SKILL_MOVE_DIRECTION.FORWARD)
			{
				moveDir = _Actor._Target.GetPosition() - _Actor.GetPosition();
			}
			else
			{
				moveDir = _Actor.GetPosition() - _Actor._Target.GetPosition();
			}
			moveDir = moveDir.normalized;
			Debug.Log("# Skill move to target");
		}
		return moveDir;
	}

	/// <summary>
	/// param comes from the animation event and names the effect to spawn. The impact types do
	/// nothing here because ProcessMove deals their hit on contact.
	/// </summary>
	IEnumerator ProcessStart(string param)
	{
		SkillData data = GetSkillData(currentId);
		switch (data.Skill_Type)
		{
			case SKILL_TYPE.MELEE:
				OnSkillHit(_Actor.GetPosition());
				break;
			case SKILL_TYPE.MISSILE_CROSS:
			case SKILL_TYPE.MISSILE_NO_CROSS:
				Missile missile = _Actor._FxComponent.CreateMissile(param);
				if(null != missile)
				{
					Missile.MISSILE_TYPE type = data.Skill_Type == SKILL_TYPE.MISSILE_CROSS ? Missile.MISSILE_TYPE.CROSS : Missile.MISSILE_TYPE.NO_CROSS;
					FxData fxData = DataManager._Get.GetFxData(param);
					missile.Init(_Actor, currentId, type, fxData.moveSpeed, _Actor._Target);
					missile.Play();
				}
				break;
			case SKILL_TYPE.CAST:
				if(null != _Actor._Target)
				{
					Casting casting = _Actor._FxComponent.CreateCasting(param);
					if(null != casting)
					{
						// The casting stays inactive while it is initialized and moved onto the
						// target, and is only shown once it is in place.
						casting._CachedGameObject.SetActive(false);
						casting.Init(_Actor, currentId, _Actor._Target);
						casting.SetPosition(_Actor._Target.GetPosition());
						casting._CachedGameObject.SetActive(true);
						casting.Play();
					}
				}
				break;
			case SKILL_TYPE.IMPACT_CROSS:
			case SKILL_TYPE.IMPACT_NO_CROSS:
				break;
			case SKILL_TYPE.TRAP:
                Trap trap = _Actor._FxComponent.CreateTrap(param);
				if(null != trap)
				{
					trap.Init(_Actor, currentId);
					trap.Play();
				}
				break;

			default:
				break;
		}
		yield break;
	}

	/// <summary>
	/// Waits until the skill animation reaches MoveStartTime, then moves for MoveEndTime minus
	/// MoveStartTime seconds. For example, start 0.2 and end 0.5 give 0.3 seconds of movement.
	/// </summary>
	IEnumerator ProcessMove(SkillData data)
	{
		if (null == skillAnimationState)
		{
			yield break;
		}
		while (skillAnimationState.time < data.MoveStartTime)
		{
			yield return null;
		}

		float duringTime = data.MoveEndTime - data.MoveStartTime;
		isMoving = true;

		Debug.Log("# Start skill moving");
		_Actor._NavMeshAgent.updateRotation = false;
		_Actor._NavMeshAgent.updatePosition = true;

		Vector3 moveDir = GetMoveDirection(data);

		while (duringTime > 0)
		{
			duringTime -= Time.deltaTime;

			// Non-impact skills re-aim every frame. Impact skills keep their direction and only
			// re-aim while they have not yet reached the target.
			if (data.Skill_Type != SKILL_TYPE.IMPACT_CROSS && data.Skill_Type != SKILL_TYPE.IMPACT_NO_CROSS)
			{
				moveDir = GetMoveDirection(data);
				NavMeshHit hitInfo = new NavMeshHit();
				// The step is taken when no navmesh edge is found, when the actor is at least 0.01
				// from the edge, or when moveDir does not point against the edge normal.
				if (!_Actor._NavMeshAgent.FindClosestEdge(out hitInfo) || hitInfo.distance >= 0.01f ||
					Vector3.Dot(hitInfo.normal, moveDir) >= 0.0f)
				{
					_Actor._NavMeshAgent.Move(moveDir * data.MoveSpeed * Time.deltaTime);
					_Actor.SetRotation(Quaternion.LookRotation(data.MoveDirection == SKILL_MOVE_DIRECTION.FORWARD ? moveDir : -moveDir));
				}
			}
			else
			{
				if(null != _Actor._Target && _Actor._Target._CachedGameObject.activeSelf)
				{
					if(_Actor._Target is Actor)
					{
						Actor targetAc = _Actor._Target as Actor;
						if(targetAc.IsDead())
						{
							break;
						}
					}
					_Actor._NavMeshAgent.Move(moveDir * data.MoveSpeed * Time.deltaTime);
					_Actor.SetRotation(Quaternion.LookRotation(data.MoveDirection == SKILL_MOVE_DIRECTION.FORWARD ? moveDir : -moveDir));
					Vector3 distance = _Actor._Target.GetPosition() - _Actor.GetPosition();
					// Contact means the centres are within the sum of the two radii; radii of 0.5
					// and 0.8 touch at 1.3. IMPACT_CROSS keeps charging and hits on every frame of
					// contact. IMPACT_NO_CROSS stops the agent, waits one frame and cancels.
					if(distance.magnitude <= _Actor.GetRadius() + _Actor._Target.GetRadius())
					{
						OnSkillHit(_Actor.GetPosition());
						if(data.Skill_Type != SKILL_TYPE.IMPACT_CROSS)
						{
							_Actor.StopNavMesh();
							_Actor.EnableNavMeshUpdate(false);
							yield return null;
							CancelSkill();
						}
					}
					else
					{
						moveDir = GetMoveDirection(data);
					}
				}
			}

			
			yield return null;
		}
		Debug.Log("# End skill moving.");
		isMoving = false;
		_Actor.StopNavMesh();
		_Actor.EnableNavMeshUpdate(false);
	}

	IEnumerator ProcessEnd(float time)
	{
		// In PVP, cancelling waits for the next fixed step so it lines up with the FixedUpdate
		// tick.
		yield return new WaitForSeconds(time);
		if(CoreContext._Get._GameMode == GAME_MODE.PVP)
		{
			yield return new WaitForFixedUpdate();
		}
		CancelSkill();
	}

	public void OnSkillHit(Vector3 center)
	{
		SkillData data = GetSkillData(currentId);
		SkillResult result = new SkillResult();
		result.isCritical = false;
		result.hitData = DataManager._Get.GetHitData(data.NormalHitId);
		// The normal hit is replaced by the crit hit only when CritHitId is set and the random
		// roll against CritRate succeeds.
		if (data.CritHitId != 0 && Game.Extension.Utils.GeneralUtils.IsRandomInRange(data.CritRate))
		{
			result.hitData = DataManager._Get.GetHitData(data.CritHitId);
			result.isCritical = true;
		}
		else
		{
			result.isCritical = false;
		}
		_Actor.DoHitTarget(center, _Actor._Target, data, result);
	}

	void StartSpecialSkillIfExisted()
	{
		if (currentId == 0)
		{
			return;
		}
		// Both ids are read before Reset, because Reset clears currentId.
		SkillData data = GetSkillData(currentId);
		SkillData specialData = GetSkillData(data.NextId);

		Reset();
		// The follow-up starts only if its id is nonzero and the target is within its range. A
		// follow-up with no positive range gets an infinite range from GetSkillRange.
		if (specialData.Skill_ID != 0 && _Actor.IsTargetInRange(GetSkillRange(specialData.Skill_ID)))
		{
			_Actor.UseSkill(specialData.Skill_ID);
		}
	}

	/// <summary>
	/// Steps in order: stop running coroutines, refuse a dead Actor target, and load the animation
	/// state. If that state is missing, currentId goes back to zero. Then come the cooldown check,
	/// the coroutines, the animation and the buff.
	/// </summary>
	public void StartSkill(uint id)
	{
		if (id == 0)
		{
			return;
		}
		StopAllCoroutines();

		if (_Actor._Target is Actor)
		{
			Actor targetActor = _Actor._Target as Actor;
			if (null == targetActor || targetActor.IsDead())
			{
				return;
			}
		}
		SkillData data = GetSkillData(id);

		currentId = id;
		hitCount = data.HitCount;
		skillAnimationState = _Actor._AnimComponent.GetAnimationState(data.Skill_Action);
		if (null == skillAnimationState)
		{
			Debug.LogError("Can NOT find skill animation with the clip name:" + data.Skill_Action);
			currentId = 0;
			return;
		}

		if (!_Actor.IsWorldBoss())
		{
			_Actor.RotateToTarget();
		}

		// Only skills with a positive cooldown are checked. AddSkillCD both tests the cooldown and
		// restarts it.
		if (data.Skill_CoolDown > 0 && !AddSkillCD(id))
		{
			return;
		}

		if (data.MoveSpeed > 0)
		{
			StartCoroutine("ProcessMove", data);
		}
		if (data.Skill_End_Time > 0)
		{
			StartCoroutine("ProcessEnd", data.Skill_End_Time);
		}

		_Actor._AnimComponent.Stop();
		_Actor._AnimComponent.Play(data.Skill_Action, _Actor._PropertyComponent._AttackSpeed, PlayMode.StopAll);

		// The buff goes to every live, active actor on the caster's side: the players for a player
		// caster, the enemies otherwise.
		if (data.BuffID != 0)
		{
			BuffData buffData = DataManager._Get.GetBuffData(data.BuffID);
			Actor[] targets = null;
			if (_Actor.IsPlayer())
			{
				targets = LevelManager._Controller.GetPlayers();
			}
			else
			{
				targets = LevelManager._Controller.GetEnemys();
			}

			for (int i = 0; i < targets.Length; i++)
			{
				if (null != targets[i] && !targets[i].IsDead() && targets[i]._CachedGameObject.activeSelf)
				{
					targets[i]._BuffComponent.AddBuff(buffData);
				}
			}
		}
	}

	/// <summary>
	/// Returns true and starts the cooldown when the skill has no entry yet or its entry has run
	/// out. With a cooldown of 3 and 1.2 seconds still remaining, it returns false and changes
	/// nothing.
	/// </summary>
	public bool AddSkillCD(uint id)
	{
		bool find = false;
		SkillData data = GetSkillData(id);
		SkillCoolTime cache = null;
		for (int i = 0; i < coolTimeCache.Count; i++)
		{
			if (id == coolTimeCache[i].skillId)
			{
				cache = coolTimeCache[i];
				break;
			}
		}

		if (cache == null)
		{
			cache = new SkillCoolTime();
			cache.skillId = id;
			cache.time = data.Skill_CoolDown;
			cache.remainingTime = cache.time;
			coolTimeCache.Add(cache);
			find = true;
		}
		else
		{
			if (cache.remainingTime <= 0)
			{
				cache.remainingTime = data.Skill_CoolDown;
				find = true;
			}
			else
			{
				find = false;
			}
		}
		return find;
	}

	public void DoSkillEvent(string param)
	{
		// Events that arrive when no skill is active are ignored, and world bosses never spawn
		// effects through this path.
		if (!IsUsingSkill() || _Actor.IsWorldBoss())
		{
			return;
		}

		isMovable = false;
		StartCoroutine(ProcessStart(param));
	}

	public bool IsUsable(uint id)
	{
		// An unregistered id is never usable; a registered id with no cooldown entry yet is always
		// usable.
		if (!skillMap.ContainsKey(id))
		{
			return false;
		}
		for (int i = 0; i < coolTimeCache.Count; i++)
		{
			if (coolTimeCache[i].skillId == id)
			{
				return coolTimeCache[i].remainingTime <= 0;
			}
		}
		return true;
	}

	public bool IsUsingNormalSkill()
	{
		return IsUsingSkill() && IsNormalSkill(currentId);
	}
	public bool IsNormalSkill(uint id)
	{
		return id == _Actor._ActorData._ActorData.normalSkill;
	}

	public bool IsUsingSkill()
	{
		return currentId != 0;
	}

	public uint GetUsingSkill()
	{
		return currentId;
	}

	public bool CanInterrupted()
	{
		if (!IsUsingSkill())
		{
			return true;
		}
		return CanInterrupted(GetUsingSkill());
	}

	public bool CanInterrupted(uint id)
	{
		if (skillMap.ContainsKey(id))
		{
			return skillMap[id].canInterrupt;
		}
		return true;
	}

	public bool IsInAttackRange(uint id)
	{
		if (skillMap.ContainsKey(id))
		{
			SkillData data = skillMap[id];
			return _Actor.IsTargetInRange(data.Skill_Range);
		}
		return false;
	}

	/// <summary>
	/// Returns the first usable id in dictionary enumeration order, and falls back to 1 when none
	/// is usable.
	/// </summary>
	public uint GetUsableSkill()
	{
		uint id = 1; // default normal attack
		if (null != skillMap)
		{
			foreach (uint usableId in skillMap.Keys)
			{
				if (IsUsable(usableId))
				{
					id = usableId;
					break;
				}
			}
		}
		return id;
	}

	public bool IsMovable()
	{
		if (!IsUsingSkill())
		{
			return true;
		}

		if (currentId == 0)
		{
			return true;
		}
		SkillData data = GetSkillData(currentId);
		float skillTime = data.Skill_End_Time;
		// The actor may move once the animation time has reached Skill_End_Time, or at once when
		// there is no animation state.
		bool skillMovable = null != skillAnimationState ? skillAnimationState.time >= skillTime : true;
		return skillMovable && isMovable;
	}

	public bool Contain(uint id)
	{
		return skillMap.ContainsKey(id);
	}

	public float GetSkillRange(uint id)
	{
		// Returns infinity for an unknown id or a non-positive range, so range checks with it
		// pass.
		float value = float.PositiveInfinity;
		if (skillMap.ContainsKey(id))
		{
			if (skillMap[id].Skill_Range > 0)
			{
				value = skillMap[id].Skill_Range;
			}
		}
		return value;
	}

	public void CancelSkill()
	{
		// When the actor is dead, nothing runs here, so currentId and the coroutines are left as
		// they are.
		if(!_Actor.IsDead())
		{
			StartSpecialSkillIfExisted();
		}
	}

	public bool IsSkillHasBuff(uint id)
	{
		if (!skillMap.ContainsKey(id))
		{
			return false;
		}
		return !(0 == skillMap[id].BuffID);
	}
}
