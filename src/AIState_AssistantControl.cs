/*
 * Drives a helper character in boss fights each frame. With no target, it follows the controlled
 * player to a point beside and behind them, and once it is within 1 unit it takes over the
 * player's target. With a target, it picks a skill by rate and then casts it, dashes or walks
 * toward the target. A dead target is dropped, which sends the next frame back to following. Each
 * branch sets NavMesh updates, agent speed and the Idle, Walk or Run animation together.
 */
using UnityEngine;

/// <summary>
/// BOSS战助手AI状态
/// </summary>
public class AIState_AssistantControl : AIState
{
    protected override void Enter()
    {
        Stand();
    }

    protected override void Exit()
    {
    }

    protected override void OnUpdate()
    {
        // While level control is off, the helper only stands idle.
        if (!LevelManager._IsLevelControlEnable)
        {
            Stand();
            return;
        }

        if (Time.timeScale > 0.0f)
        {
            if (!actor.IsMovable())
            {
                return;
            }
            // 如果没有目标
            if (null == actor._Target)
            {
                // 是否移动到了目标位置
                if (actor.IsDestinationReached())
                {
                    // 是否到达与玩家的安全距离
                    if (actor.IsActorInRange(LevelManager._Controller.GetControlledPlayer(), 1.0f))
                    {
                        Stand();
                        // 设置为玩家目标
                        actor.SetTarget(LevelManager._Controller.GetControlledPlayer()._Target);
                    }
                    else
                    {
                        // The player is farther than 1 unit away, so a new follow path is set; the
                        // destination check above means this only happens after the last path was
                        // reached.
                        SetDestination(GetPlayerRelativePosition());
                    }
                }
                else
                {
                    // 没有目标, 盲目移动
                    actor.EnableNavMeshUpdate(true);
                }
            }
            else
            {
                // 如果目标是角色, 且目标死亡
                if (actor._Target is Actor)
                {
                    Actor targetActor = actor._Target as Actor;
                    if (targetActor.IsDead())
                    {
                        // Clearing the target sends the next frame into the follow branch, which
                        // takes the player's target again once the helper is close enough.
                        actor.SetTarget(null);

                        return;
                    }
                }

                // 是否正在使用技能
                if (!actor._SkillComponent.IsUsingSkill())
                {
                    // 随机获取下一个技能
                    uint skillId = actor.GetSkillFromSkillRate();

                    // Buff skills are used at any distance; other skills only when the target is
                    // within that skill's attack range.
                    if ((actor.IsBuffSkill(skillId) || actor._SkillComponent.IsInAttackRange(skillId)))
                    {
                        actor.EnableNavMeshUpdate(false);
                        actor.StopNavMesh(false);
                        // 使用技能
                        actor.UseSkill(skillId);
                    }
                    // 是否到达冲刺范围
                    else if (actor.IsTargetInRange(actor._ActorData._ActorData.dashRange))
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

    private void SetDestination(Vector3 playerDest)
    {
        // This is only called from the follow branch, where the target is already null, so the
        // body runs there; the 6-unit check matters only when a target is set.
        if (null == actor._Target || !actor.IsActorInRange(LevelManager._Controller.GetControlledPlayer(), 6f))
        {
            actor.SetTarget(null);
            actor._AnimComponent.Play("Walk", 1.0f, UnityEngine.PlayMode.StopAll);
            Vector3 newDest = GetRelativePosition(playerDest);
            actor._NavMeshAgent.SetDestination(newDest);
            actor._NavMeshAgent.speed = GetWalkSpeed(playerDest, newDest);
        }
    }

    private Vector3 GetRelativePosition(Vector3 dest)
    {
        Vector3 vec = dest - LevelManager._Controller.GetControlledPlayer().GetPosition();
        float angle = -45f;
        // The result lies 2 units from dest, along the player-to-dest direction turned -45° about
        // the up axis and reversed. For example, with the player at the origin and dest at
        // (-1,0,-1), the normalized vector (-0.71,0,-0.71) rotates to (0,0,-1), so the result is
        // (-1,0,1).
        return dest - Quaternion.AngleAxis(angle, Vector3.up) * vec.normalized * 2;
    }

    // 得到Assistant相对于主角的位置
    private Vector3 GetPlayerRelativePosition()
    {
        Actor mainPlayer = LevelManager._Controller.GetControlledPlayer();
        Vector3 offset = new Vector3(-1, 0, -1);
        // With an identity player rotation, the follow point is simply the player's position plus
        // (-1,0,-1).
        offset = Quaternion.Inverse(mainPlayer._CachedTransform.rotation) * offset;
        return offset + mainPlayer.GetPosition();
    }

    // 根据主角与目标点、助手与新目标点的距离决定走路速度
    private float GetWalkSpeed(Vector3 playerDest, Vector3 newDest)
    {
        Vector3 temp = LevelManager._Controller.GetControlledPlayer().GetPosition() - playerDest;
        float distance1 = temp.sqrMagnitude;
        temp = actor.GetPosition() - newDest;
        float distance2 = temp.sqrMagnitude;
        // Squared lengths keep the same order as real distances without a square root. When the
        // helper has farther to go than the player, it walks at 1 below move speed, otherwise at 2
        // below (4 or 3 for a move speed of 5).
        if (distance1 < distance2)
        {
            return actor._PropertyComponent._MoveSpeed - 1f;
        }
        return actor._PropertyComponent._MoveSpeed - 2f;
    }

    private void MoveToTarget(Vector3 destination)
    {
        if (!actor.IsMovable())
        {
            return;
        }

        // 移动位置
        actor.SetDestination(destination);

        // 保持移动状态, 避免动画和移动挤压出位置变数
        actor._AnimComponent.Play("Walk", 1.0f, UnityEngine.PlayMode.StopAll);

        actor._NavMeshAgent.speed = actor._PropertyComponent._MoveSpeed;

        actor.EnableNavMeshUpdate(true);
        actor.ResumeNavMesh();
    }

    private void DashToTarget(Vector3 destination)
    {
        // 禁止移动时附加移动表现, 直接返回
        if (!actor.IsMovable())
        {
            return;
        }

        // 保持移动状态, 避免动画和移动挤压出位置变数

        actor._AnimComponent.Play("Run", 1.0f, UnityEngine.PlayMode.StopAll);

        actor.EnableNavMeshUpdate(true);

        // dashSpeed acts as a multiplier, so dashSpeed 1.5 with move speed 4 gives an agent speed
        // of 6.
        actor._NavMeshAgent.speed = actor._ActorData._ActorData.dashSpeed * actor._PropertyComponent._MoveSpeed;

        actor.SetDestination(actor._Target.GetPosition());
    }

    private void Stand()
    {
        // Used on entry, while level control is off, and once the helper is within 1 unit of the
        // player.
        actor.EnableNavMeshUpdate(false);
        actor.StopNavMesh(false);
        actor._AnimComponent.Play("Idle", 1.0f, UnityEngine.PlayMode.StopAll);
    }
}
