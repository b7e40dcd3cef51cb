/*
 * Builds and runs a combat character on top of Avatar. Init copies the actor data and scale, then
 * creates child nodes, gameplay components, physics parts, a shadow, a nav-mesh agent and a set of
 * AI-state components, and finally announces the HUD. Later code reads those components mostly
 * without null checks, so Init must have run. Damage arrives as DoCommand messages and passes
 * through GotoDamage to RefreshHP, which dispatches UI events and hands deaths to the level
 * controller. Behaviour is split into AIState components kept in a dictionary; ChangeState
 * disables the previous one and enables the new one. Whether an actor is a player, assistant,
 * monster or boss comes only from its GameObject layer and tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Item;

/// <summary>
/// Shared state for players and enemies; subclasses can override Init, the Init* steps, UseSkill,
/// RefreshHP and the hit and escape routines.
/// </summary>
public class Actor : Avatar
{
    public Transform _HudNode { get; protected set; }	
    public AnimationComponent _AnimComponent { get; protected set; }
    public BuffComponent _BuffComponent { get; protected set; }
    public SkillComponent _SkillComponent { get; protected set; }
    public FxComponent _FxComponent { get; protected set; }
    public AudioComponent _AudioComponent { get; protected set; }
    public ShadowComponent _ShadowComponent { get; protected set; }
    public PropertyComponent _PropertyComponent { get; protected set; }
    public AI_STATE_ID _ActivedStateId { get; protected set; }
    public AI_STATE_ID _PreviousStateId { get; protected set; }
    public AI_STATE_ID _TargetedStateId { get; protected set; }
    public NavMeshAgent _NavMeshAgent { get; protected set; }
    public ObjectInstance _Target { get; protected set; }
    /// <summary>
    /// When set, RefreshHP still changes HP but sends no UI events and reports no death, and the
    /// object is hidden.
    /// </summary>
    public bool _Dedicate { get; private set; }
    public uint _ID { get; protected set; }
    public uint _UniqueID { get; protected set; }
    public int _Group { get; protected set; }
    public ActorDataBase _ActorData { get; protected set; }
    public SkillResult _SkillResult { get; protected set; }
    public Actor _Attacker { get; protected set; }
    /// <summary>
    /// The state an actor enters when it takes a target, chosen in InitAIState: CONTROL for players
    /// and for everyone in PvP, ATTACK for other actors.
    /// </summary>
    public AI_STATE_ID _TARGET_AI_STATE { get; protected set; }
    /// <summary>
    /// One AIState per id, all living on aiNode; RegisterState keeps the first component given for
    /// an id.
    /// </summary>
    protected Dictionary<AI_STATE_ID, AIState> aiStates = new Dictionary<AI_STATE_ID, AIState>();


    /// <summary>
    /// Child node "_AINode" that holds every AIState component and receives the MoveToTarget
    /// message from CMD_MOVE_TO.
    /// </summary>
    protected GameObject aiNode;
    public SkinnedMeshRenderer _SkinRenderer { get; protected set; }
    /// <summary>
    /// Only added when a SkinnedMeshRenderer exists under the actor, which is why Twinking checks
    /// it for null.
    /// </summary>
    protected RenderTwinkling _skinTwinkling;
    public CapsuleCollider _Collider { get; protected set; }
    public Rigidbody _RigidBody { get; protected set; }


    /// <summary>
    /// The order of steps matters. InitBindNode reads the height from _ActorData, and InitShadow
    /// needs the bone node it creates. InitAIState needs the collider from InitComponents for the
    /// agent radius. InitHUD reads HP from the PropertyComponent.
    /// </summary>
    public virtual void Init(ActorDataBase data)
    {
        _ActorData = data;
        _ID = data._ID;
        _UniqueID = data._UniqueID;

        // The scale is uniform, and later steps divide data heights and radii by it to get local
        // sizes. For example, a height of 2 at scale 2 gives a local collider height of 1, which
        // is 2 units in the world again.
        Vector3 scale = new Vector3(data._ActorData.scale, data._ActorData.scale, data._ActorData.scale);
        SetScale(scale);

        InitBindNode();
        InitComponents();
        InitShadow();
        InitAIState();
        InitHUD();
    }

    /// <summary>
    /// Stopping coroutines here also drops any delayed hit still waiting in DoHitTargetRoutine.
    /// </summary>
    protected override void OnBecameDisable()
    {
        base.StopAllCoroutines();
    }

    protected override void OnRelease()
    {

        GeneralUtils.Destroy(ref aiStates);

        UnityUtils.Destroy(aiNode);
        UnityUtils.Destroy(_AnimComponent);

        UnityUtils.Destroy(_BuffComponent);
        UnityUtils.Destroy(_SkillComponent);
        UnityUtils.Destroy(_FxComponent);
        UnityUtils.Destroy(_AudioComponent);

        UnityUtils.Destroy(_ShadowComponent);
    }

    /// <summary>
    /// Only HP is restored to its maximum; AI state, buffs and skills keep their current values.
    /// </summary>
    public virtual void Reset()
    {
        _PropertyComponent._HP = _PropertyComponent._MaxHP;
    }

    /// <summary>
    /// After marking, pending coroutines and Invoke calls are cancelled and the object is
    /// deactivated. DoCommand and DoHitTarget then do nothing, because they check activeSelf.
    /// </summary>
    public void MarkAsDedicated(bool dedicated)
    {
        _Dedicate = dedicated;
        if (null != _FxComponent)
            _FxComponent.Reset();

        StopAllCoroutines();
        CancelInvoke();
        _CachedGameObject.SetActive(!dedicated);
    }

    public void SetGroupID(int group)
    {
        _Group = group;
    }

    /// <summary>
    /// Falls back to 0.5 while no agent exists, for example before InitAIState has run.
    /// </summary>
    public override float GetRadius()
    {
        return null != _NavMeshAgent ? _NavMeshAgent.radius : 0.5f;
    }

    /// <summary>
    /// Without a target the actor's own position is returned, so callers always get a usable point.
    /// </summary>
    public Vector3 GetTargetPosition()
    {
        if (null != _Target)
            return _Target.GetPosition();

        return GetPosition();
    }

    public override float GetHeight()
    {
        return _ActorData._ActorData.height;
    }

    /// <summary>
    /// An index past the end yields 0 rather than throwing. With 3 skills, index 3 gives 3 &gt; 2,
    /// so the result is 0.
    /// </summary>
    public uint GetSkillIdFromIndex(int index)
    {
        int skillCount = _ActorData._ActorData.skills.Count;
        if (index > (skillCount - 1))
            return 0;
        return _ActorData._ActorData.skills[index];
    }



    /// <summary>
    /// The answer is decided by the current _Target, not by the argument. No target gives true; an
    /// Actor target gives true only while that actor is active and not dead; any other kind of
    /// target gives false.
    /// </summary>
    public bool CanSwitchTarget(ObjectInstance target)
    {
        if (null == _Target)
            return true;

        if (_Target is Actor)
        {
            Actor ac = _Target as Actor;
            return ac._CachedGameObject.activeSelf && !ac.IsDead();
        }

        return false;
    }

    /// <summary>
    /// A missing BuffComponent counts as immobile. Any one of the freeze, dizziness, trap or fear
    /// buffs blocks movement.
    /// </summary>
    public bool IsMovable()
    {
        if (IsDead() || null == _BuffComponent)
            return false;

        bool isMoveLimited = _BuffComponent.Contain(BUFF_TYPE.FREEZE) || _BuffComponent.Contain(BUFF_TYPE.DIZZINESS) || _BuffComponent.Contain(BUFF_TYPE.TRAP) || _BuffComponent.Contain(BUFF_TYPE.FEAR);
        return !isMoveLimited;
    }

    /// <summary>
    /// True only for the player being controlled, in dungeon mode, with auto-play on and no current
    /// target.
    /// </summary>
    public bool IsAutoNextTransmit()
    {
        return IsControlledActor() && GAME_MODE.DUNGEON == TSingleton<CoreContext>._Get._GameMode && TSingleton<CoreContext>._Get._AutoPlay && null == _Target;
    }

    public bool IsControlledActor()
    {
        return IsPlayer() && this == LevelManager._Controller.GetControlledPlayer();
    }

    /// <summary>
    /// Sides are told apart by layer; the tag checks below then split each layer into player,
    /// assistant, monster or boss.
    /// </summary>
    public bool IsPlayer()
    {
        return _CachedGameObject.layer == Constant._LayerBit_Player;
    }

    public bool IsAssistantPlayer()
    {
        return IsPlayer() && GeneralUtils.IsStringEqual(_CachedGameObject.tag, Constant._Tag_Assistant);
    }

    public bool IsEnemy()
    {
        return _CachedGameObject.layer == Constant._LayerBit_Enemy;
    }

    public bool IsPVPEnemy()
    {
        return IsEnemy() && GeneralUtils.IsStringEqual(tag, Constant._Tag_Player);
    }

    public bool IsMinePlayer()
    {        
        return IsPlayer() && GeneralUtils.IsStringEqual(tag, Constant._Tag_Player);
    }

    public bool IsMonster()
    {
        return IsEnemy() && GeneralUtils.IsStringEqual(tag, Constant._Tag_Monster);
    }

    public bool IsBoss()
    {
        return IsEnemy() && GeneralUtils.IsStringEqual(tag, Constant._Tag_Boss);
    }

    /// <summary>
    /// A boss in BOSS mode counts as a world boss. RefreshHP ignores HP changes for it, and
    /// InitAIState gives it no patrol state.
    /// </summary>
    public bool IsWorldBoss()
    {
        return (GAME_MODE.BOSS == TSingleton<CoreContext>._Get._GameMode) && IsBoss();
    }

    public bool IsDead()
    {
        return _ActivedStateId == AI_STATE_ID.DEAD;
    }

    public bool IsDamage()
    {
        return _ActivedStateId == AI_STATE_ID.DAMAGE;
    }

    /// <summary>
    /// The allowed range is widened by the target's agent radius and then squared. The two body
    /// radii are subtracted from the squared distance. Example: a distance of 3 with radii 0.5
    /// gives 9 - 1 = 8; a range of 2 plus 0.5 gives 6.25, so the result is false.
    /// </summary>
    public bool IsTargetInRange(float range)
    {
        if (null == _Target)
            return false;

        NavMeshAgent nav = UnityUtils.GetComponent<NavMeshAgent>(_Target._CachedTransform);
        if (null != nav)
        {
            range += nav.radius;
        }

        Vector3 v3 = GetPosition() - _Target.GetPosition();
        float dist = v3.sqrMagnitude - GetRadius() - _Target.GetRadius();
        return dist <= range * range;
    }

    /// <summary>
    /// Same test as IsTargetInRange, but against a given actor, and it reads that actor's agent
    /// field directly.
    /// </summary>
    public bool IsActorInRange(Actor ac, float range)
    {
        if (null == ac)
            return false;

        NavMeshAgent nav = ac._NavMeshAgent;
        if (null != nav)
        {
            range += nav.radius;
        }

        Vector3 v3 = GetPosition() - ac.GetPosition();
        float dist = v3.sqrMagnitude - GetRadius() - ac.GetRadius();
        return dist <= range * range;
    }

    /// <summary>
    /// Measures from an arbitrary centre without subtracting any radius, and reads ac._NavMeshAgent
    /// without a null check. Example: actor 2 units away, range 1.5, agent radius 0.5: 4 &lt;= 4,
    /// so the result is true.
    /// </summary>
    public bool IsInRange(Vector3 center, Actor ac, float range)
    {
        if (null == ac)
            return false;

        range += ac._NavMeshAgent.radius;
        Vector3 v3 = center - ac.GetPosition();
        return v3.sqrMagnitude <= range * range;
    }

    /// <summary>
    /// A positive val is damage and a negative val heals; the result is clamped to 0..MaxHP.
    /// Example: HP 100, max 120, val -30 gives 130, clamped to 120. Reaching 0 hides or deletes the
    /// HUD and asks the controller to kill the actor; surviving real damage makes the skin flash.
    /// </summary>
    public virtual void RefreshHP(int val)
    {
        if (IsDead() || IsWorldBoss())
            return;

        _PropertyComponent._HP -= val;
        _PropertyComponent._HP = Mathf.Clamp(_PropertyComponent._HP, 0, _PropertyComponent._MaxHP);

        if (_Dedicate)
            return;

        InterfaceManager.DispatchEvent("Refresh.HP", HashParameters.Build("actor", this, "value", _PropertyComponent._HP, "maxValue", _PropertyComponent._MaxHP, "delta", val, "critical", _SkillResult.isCritical));
        if (_PropertyComponent._HP <= 0)
        {
            if (IsEnemy())
            {
                if (IsBoss())
                {
                    InterfaceManager.DispatchEvent("Activate.HP", HashParameters.Build("actor", this, "activate", false));
                }
                else
                {
                    InterfaceManager.DispatchEvent("Delete.CombatHUD", HashParameters.Build("actor", this));
                }

                LevelManager._Controller.KillEnemy(this);
            }
            else
            {
                InterfaceManager.DispatchEvent("Delete.CombatHUD", HashParameters.Build("actor", this));

                LevelManager._Controller.KillPlayer(this);
            }
        }
        else if (val > 0)
        {
            Twinking();  
        }
    }


    /// <summary>
    /// The level is capped at 30, and Formula rewrites the properties of the same component through
    /// prop. At level 30 the level stays at 30, but the sound, effect and UI events still play.
    /// </summary>
    public void LevelUp()
    {
        _AudioComponent.PlaySfx("LevelUp");
        _FxComponent.CreateActorFx("CommonFx", "ShengJi");
        int level = _PropertyComponent._Level + 1;
        PropertyComponent prop = _PropertyComponent;
        level = Mathf.Clamp(level, 0, 30);
        Formula.InitActorProperty(ref prop, _ActorData, (uint)level);
        InterfaceManager.DispatchEvent("Refresh.HP", HashParameters.Build("actor", this, "value", _PropertyComponent._HP, "maxValue", _PropertyComponent._MaxHP));

        InterfaceManager.DispatchEvent("Activate.CombatStatus", HashParameters.Build("actor", this, "action", "LvUp"));
    }

    /// <summary>
    /// Only plays a sound and reports the amount to the UI; no coin total is kept on the actor.
    /// </summary>
    public void IncreaseCoin(int coin)
    {
        _AudioComponent.PlaySfx("sfx_coin");
        InterfaceManager.DispatchEvent("Refresh.Coin", HashParameters.Build("actor", this, "value", coin));
    }

    /// <summary>
    /// Alerts the whole group. Each living enemy of the same group that has no target gets a
    /// warning, takes target as its target and switches to its target state. The caller itself
    /// qualifies when it has no target yet, and it gets a fade-out delay instead of a start delay.
    /// </summary>
    public void Caution(Actor target)
    {
        if (IsPlayer())
            return;

        Actor[] ens = LevelManager._Controller.GetEnemys();
        if (null != ens)
        {
            for (int i = 0; i < ens.Length; ++i)
            {
                if (!ens[i].IsDead() && ens[i]._Group == _Group && null == ens[i]._Target)
                {
                    HashParameters p = HashParameters.Build("actor", ens[i]);
                    if (!ens[i].Equals(this))
                        p.Add("delay", 0.1f);
                    else
                        p.Add("fadeOutDelay", 0.2f);

                    InterfaceManager.DispatchEvent("Activate.DisWarning", p);

					ens[i].SetTarget(target);
					ens[i].ChangeState(ens[i]._TARGET_AI_STATE);
                }
            }
        }
    }

    public virtual void UseSkill(uint id)
    {
        // Ignore for dead actor
        if (IsDead() || !IsMovable() || !_SkillComponent.IsUsable(id))
            return;

        // Previous skill must be in preparation
        // Except the normalSkill
        if ((_SkillComponent.IsUsingSkill() && !_SkillComponent.IsUsingNormalSkill())
        || (_SkillComponent.GetUsingSkill() == id))
            return;
		
		// An infinite range marks a skill that needs no target, so it starts at once.
		float skill_range = _SkillComponent.GetSkillRange(id);
		if (skill_range < float.PositiveInfinity)
		{
			// Sight distance 0 searches without a distance limit. _Target is set directly here, so
			// the controller's target enemy is not updated the way SetTarget would update it.
			if (null == _Target)
				_Target = GetClosestActorWithinSight(0.0f);
			else
				RotateToTargetSmoothly(_Target._CachedGameObject);

            if (_SkillComponent.IsInAttackRange(id))
			{
				_SkillComponent.StartSkill(id);
			}
			else
			{
				// When the target is out of reach, the skill id goes to the active AI state so it
				// can close the distance first; the state is looked up without a key check.
				UnityUtils.Call(aiStates[_ActivedStateId]._CachedGameObject, "SetNextSkillId", id);
			}
		}
		else
		{
			_SkillComponent.StartSkill(id);
		}
    }

    /// <summary>
    /// For the controlled player the choice is mirrored to the level controller as well.
    /// </summary>
    public void SetTarget(ObjectInstance target)
    {
        _Target = target;

        if (IsControlledActor())
            LevelManager._Controller.SetTargetEnemy(target);
    }

    /// <summary>
    /// An id outside this actor's skill list gives false even when that skill is a self-buff.
    /// </summary>
    public bool IsBuffSkill(uint id)
    {
        bool isBuff = false;
        if (_ActorData._ActorData.skills.Contains(id))
        {
            SkillData data = TSingleton<DataManager>._Get.GetSkillData(id);
            isBuff = SKILL_TYPE.SELF_BUFF == data.Skill_Type;
        }
        return isBuff;
    }

    /// <summary>
    /// Returns the first usable skill in list order, or the normal skill when none is usable.
    /// </summary>
    public uint GetUsableSkill()
    {
        List<uint> skills = _ActorData._ActorData.skills;
        for (int i = 0; i < skills.Count; ++i)
        {
            if (_SkillComponent.IsUsable(skills[i]))
                return skills[i];
        }
        return _ActorData._ActorData.normalSkill;
    }

    /// <summary>
    /// skillRates is read by index alongside skills, so it needs at least as many entries. Each
    /// usable skill with a positive rate gets one random roll, in order, and the first success
    /// wins. With rates [30, 0, 50], skill 1 is never rolled; if both rolls fail, the normal skill
    /// is returned.
    /// </summary>
    public virtual uint GetSkillFromSkillRate()
    {
        int[] nums = _ActorData._ActorData.skillRates.ToArray();
        uint next_skill = _ActorData._ActorData.normalSkill;

        for (int i = 0; i < _ActorData._ActorData.skills.Count; ++i)
        {
            uint id = GetSkillIdFromIndex(i);
            if (_SkillComponent.IsUsable(id) && nums[i] > 0 && GeneralUtils.IsRandomInRange(nums[i]))
            {
                next_skill = id;
                break;
            }
        }
        return next_skill;
    }
	
    /// <summary>
    /// Only actors tagged Player take part. On the enemy layer they get a random player, on the
    /// player layer a random enemy, and every other actor gets null.
    /// </summary>
    public Actor GetRandomPVPTarget()
    {
        Actor enemy = null;
        bool isPlayer = IsPVPEnemy();
        if (isPlayer)
        {
            enemy = LevelManager._Controller.GetRandomPlayer();
        }
        else if (IsMinePlayer())
        {
            enemy = LevelManager._Controller.GetRandomEnemy();
        }

        return enemy;
    }

    public Actor GetClosestActorWithinSight()
    {
        return GetClosestActorWithinSight(_ActorData._ActorData.sightDistance);
    }

    /// <summary>
    /// A sightDistance of 0 means no limit; any other value becomes a squared threshold. With 5,
    /// the limit is 25, so actors 3 and 4 units away qualify and the one at 3 (9 &lt; 16) wins.
    /// </summary>
    public Actor GetClosestActorWithinSight(float sightDistance)
    {
        Actor[] allActors = GetOppositeActors();
        if (null == allActors)
            return null;
		
		float minDistanceSqr = float.PositiveInfinity;
        if (sightDistance != 0)
            minDistanceSqr = sightDistance * sightDistance;

        //In training mode, enemy will find target in the minimum group
        int minGroup = 100;
        // In PVE, outside the basic-fight tutorial, only actors in the lowest group number are
        // eligible. The scan skips dead actors but includes inactive ones and indexes entries
        // without a null check.
        if (GAME_MODE.DUNGEON == TSingleton<CoreContext>._Get._GameMode && !TSingleton<CoreContext>._Get.IsTutorialPlaying(TUTORIAL_ID.BASE_FIGHT) && allActors.Length > 0)
        {
            for (int i = 0; i < allActors.Length; ++i)
                if (!allActors[i].IsDead() && allActors[i]._Group < minGroup)
                    minGroup = allActors[i]._Group;
        }

        // The strict < comparison keeps the earlier actor when two are equally close.
        Actor closestActor = null;
        for (int i = 0; i < allActors.Length; ++i)
        {
            if (null != allActors[i] && !allActors[i].IsDead() && allActors[i]._CachedGameObject.activeSelf)
            {
                if (GAME_MODE.DUNGEON == TSingleton<CoreContext>._Get._GameMode && !TSingleton<CoreContext>._Get.IsTutorialPlaying(TUTORIAL_ID.BASE_FIGHT) && allActors[i]._Group > minGroup)
                    continue;

                Vector3 v3 = allActors[i].GetPosition() - GetPosition();
                if (v3.sqrMagnitude < minDistanceSqr)
                {
                    minDistanceSqr = v3.sqrMagnitude;
                    closestActor = allActors[i];
                }
            }
        }
        return closestActor;
    }

    /// <summary>
    /// Turning updates off lets code turn and place the transform without the agent overwriting it;
    /// DoEscape turns them back on. Nothing happens unless the agent is enabled and the object is
    /// active in the hierarchy.
    /// </summary>
    public void EnableNavMeshUpdate(bool isEnable)
    {
        if (null != _NavMeshAgent && _NavMeshAgent.enabled && _CachedGameObject.activeInHierarchy)
        {
            _NavMeshAgent.updateRotation = isEnable;
            _NavMeshAgent.updatePosition = isEnable;
        }
    }

    /// <summary>
    /// A missing or disabled agent counts as arrived. Otherwise the actor needs a finished,
    /// complete path and a remaining distance within the stopping distance set in InitNavMeshAgent.
    /// </summary>
    public bool IsDestinationReached()
    {
        if (null == _NavMeshAgent || !_NavMeshAgent.enabled)
            return true;

        bool pathPending = _NavMeshAgent.pathPending;
        bool isStopping = _NavMeshAgent.remainingDistance <= _NavMeshAgent.stoppingDistance;
        bool hasPath = _NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete;
        return (!pathPending && isStopping && hasPath);
    }

	/// <summary>
	/// With withMoveOffset, the agent's simulated position is pushed onto the transform's position,
	/// so the two agree after the transform was moved by code.
	/// </summary>
	public void StopNavMesh(bool withMoveOffset = false)
	{
		if (null != _NavMeshAgent && _NavMeshAgent.enabled && _CachedGameObject.activeInHierarchy)
		{
			_NavMeshAgent.Stop();
			_NavMeshAgent.ResetPath();

            if (withMoveOffset)
            {
                Vector3 offset = GetPosition() - _NavMeshAgent.nextPosition;
                if (!offset.Equals(Vector3.zero))
                    _NavMeshAgent.Move(offset);
            }
		}
	}

    /// <summary>
    /// Only toggles the agent while the object is active in the hierarchy; in other cases the call
    /// is ignored.
    /// </summary>
    public void EnableNavMeshComponent(bool enable)
    {
        if (null != _NavMeshAgent && _CachedGameObject.activeInHierarchy)
            _NavMeshAgent.enabled = enable;
    }

    public void ResumeNavMesh()
    {
        if (null != _NavMeshAgent && _NavMeshAgent.enabled && _CachedGameObject.activeInHierarchy)
        {
            _NavMeshAgent.Resume();
        }
    }

    public void SetDestination(Vector3 pos)
    {
        if (null != _NavMeshAgent && _NavMeshAgent.enabled && _CachedGameObject.activeInHierarchy)
            _NavMeshAgent.SetDestination(pos);
    }

    public void RotateToTarget()
    {
		if (null != _Target)
			RotateToTarget(_Target._CachedGameObject);
    }
	
	/// <summary>
	/// The agent is stopped and its updates are disabled first, so it does not turn the actor back;
	/// the rotation is then set at once.
	/// </summary>
	public void RotateToTarget(GameObject target)
	{
        EnableNavMeshUpdate(false);
        StopNavMesh();

        if (null != target)
        {
			Vector3 dir = target.transform.position - GetPosition();
            SetRotation(Quaternion.LookRotation(dir.normalized));
        }
	}

    public void RotateToTargetSmoothly()
    {
        if (null != _Target)
            RotateToTargetSmoothly(_Target._CachedGameObject);
    }

    /// <summary>
    /// Works like RotateToTarget but turns gradually through RotateTowards, which needs repeated
    /// calls to finish.
    /// </summary>
    public void RotateToTargetSmoothly(GameObject target)
    {
        EnableNavMeshUpdate(false);
        StopNavMesh();

        if (null != target)
        {
            Vector3 dir = target.transform.position - GetPosition();
            RotateTowards(dir);
        }
    }

    /// <summary>
    /// Each call covers a share of 20 × deltaTime of the remaining angle: about two thirds at 30
    /// fps, and the whole turn at 20 fps or slower, since Slerp clamps the share to 1. Pitch and
    /// roll are then zeroed to keep the actor upright.
    /// </summary>
    public void RotateTowards(Vector3 dir)
    {
        Quaternion rot = _CachedTransform.rotation;
        Quaternion tar = Quaternion.LookRotation(dir);
        Vector3 euler = Quaternion.Slerp(rot, tar, 20.0f * Time.deltaTime).eulerAngles;//rot_speed
        euler.z = 0.0f;
        euler.x = 0.0f;
        rot = Quaternion.Euler(euler);
        _CachedTransform.rotation = rot;
    }

    /// <summary>
    /// Non-Actor objects and null are ignored. Only when this actor had no target and the new one
    /// is alive does it alert others: an enemy alerts its group through Caution, and a
    /// non-assistant player sends the assistant. Caution runs before SetTarget, so the caller still
    /// qualifies as targetless.
    /// </summary>
    public void GotoTargetState(ObjectInstance obj)
    {
        if (null != obj)
        {
            if (!(obj is Actor))
                return;

            Actor ac = obj as Actor;

            // First set target, if there's no target, and all enemies of current group will attack to it
            if (null == _Target && !ac.IsDead())
            {                
                if (!IsPlayer())
                {                    
                    Caution(obj as Actor);
                }
                else if (!IsAssistantPlayer())
                {
                    Actor a = LevelManager._Controller.GetAssistantPlayer();
                    if (null != a && !a.IsDead())
                    {
                        a.SetTarget(obj);
                        a.ChangeState(a._TARGET_AI_STATE);
                    }
                }
            }

            SetTarget(obj);
            ChangeState(_TARGET_AI_STATE);
        }
    }

    /// <summary>
    /// Enters DEAD after clearing buffs and skills; IsDead then blocks DoCommand, RefreshHP and
    /// UseSkill.
    /// </summary>
    public void GotoDead()
    {
        _BuffComponent.ClearBuff();
        _SkillComponent.Reset();
        ChangeState(AI_STATE_ID.DEAD);
    }

    /// <summary>
    /// The attacker is read from the _Attacker field that CMD_GET_HIT sets, so this expects to be
    /// reached through DoCommand. A hit on an actor with the GOD buff counts as a miss and may only
    /// pick up the attacker as a target.
    /// </summary>
    public void GotoDamage(ObjectInstance attacker, HitData hit)
    {
        bool isMiss = false;
        if (_BuffComponent.Contain(BUFF_TYPE.GOD))
        {
            isMiss = true;
            if (null == _Target)
            {
                if (IsPlayer())
                {
                    if (IsControlledActor() && TSingleton<CoreContext>._Get._AutoFightback)
                    {
                        LevelManager._Controller.SetTargetEnemy(_Attacker);
                        GotoTargetState(_Attacker);
                    }
                    else
                    {
                        SetTarget(_Attacker);
                    }
                }
                else
                {
                    if (CanSwitchTarget(_Attacker))
                    {
                        SetTarget(_Attacker);
                    }
                }
            }
        }
        else
        {
            if (IsEnemy())
                InterfaceManager.DispatchEvent("Activate.HP", HashParameters.Build("activate", true, "actor", this), false);

            // The hit breaks the current action unless a skill is running that cannot be
            // interrupted.
            bool isCollapsed = true; // Take hit, and break the action
            if (_SkillComponent.IsUsingSkill())
            {
                if (_SkillComponent.CanInterrupted())
                {
                    _SkillComponent.CancelSkill();
                    isCollapsed = true;
                }
                else
                {
                    isCollapsed = false;
                }
            }

            // A failed dodge roll means the hit lands. A buff id of 0 means no buff, and empty or
            // "0" strings mean no sound or effect.
            if (!GeneralUtils.IsRandomInRange(_ActorData._ActorData.RoleDodgeRate))
            {
                if (uint.MinValue != hit.Buf_Id)
                {
                    var buffData = TSingleton<DataManager>._Get.GetBuffData(hit.Buf_Id);
                    _BuffComponent.AddBuff(buffData);
                }

                if (!string.IsNullOrEmpty(hit.sfxId) && !GeneralUtils.IsStringEqual(hit.sfxId, "0"))
                {
                    _AudioComponent.DoSfxEvent(hit.sfxId);
                }

                if (!string.IsNullOrEmpty(hit.fxId) && !GeneralUtils.IsStringEqual(hit.fxId, "0"))
                {
                    // The effect's second argument becomes false only for an enemy hit by a
                    // player.
                    bool isReverse = IsEnemy() && ( null != _Attacker && _Attacker.IsPlayer());
                    _FxComponent.DoFxEvent(hit.fxId, !isReverse);
                }

                // Non-boss enemies enter DAMAGE whenever the hit breaks their action; bosses do so
                // only on a critical hit outside BOSS mode. Players never switch to DAMAGE here.
                if (isCollapsed && IsEnemy())
                {
                    Caution(_Attacker);
                    bool activate = IsBoss() && !IsWorldBoss() && _SkillResult.isCritical;
                    bool notBoss = !IsBoss();

                    if (activate || notBoss)
                    {
                        ChangeState(AI_STATE_ID.DAMAGE);
                    }
                }

                // Refresh HP
                int damage = null != _Attacker ? Formula.GetDamage(_Attacker._PropertyComponent, _PropertyComponent, hit) : 0;
                // Without an attacker the damage is 0, which still refreshes the HUD but causes no
                // flash.
                RefreshHP(damage);

                // With the siphon-life buff, the attacker is sent the damage dealt so it can heal
                // through CMD_HIT_TARGET.
                if (null != _Attacker && !_Attacker.IsDead() && null != _Attacker._BuffComponent)
                {
                    if (_Attacker._BuffComponent.Contain(BUFF_TYPE.SIPHON_LIFE))
                    {
                        // Deal back damage
                        HashParameters p = HashParameters.Build("CMD", OBJECT_COMMAND.CMD_HIT_TARGET, "HitValue", damage);
                        _Attacker.DoCommand(ref p);
                    }
                }
            }
            else
            {
                isMiss = true;
            }
        }

        // Characters always fight back except for dead.
        if (isMiss)
            InterfaceManager.DispatchEvent("Activate.CombatStatus", HashParameters.Build("actor", this, "action", "Miss"));

        // A living player with no target strikes back when auto fight-back is on, whether or not
        // the hit landed.
        if (!IsDead() && IsPlayer() && CanSwitchTarget(_Attacker) && null == _Target && TSingleton<CoreContext>._Get._AutoFightback)
        {
            GotoTargetState(_Attacker);
        }
    }

    /// <summary>
    /// The previous state is recorded and disabled even when the new id is not registered; the
    /// active id then stays unchanged. Passing the current id disables and then re-enables the same
    /// component.
    /// </summary>
    public void ChangeState(AI_STATE_ID id)
    {
        _PreviousStateId = _ActivedStateId;
        if (aiStates.ContainsKey(_PreviousStateId) && null != aiStates[_PreviousStateId])
            aiStates[_PreviousStateId].enabled = false;

        if (aiStates.ContainsKey(id) && null != aiStates[id])
        {
            _ActivedStateId = id;
            aiStates[_ActivedStateId].enabled = true;
        }
    }

    /// <summary>
    /// The assistant is only given a target while it is alive and active.
    /// </summary>
    public void SetAssistantTarget(ObjectInstance target)
    {
        Actor a = LevelManager._Controller.GetAssistantPlayer();
        if (null != a && !a.IsDead() && a._CachedGameObject.activeSelf)
            a.SetTarget(target);
    }

    public void SetAssistantDestination(Vector3 vec3)
    {
        Actor a = LevelManager._Controller.GetAssistantPlayer();
        if (null != a && !a.IsDead() && a._CachedGameObject.activeSelf)
            a.SetDestination(vec3);
    }

    /// <summary>
    /// Actors on neither the player nor the enemy layer get null, which every caller checks.
    /// </summary>
    public Actor[] GetOppositeActors()
    {
        Actor[] actors = null;
        if (IsPlayer())
        {
            actors = LevelManager._Controller.GetEnemys();
        }
        else if (IsEnemy())
        {
            actors = LevelManager._Controller.GetPlayers();
        }
        return actors;
    }

    public void Twinking()
    {
        if (null != _skinTwinkling)
            _skinTwinkling.Twinkling();
    }
	
	/// <summary>
	/// Picks a random heading and runs to a point as many units away as the move speed. A speed of
	/// 4 gives a point 4 units off. The agent is used without a null check.
	/// </summary>
	public virtual void DoEscape()
	{
		if (!IsDead())
		{
			_AnimComponent.Play("Run", 1.0f, PlayMode.StopAll);
			EnableNavMeshUpdate(true);
			Vector3 v3 = GetPosition() + Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.right * _ActorData._ActorData.RoleMoveSpeed;
			_NavMeshAgent.SetDestination(v3);
			_NavMeshAgent.speed = _ActorData._ActorData.RoleMoveSpeed;
		}
	}

    /// <summary>
    /// Dead or inactive actors ignore every command. The parameters are recycled after handling, so
    /// callers must not reuse them.
    /// </summary>
    public override void DoCommand(ref HashParameters param)
    {
        if (IsDead() || !_CachedGameObject.activeSelf)
            return;

        OBJECT_COMMAND cmd = param.Get<OBJECT_COMMAND>("CMD");
        switch (cmd)
        {
            case OBJECT_COMMAND.CMD_GET_HIT:
                {
                    _SkillResult = param.Get<SkillResult>("Result");
                    // A missing Attacker entry falls back to the closest opposite actor at any
                    // distance; the fallback search runs even when the entry is present.
                    _Attacker = param.Get<Actor>("Attacker", GetClosestActorWithinSight(0.0f));
                    HitData hit = _SkillResult.hitData;
                    GotoDamage(_Attacker, hit);
                }
                break;

            case OBJECT_COMMAND.CMD_GET_GIMMICK_HIT:
                {
                    _SkillResult = param.Get<SkillResult>("Result");
                    int hitValue = param.Get<int>("Value");
                    HitData hit = _SkillResult.hitData;

                    // Gimmick hits skip dodge and the damage formula and apply the raw Value. They
                    // only affect the controlled actor without GOD, and they cancel any running
                    // skill regardless of interrupt rules.
                    if (!_BuffComponent.Contain(BUFF_TYPE.GOD) && IsControlledActor())
                    {
                        _SkillComponent.CancelSkill();
                        if (uint.MinValue != hit.Buf_Id)
                        {
                            var buffData = TSingleton<DataManager>._Get.GetBuffData(hit.Buf_Id);
                            _BuffComponent.AddBuff(buffData);
                        }

                        if (!string.IsNullOrEmpty(hit.sfxId) && !GeneralUtils.IsStringEqual(hit.sfxId, "0"))
                        {
                            _AudioComponent.DoSfxEvent(hit.sfxId);
                        }

                        if (!string.IsNullOrEmpty(hit.fxId) && !GeneralUtils.IsStringEqual(hit.fxId, "0"))
                        {
                            _FxComponent.DoFxEvent(hit.fxId, true);
                        }
                        ChangeState(AI_STATE_ID.DAMAGE);
                        RefreshHP(hitValue);
                    }
                }
                break;

            case OBJECT_COMMAND.CMD_MOVE_TO:
                {
                    if (_SkillComponent.IsUsingSkill())
                    {
                        _SkillComponent.CancelSkill();
                    }

                    // The point defaults to the current position. DontRequireReceiver avoids an
                    // error when no component on aiNode handles MoveToTarget.
                    Vector3 pos = param.Get<Vector3>("Point", GetPosition());
                    aiNode.SendMessage("MoveToTarget", pos, SendMessageOptions.DontRequireReceiver);
                }
                break;

            case OBJECT_COMMAND.CMD_HIT_TARGET:
                {
                    int hitValue = param.Get<int>("HitValue", 0);
                    if (_BuffComponent.Contain(BUFF_TYPE.SIPHON_LIFE))
                    {
                        // Self heal
                        int val = (int)(hitValue * 0.15f);
                        if (val > 0) // invert damage
                            val *= -1;
                        RefreshHP(val);
                    }
                }
                break;
        }

        HashParameters.Recycle(param);
    }

    /// <summary>
    /// The hit is delayed in a coroutine, so it is lost if the actor is disabled or marked
    /// dedicated before it fires.
    /// </summary>
    public virtual void DoHitTarget(Vector3 center, ObjectInstance target, SkillData data, SkillResult result)
    {
        // Hit
        if (_CachedGameObject.activeSelf)
            StartCoroutine(DoHitTargetRoutine(center, target, data, result));
    }

    /// <summary>
    /// Waits for the hit delay, then hits area targets, then the primary target. The primary target
    /// is left out of the area loop so it is not hit twice. The SELF area type does nothing here.
    /// </summary>
    private IEnumerator DoHitTargetRoutine(Vector3 center, ObjectInstance target, SkillData data, SkillResult result)
    {
        // Wait for time
        yield return new WaitForSeconds(result.hitData.HitDelay);
        if (data.AOE_HitId != 0)
        {
            Actor[] acs = null;
            switch (data.AOE_Target_Type)
            {
                case AOE_TARGET_TYPE.SELF:
                    {
                    }
                    break;

                case AOE_TARGET_TYPE.ENEMY:
                    {
                        // Get actors in range
                        acs = GetOppositeActors();
                        if (null != acs)
                        {
                            for (int i = 0; i < acs.Length; ++i)
                            {
                                if (null != acs[i] && acs[i] != target && IsInRange(center, acs[i], data.AOE_Range))
                                {
                                    // A new parameter set is built for each target because
                                    // DoCommand recycles it.
                                    HashParameters param = HashParameters.Build("CMD", OBJECT_COMMAND.CMD_GET_HIT, "Result", result, "Attacker", this);
                                    acs[i].DoCommand(ref param);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // Hit
        if (null != target && uint.MinValue != result.hitData.id)
        {
            HashParameters param = HashParameters.Build("CMD", OBJECT_COMMAND.CMD_GET_HIT, "Result", result, "Attacker", this);
            target.DoCommand(ref param);
        }
    }

    /// <summary>
    /// Each gameplay component is initialised with this actor, except PropertyComponent, which is
    /// only added. Collider sizes are divided by scale because the transform is already scaled.
    /// </summary>
    protected virtual void InitComponents()
	{
		_AnimComponent = UnityUtils.AddComponent<AnimationComponent>(_CachedGameObject, false);
		_AnimComponent.Init(this);
		
		_BuffComponent = UnityUtils.AddComponent<BuffComponent>(_CachedGameObject, false);
		_BuffComponent.Init(this);
		
		_SkillComponent = UnityUtils.AddComponent<SkillComponent>(_CachedGameObject, false);
		_SkillComponent.Init(this);
		
		_AudioComponent = UnityUtils.AddComponent<AudioComponent>(_CachedGameObject, false);
		_AudioComponent.Init(this);
		
		_FxComponent = UnityUtils.AddComponent<FxComponent>(_CachedGameObject, false);
		_FxComponent.Init(this);
		
		_PropertyComponent = UnityUtils.AddComponent<PropertyComponent>(_CachedGameObject, false);

        _Collider = UnityUtils.AddComponent<CapsuleCollider>(_CachedGameObject, false);
        _Collider.height = _ActorData._ActorData.height / _ActorData._ActorData.scale;
        _Collider.radius = _ActorData._ActorData.radius / _ActorData._ActorData.scale;
        // The centre sits at half the local height.
        _Collider.center = new Vector3(0.0f, _Collider.height * 0.5f, 0.0f);

        // Kinematic and without gravity, so only the nav agent or code moves the actor; physics
        // does not.
        _RigidBody = UnityUtils.AddComponent<Rigidbody>(_CachedGameObject, false);
        _RigidBody.useGravity = false;
        _RigidBody.isKinematic = true;
        _RigidBody.freezeRotation = true;
        _RigidBody.interpolation = RigidbodyInterpolation.None;
        _RigidBody.centerOfMass = GetPosition();

        _SkinRenderer = _CachedGameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        if (null != _SkinRenderer)
        {
            _skinTwinkling = UnityUtils.AddComponent<RenderTwinkling>(_SkinRenderer.gameObject, false);
        }
	}
	
	/// <summary>
	/// Uses the bone node set up by InitBindingNode, so it must run after InitBindNode.
	/// </summary>
	protected virtual void InitShadow()
	{
		_ShadowComponent = UnityUtils.LoadGenerate<ShadowComponent>("Prefab/_Shadow");
        _ShadowComponent.boneRoot = boneNode;
        _ShadowComponent.Init(this);
	}

    /// <summary>
    /// The agent radius copies the collider's local radius, so this must run after InitComponents.
    /// The tiny stopping distance is what IsDestinationReached compares against.
    /// </summary>
    protected virtual void InitNavMeshAgent()
    {
        _NavMeshAgent = UnityUtils.AddComponent<NavMeshAgent>(_CachedGameObject, false);
        _NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        _NavMeshAgent.radius = _Collider.radius;
        _NavMeshAgent.height = _ActorData._ActorData.height / _ActorData._ActorData.scale;
        _NavMeshAgent.stoppingDistance = 0.01f;
        _NavMeshAgent.autoRepath = false;
        _NavMeshAgent.baseOffset = 0f;
        _NavMeshAgent.angularSpeed = 800f;
        _NavMeshAgent.acceleration = 100f;
        _NavMeshAgent.autoTraverseOffMeshLink = false;//不可自行通过跳转节点
        _NavMeshAgent.avoidancePriority = 50;
        _NavMeshAgent.walkableMask = Constant._NavLayerBit_Walkable;//可行走
    }

    /// <summary>
    /// IDLE, DEAD and DAMAGE are always registered. Outside PvP, players get a control state (the
    /// assistant variant for the assistant tag), and others get ATTACK plus PATROL unless they are
    /// a world boss. In PvP everyone gets CONTROL. The layer and tag must be set before Init for
    /// this choice to work, and the actor starts in IDLE.
    /// </summary>
    protected virtual void InitAIState()
	{
        InitNavMeshAgent();

		// Add ai states
		aiNode = UnityUtils.AddNodeAsChild("_AINode", _CachedGameObject);
		AIState state = null;
		
		state = UnityUtils.AddComponent<AIState_Idle>(aiNode, false);
		state.Init(this);
		RegisterState(AI_STATE_ID.IDLE, state);
		
		state = UnityUtils.AddComponent<AIState_Dead>(aiNode, false);
		state.Init(this);
		RegisterState(AI_STATE_ID.DEAD, state);
		
		state = UnityUtils.AddComponent<AIState_Damage>(aiNode, false);
		state.Init(this);
		RegisterState(AI_STATE_ID.DAMAGE, state);

		if (GAME_MODE.PVP != TSingleton<CoreContext>._Get._GameMode)
		{
			if (IsPlayer())
			{
				if (IsAssistantPlayer())
				{
					state = UnityUtils.AddComponent<AIState_AssistantControl>(aiNode, false);
					state.Init(this);
					RegisterState(AI_STATE_ID.CONTROL, state);
				}
				else
				{
					state = UnityUtils.AddComponent<AIState_Control>(aiNode, false);
					state.Init(this);
					RegisterState(AI_STATE_ID.CONTROL, state);
				}
				_TARGET_AI_STATE = AI_STATE_ID.CONTROL;
			}
			else
			{
				state = UnityUtils.AddComponent<AIState_Attack>(aiNode, false);
				state.Init(this);
				RegisterState(AI_STATE_ID.ATTACK, state);
                
                if (!IsWorldBoss())
                {
                    state = UnityUtils.AddComponent<AIState_Patrol>(aiNode, false);
                    state.Init(this);
                    RegisterState(AI_STATE_ID.PATROL, state);
                }
				
				_TARGET_AI_STATE = AI_STATE_ID.ATTACK;
			}
		}
		else
		{
			// PVP
			state = UnityUtils.AddComponent<AIState_Control>(aiNode, false);
			state.Init(this);
            RegisterState(AI_STATE_ID.CONTROL, state);
			_TARGET_AI_STATE = AI_STATE_ID.CONTROL;
		}
		
		ChangeState(AI_STATE_ID.IDLE);
	}
	
	/// <summary>
	/// A second registration for the same id is ignored; the extra component stays on aiNode,
	/// disabled.
	/// </summary>
	protected void RegisterState(AI_STATE_ID id, AIState state)
	{
		if (!aiStates.ContainsKey(id))
		{
			state.Init(this);
			aiStates.Add(id, state);
		}
	}
	
	/// <summary>
	/// The HUD node's local height is height divided by scale, so after scaling it sits at the data
	/// height. For example, height 3 at scale 1.5 gives local 2, which is 3 in the world.
	/// </summary>
	protected void InitBindNode()
	{
		InitBindingNode();
		// Add HUD node
		_HudNode = UnityUtils.AddNodeAsChild("_HUD", _CachedGameObject).transform;
		Vector3 euler = _HudNode.transform.localPosition;
		euler.y = GetHeight() / _ActorData._ActorData.scale;
		_HudNode.transform.localPosition = euler;
	}

    /// <summary>
    /// The HP bar starts visible only for the controlled player or in PvP; enemies show theirs when
    /// GotoDamage is hit.
    /// </summary>
    protected void InitHUD()
    {
        // Create HUD
        InterfaceManager.DispatchEvent("Create.CombatHUD", HashParameters.Build("actor", this), false);
        InterfaceManager.DispatchEvent("Refresh.HP", HashParameters.Build("actor", this, "value", _PropertyComponent._HP, "maxValue", _PropertyComponent._MaxHP, "delta", 0), false);
        InterfaceManager.DispatchEvent("Activate.HP", HashParameters.Build("activate", (IsControlledActor() || (GAME_MODE.PVP == TSingleton<CoreContext>._Get._GameMode)), "actor", this), false);
    }
    // event handler
    protected void OnFxEvent(string param)
    {
        Debug.Log(this._ActorData._ActorData.RoleName + ", Fx event:" + param);
        _FxComponent.DoFxEvent(param, true);
    }

    protected void OnSfxEvent(string param)
    {
        Debug.Log(this._ActorData._ActorData.RoleName + ", sfx event:" + param);
        _AudioComponent.DoSfxEvent(param);
    }

    protected void OnSkillEvent(string param)
    {
        Debug.Log(this._ActorData._ActorData.RoleName + ", Skill event:" + param);
        _SkillComponent.DoSkillEvent(param);
    }

    /// <summary>
    /// Clip events choose their handler by intParameter and pass stringParameter along; unknown
    /// types are ignored.
    /// </summary>
    protected virtual void OnAnimationEvent(AnimationEvent animationEvent)
    {
        if (null == animationEvent)
            return;

        switch ((KEY_EVENT_TYPE)animationEvent.intParameter)
        {
            case KEY_EVENT_TYPE.FX:
                OnFxEvent(animationEvent.stringParameter);
                break;

            case KEY_EVENT_TYPE.SFX:
                OnSfxEvent(animationEvent.stringParameter);
                break;

            case KEY_EVENT_TYPE.SKILL:
                OnSkillEvent(animationEvent.stringParameter);
                break;

            case KEY_EVENT_TYPE.CAMERA_SHAKING:
                GlobalMonoSingleton<CameraManager>._Get.ShakeCamera();
                break;
        }
    }
}
