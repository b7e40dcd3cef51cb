/*
 * Drives the player-controlled actor. Outside PVP it runs from Update and reads the pointer: a
 * raycast on the enemy layer locks a target, UI presses are set aside, and ground clicks pick a
 * walkable destination. In PVP it runs from FixedUpdate with no input and picks random opponents
 * instead. Both paths share skillId, the skill to cast next, which RefreshNextSkill chooses and
 * which is set back to 0 after a cast or a target change; a zero id means the next frame only
 * chooses. With a target set, the actor walks or dashes toward it until the skill is usable, then
 * stops the navmesh and casts.
 */
using UnityEngine;

using Game.Context;
using Game.Extension.Utils;

// 角色自己操作技能
// 控制角色
public class AIState_Control : AIState
{
    // Jump Into UnderControl State until your finger leave screen.
    private bool isUnderControl = false;
    /// <summary>
    /// Skill queued for the current target. 0 means none is chosen, so the next frame with a live
    /// target calls RefreshNextSkill and returns instead of acting.
    /// </summary>
    private uint skillId = 0;
	/// <summary>
	/// Seconds left during which held input is ignored after SetTarget locks a target. SetTarget
	/// sets 0.5 and UpdateNormal subtracts deltaTime, so at 60 fps the lock lasts about 30 frames.
	/// </summary>
	private float targetLockTimer = 0f;
    /// <summary>
    /// Whether the press that began the current hold landed on UI. It is captured only on the
    /// button-down frame and reused for every later frame of that hold.
    /// </summary>
    private bool mouseButtonDownHitUI = false;

	/// <summary>
	/// Clears the controller's target effect and enemy marker, resets the lock and skill state,
	/// picks a first skill and leaves the actor standing.
	/// </summary>
	protected override void Enter()
	{
        LevelManager._Controller.SetTargetEnemy(null);
        LevelManager._Controller.SetTargetFx(null);

        // Reset AI state hashtable
        isUnderControl = false;
        skillId = 0;
        targetLockTimer = 0;
        // The skill is chosen here so that, on the first frame with a target, the skillId == 0
        // branch is not taken and no frame is spent choosing.
        RefreshNextSkill();

        // Stand
        Stand();
    }

    /// <summary>
    /// Halts navmesh movement without the move offset and plays Idle. Level lock, arrival at a
    /// destination and MoveNextPoint with nothing to do all use it.
    /// </summary>
    private void Stand()
    {
        actor.EnableNavMeshUpdate(false);
        actor.StopNavMesh(withMoveOffset: false);
        actor._AnimComponent.Play("Idle");
    }

    private void SetNextSkillId(uint id)
    {
        skillId = id;
    }
    
    /// <summary>
    /// Non-PVP modes tick here in Update and PVP ticks only in FixedUpdate, so exactly one of the
    /// two paths runs in a given mode.
    /// </summary>
    protected override void OnUpdate()
    {
        if (CoreContext._Get._GameMode != GAME_MODE.PVP)
            UpdateNormal();
    }

    protected override void OnFixedUpdate()
    {
        if (CoreContext._Get._GameMode == GAME_MODE.PVP)
            UpdatePVP();
    }

