/*
 * Runs a combat AI each frame around one pending skill id, which starts as the actor's normal
 * skill. The skill is cast once the target is in range, or at once for buffs and world bosses;
 * otherwise the actor walks or runs toward the target. After a cast the id is cleared to 0, and
 * the next update with no skill in use draws a new id from the skill rates and plays Idle for that
 * frame. Losing the target, or the target dying or going inactive, hands control to another state.
 */
using UnityEngine;

/// <summary>
/// 战斗状态
/// </summary>
public class AIState_Attack : AIState
{
    private int[] skillRates;

    /// <summary>
    /// 临时使用, 用来保存上一帧使用的本该使用的技能
    /// </summary>
    private uint id = 1u;

    protected override void Enter()
    {
        id = actor._ActorData._ActorData.normalSkill;
        skillRates = actor._ActorData._ActorData.skillRates.ToArray();
        // For bosses, "Activate.HP" is dispatched with the actor and activate = true as
        // parameters.
        if (actor.IsBoss()) InterfaceManager.DispatchEvent("Activate.HP", 
            HashParameters.Build(new object[] { "actor", actor, "activate", true }));
    }

    protected override void Exit()
    {
        StopAllCoroutines();
    }

    protected override void OnUpdate()
    {
        if (!actor.IsMovable())
        {
            return;
        }

        if (null == actor._Target || !actor._Target._CachedGameObject.activeSelf)
        {
            // 是否存在玩家
            Actor player = LevelManager._Controller.GetControlledPlayer();

            if (null == player || player.IsDead())
            {
                // With no living player left there is nothing to chase, so the actor goes idle.
                actor.ChangeState(AI_STATE_ID.IDLE);
            }
            else
            {
                actor.GotoTargetState(player);
            }
        }
        else
        {
            // 如果目标是角色, 且目标死亡
            if (actor._Target is Actor)
            {
                Actor targetActor = actor._Target as Actor;
                if (targetActor.IsDead() || !targetActor._CachedGameObject.activeSelf)
                {
                    actor.ChangeState(AI_STATE_ID.IDLE);
                    return;
                }
            }

            // 是否正在使用技能
            if (!actor._SkillComponent.IsUsingSkill())
            {
                if (id == 0u)
                {
                    // 随机获取下一个技能
                    id = actor.GetSkillFromSkillRate();

                    actor._AnimComponent.Play("Idle", 1.0f, UnityEngine.PlayMode.StopAll);
                    return;
                }

                // World bosses cast with no range check. If the skill did not start, Idle is
                // played, and the id is cleared either way, so a new one is drawn next update.
                if (actor.IsWorldBoss())
                {
                    actor.UseSkill(id);
                    id = 0u;
                    if (!actor._SkillComponent.IsUsingSkill())
                    {
                        actor._AnimComponent.Play("Idle", 1.0f, UnityEngine.PlayMode.StopAll);
                    }
                }
                else if ((actor.IsBuffSkill(id) || actor._SkillComponent.IsInAttackRange(id)))
                {
                    actor.StopNavMesh(false);
                    // 使用技能
                    actor.UseSkill(id);
                    id = 0u;
                }
                else if (!actor.IsDamage())
                {
                    // 是否到达冲刺范围
                    if (actor.IsTargetInRange(actor._ActorData._ActorData.dashRange))
                    {
                        // 保持移动状态, 避免动画和移动挤压出位置变数
                        actor._AnimComponent.Play("Run", 1.0f, UnityEngine.PlayMode.StopAll);
                        // Both branches set the same speed; only the animation differs, Run inside
                        // dash range and Walk outside it.
                        actor._NavMeshAgent.speed = actor._PropertyComponent._MoveSpeed;
                    }
                    else
                    {
                        // 保持移动状态, 避免动画和移动挤压出位置变数
                        actor._AnimComponent.Play("Walk", 1.0f, UnityEngine.PlayMode.StopAll);
                        actor._NavMeshAgent.speed = actor._PropertyComponent._MoveSpeed;
                    }

                    if (actor.IsMovable())
                        MoveToTarget(actor._Target.GetPosition());
                }
            }
        }
    }

    private void MoveToTarget(Vector3 pos)
    {
        actor.SetDestination(pos);

        actor.EnableNavMeshUpdate(true);
        actor.ResumeNavMesh();
    }
}