    /// <summary>
    /// Per-frame order: auto-transmit and autoplay first, then the held pointer (UI, then enemy,
    /// then ground), then chasing or casting on the current target. The last step runs only when no
    /// skill is playing and this frame's input set nothing.
    /// </summary>
    private void UpdateNormal()
    {
        // With level control disabled the actor is kept idle rather than finishing a chase.
        if (!LevelManager._IsLevelControlEnable)
        {
            Stand();
            return;
        }

        // At timeScale 0 the whole tick is skipped, including the lock-timer countdown.
        if (Time.timeScale > 0)
        {
            // Update Time
            if (targetLockTimer > 0) targetLockTimer -= Time.deltaTime;

            if (!actor.IsMovable()) return;

            // Auto-transmit hands this frame to MoveNextPoint, and input is not read at all.
            if (actor.IsAutoNextTransmit())
            {
                MoveNextPoint();
                return;
            }

            if (actor.IsControlledActor())
            {
                // 嘗試玩家有開自動遊玩的話
                if (CoreContext._Get._AutoPlay)
                {
                    // 如果血量低於的話就叫下個角色
                    float percentage = (float)actor._PropertyComponent._HP / (float)actor._PropertyComponent._MaxHP;
                    // Example: HP 150 of MaxHP 1000 gives 0.15, below 0.2, so the controller is
                    // asked for the next dedicated actor. The check repeats every frame the actor
                    // stays below the threshold.
                    if (percentage < 0.2f)
                    {
                        LevelManager._Controller.UseNextDedicatedActor();
                    }

                    // Under autoplay with no target, the actor heads for the next point or enemy
                    // and input is not read.
                    if (null == actor._Target)
                    {
                        MoveNextPoint();
                        return;
                    }
                }
            }

            // Set when this frame's input chose a ground destination. It suppresses the
            // chase-and-cast block below for this frame.
            bool targetLockedInput = false;

            bool isClicked      = Input.GetMouseButtonDown(0);
            bool isHolding      = Input.GetMouseButton(0);

            // A hold claimed by UI lasts until release, and lifting the finger ends it.
            if (isUnderControl && !isHolding) isUnderControl = false;
            if (isClicked) mouseButtonDownHitUI = InterfaceManager._Get.TestHit();

            // Input is ignored while the level locks it or during the 0.5 s after a target lock,
            // so one continuous hold does not retarget every frame.
            bool okInput = !LevelManager._LockInput && targetLockTimer <= 0;
            // Searching needs a held pointer that UI has not claimed, level control, and a skill
            // component that allows movement.
            bool okSearchTarget = !isUnderControl && isHolding && IsMovable();

            // Search target and set
            if (okInput && okSearchTarget)
            {
                // Look hitting UI
                if (mouseButtonDownHitUI) 
                {
                    // The press began on UI and the pointer is still over UI, so the rest of the
                    // hold is treated as UI input until release.
                    if (InterfaceManager._Get.TestHit())
                    {
                        isUnderControl = true;
                        return;
                    }
                }

                // Avoid to search on UI
                RaycastHit hitInfo; int bit = 1 << Constant._LayerBit_Enemy;
                // The ray only hits the enemy layer, at unlimited distance. A miss falls through
                // to the ground-click handling below.
                if (Physics.Raycast(CameraManager.ScreenPointToRay(Input.mousePosition), out hitInfo, float.PositiveInfinity, bit))
                {
                    // Enable the navmesh of own, Stop if lost target.
                    actor.EnableNavMeshUpdate(true);

                    // Get game object from raycast hit
                    GameObject hitObject = hitInfo.transform.gameObject;
                    Actor actorInstance = UnityUtils.GetComponent<Actor>(hitObject.transform);

                    // Test condition
                    bool actorTest = null != actorInstance && actorInstance.IsEnemy() && 
                                    !actorInstance.IsDead() && actorInstance._CachedGameObject.activeSelf;
                    // GetComponent<Chest> is reached only when the tag matches, because &&
                    // short-circuits.
                    bool chestTest = Game.Extension.Utils.GeneralUtils.IsStringEqual(hitObject.tag, Constant._Tag_Chest) && !hitObject.GetComponent<Chest>().IsDead();

                    if (actorTest || chestTest)
                    {
                        targetLockedInput = true;
                        // SetTarget also starts the 0.5 s lock and clears skillId. The return
                        // skips the chase block for this frame.
                        SetTarget(hitObject.GetComponent<ObjectInstance>());
                        return;
                    }
                }

                // Click with no target
                if (CoreContext._Get._AutoPlay)
                {
                    LevelInterface levelInterface   = InterfaceManager.GetInterface<LevelInterface>();
                    AutoplayButton autoplayButton   = UnityUtils.GetComponent<AutoplayButton>(levelInterface._CachedTransform);
                    // A tap on empty space under autoplay sends ToggleAuto to the autoplay button.
                    // _AutoPlay is tested again below, so if ToggleAuto changes it, the ground
                    // move can still happen this same frame.
                    autoplayButton._CachedGameObject.Call("ToggleAuto");
                }

                if (!CoreContext._Get._AutoPlay)
                {
                    // Ground click: walk to the nearest walkable navmesh point and skip the chase
                    // block this frame.
                    targetLockedInput = true;
                    UpdateDestination();
                }
            } // End of hold

            SkillComponent sc = actor._SkillComponent;
            if (!sc.IsUsingSkill() && !targetLockedInput)
            {
                if (null == actor._Target)
                {
                    // Without a target, the actor stands and the markers are cleared once the
                    // destination is reached; otherwise the navmesh keeps updating so the walk
                    // continues.
                    if (actor.IsDestinationReached())
            		{
                        Stand();
                        LevelManager._Controller.SetTargetFx(null);
                        LevelManager._Controller.SetTargetEnemy(null);
		            }
            		else
            		{
                        actor.EnableNavMeshUpdate(true);
            		}
                }
                else
                {
                    // check is target is dead.
                    bool isTargetDead = false;
                    // Death is checked for Actor and Chest targets only; any other ObjectInstance
                    // counts as alive.
                    if (actor._Target is Actor)
                    {
                        Actor targetActor = actor._Target as Actor;
                        if (targetActor.IsDead()) isTargetDead = true;
                    }
                    if (actor._Target is Chest)
                    {
                        Chest targetChest = actor._Target as Chest;
                        if (targetChest.IsDead()) isTargetDead = true;
                    }

                    // A dead target is dropped and the markers are cleared. A new one comes only
                    // from later input or autoplay.
                    if (isTargetDead)
                    {
                        LevelManager._Controller.SetTargetFx(null);
                        LevelManager._Controller.SetTargetEnemy(null);
                        actor.SetTarget(null);
                        return;
                    }

                    // No skill queued: choose one now and act on the next frame.
                    if (skillId == 0)
                    {
                        RefreshNextSkill(); 
                        return;
                    }

                    // Buff skills cast without a range check, while others need the target in
                    // attack range. After the cast skillId goes back to 0, so the next frame
                    // chooses again.
                    if (actor.IsBuffSkill(skillId) || sc.IsInAttackRange(skillId))
                    {
                        LevelManager._Controller.SetTargetFx(null);
                        LevelManager._Controller.SetTargetEnemy(actor._Target);

                        actor.EnableNavMeshUpdate(false);
                        actor.StopNavMesh(false);

                        actor.UseSkill(skillId);
                        skillId = 0;
                    }
                    else
                    {
                        // Out of range: the actor dashes when the target is within its dashRange
                        // and walks at normal speed otherwise, re-aiming at the target's position
                        // each frame.
                        if (actor.IsTargetInRange(actor._ActorData._ActorData.dashRange))
                        {
                            DashToTarget(actor._Target.GetPosition());
                        }
                        else
                        {
                            MoveToTarget(actor._Target.GetPosition());
                        }
                        
                        // No target lock, But enemy still track.
                        LevelManager._Controller.SetTargetEnemy(actor._Target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fixed-step PVP loop with the same chase-then-cast flow as UpdateNormal, but without input
    /// and without updating the target markers. Targets come from GetRandomPVPTarget.
    /// </summary>
    private void UpdatePVP()
    {
        if (!LevelManager._IsLevelControlEnable)
        {
            Stand();
            return;
        }

        if (Time.timeScale > 0)
        {
            if (actor.IsMovable() && !actor._SkillComponent.IsUsingSkill())
            {
                if (null == actor._Target)
                {
                    // A random target is kept only if it is alive and active. The destination
                    // check below still runs in the same frame.
                    Actor target = actor.GetRandomPVPTarget();
                    if (null != target && !target.IsDead() && target._CachedGameObject.activeSelf)
                    {
                        actor.SetTarget(target);
                    }

                    if (actor.IsDestinationReached())
                    {
                        Stand();

                        LevelManager._Controller.SetTargetFx(null);
                        LevelManager._Controller.SetTargetEnemy(null);
                    }
                    else
                    {
                        actor.EnableNavMeshUpdate(true);
                    }
                }
                else
                {
                    // check is target is dead.
                    if (actor._Target is Actor)
                    {
                        Actor targetActor = actor._Target as Actor;
                        // A dead Actor target is dropped and the frame ends, so a new random
                        // target is tried on the next fixed step.
                        if (targetActor.IsDead())
                        {
                            actor.SetTarget(null);

                            if (actor._SkillComponent.IsUsingSkill())
                            {
                                actor._SkillComponent.CancelSkill();
                            }

                            return;
                        }
                    }

                    if (skillId == 0)
                    {
                        RefreshNextSkill();
                        return;
                    }

                    if (actor.IsBuffSkill(skillId) || actor._SkillComponent.IsInAttackRange(skillId))
                    {
                        actor.EnableNavMeshUpdate(false);
                        actor.StopNavMesh(false);

                        actor.UseSkill(skillId);
                        skillId = 0;
                    }
                    else 
                    {
                        if (actor.IsTargetInRange(actor._ActorData._ActorData.dashRange))
                        {
                            DashToTarget(actor._Target.GetPosition());
                        }
                        else 
                        {
                            MoveToTarget(actor._Target.GetPosition());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Defaults to the actor's normalSkill. In PVP, or when the AUTOCAST one-shot item is held
    /// while autoplay is on, GetSkillFromSkillRate picks instead; for example, outside PVP with
    /// AUTOCAST held but autoplay off, normalSkill is kept.
    /// </summary>
    private void RefreshNextSkill()
    {
        // Fixed next skill.
        skillId = actor._ActorData._ActorData.normalSkill;

        bool isPVP          = GAME_MODE.PVP == CoreContext._Get._GameMode;
        bool hasAutoCast    = CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.AUTOCAST) && CoreContext._Get._AutoPlay;

        // According the actor data if in pvp mode or has auto cast items.
        if (isPVP || hasAutoCast)
        {
            skillId = actor.GetSkillFromSkillRate();
        }
    }

    /// <summary>
    /// Starts the 0.5 s input lock and clears the queued skill so a fresh one is chosen next frame.
    /// It also points the assistant and the controller's enemy marker at the new target.
    /// </summary>
    private void SetTarget(ObjectInstance target)
    {
        actor.SetTarget(target);
        targetLockTimer = 0.5f;

        // No use skill now.
        skillId = 0;

        // Assistant
        actor.SetAssistantTarget(target);

        // Set current target enemy.
        LevelManager._Controller.SetTargetFx(null);
        LevelManager._Controller.SetTargetEnemy(target);
    }

    /// <summary>
    /// The ray here has no layer filter. Its hit point is snapped to walkable navmesh within 1
    /// unit; with no hit, or no navmesh point that close, nothing moves.
    /// </summary>
    private void UpdateDestination()
    {
        RaycastHit hitInfo;
        NavMeshHit navHit;
        if
        (
            !isUnderControl &&
            Physics.Raycast(CameraManager.ScreenPointToRay(Input.mousePosition), out hitInfo) &&
            NavMesh.SamplePosition(hitInfo.point, out navHit, 1f, Constant._NavLayerBit_Walkable)
        )
        {
            MoveToDestination(navHit.position);
        }
    }

    /// <summary>
    /// Unlike actor.IsMovable, this also requires level control and a skill component that permits
    /// movement.
    /// </summary>
    private bool IsMovable()
    {
        if (!LevelManager._IsLevelControlEnable) return false;
        if (!actor._SkillComponent.IsMovable()) return false;

        return true;
    }

    /// <summary>
    /// Point move: drops the target and queued skill, shows the target effect at the destination,
    /// walks at the property move speed and resumes the agent.
    /// </summary>
    private void MoveToDestination(Vector3 destination)
    {
        if (!actor.IsMovable()) return;

        actor.SetTarget(null);
        skillId = 0;

        actor.SetDestination(destination);
        LevelManager._Controller.SetTargetFx(destination);

        actor._AnimComponent.Play("Walk", 1f, PlayMode.StopAll);
        actor._NavMeshAgent.speed = actor._PropertyComponent._MoveSpeed;

        actor.EnableNavMeshUpdate(true);
        actor.ResumeNavMesh();
    }

    /// <summary>
    /// Same walk setup as MoveToDestination, but the target and skill are kept so the chase loop
    /// continues.
    /// </summary>
    private void MoveToTarget(Vector3 destination)
    {
        if (!actor.IsMovable()) return;

        actor.SetDestination(destination);
        actor._AnimComponent.Play("Walk", 1f, PlayMode.StopAll);
        actor._NavMeshAgent.speed = actor._PropertyComponent._MoveSpeed;

        actor.EnableNavMeshUpdate(true);
        actor.ResumeNavMesh();
    }

    /// <summary>
    /// Agent speed is dashSpeed times the property move speed; for example, dashSpeed 2 and move
    /// speed 3.5 give 7. The destination is read from the current target.
    /// </summary>
    private void DashToTarget(Vector3 destination)
    {
        if (!actor.IsMovable()) return;

        actor._AnimComponent.Play("Run", 1f, PlayMode.StopAll);
        actor.EnableNavMeshUpdate(true);
        actor._NavMeshAgent.speed = actor._ActorData._ActorData.dashSpeed * 
                                    actor._PropertyComponent._MoveSpeed;
        actor.SetDestination(actor._Target.GetPosition());
    }

    /// <summary>
    /// Runs only while no skill is playing. If all enemies are cleared, the actor walks to the next
    /// transmit point, or stands when there is none. Otherwise it targets the closest actor
    /// returned for a sight argument of 0, or stands when there is none.
    /// </summary>
    private void MoveNextPoint()
    {
        if (!actor._SkillComponent.IsUsingSkill())
        {
            actor.EnableNavMeshUpdate(true);
            actor.SetTarget(null);
            skillId = 0;

            // Check
            if (LevelManager._Controller.IsAllEnemyClear())
            {
                Vector3 next = Vector3.zero;
                if (LevelManager._Controller.GetNextTransmitPoint(ref next))
                {
                    actor.SetAssistantDestination(next);

                    LevelManager._Controller.SetTargetEnemy(null);
                    MoveToDestination(next);
                }
                else Stand();
            }
            else
            {
                Actor closest = actor.GetClosestActorWithinSight(0f);
                if (null == closest)
                {
                    Stand();
                }
                else
                {
                    LevelManager._Controller.SetTargetFx(null);
                    LevelManager._Controller.SetTargetEnemy(closest);

                    // Switches to targeting and starts walking to the closest actor, and the
                    // assistant is given the same target.
                    actor.GotoTargetState(closest);
                    MoveToTarget(closest.GetPosition());
                    actor.SetAssistantTarget(closest);
                }
            }
        }
    }
}
