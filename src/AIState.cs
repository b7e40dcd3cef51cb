/*
 * Base for AI states that run as Unity components: each state starts disabled, and turning its
 * enabled flag on or off runs Enter or Exit.
 */
using UnityEngine;

/// <summary>
/// AI状态基类
/// </summary>
public abstract class AIState : MonoExtension
{
    protected Actor actor;

    protected override void OnAwake()
    {
        enabled = false;
    }

    protected override void OnBecameEnable()
    {
        Enter();
    }

    protected override void OnBecameDisable()
    {
        Exit();
    }

    /// <summary>
    /// 进入状态
    /// </summary>
    protected virtual void Enter()
    {
    }

    /// <summary>
    /// 退出状态
    /// </summary>
    protected virtual void Exit()
    {
    }

    /// <summary>
    /// 获取角色周围的随机位置
    /// </summary>
    protected Vector3 GetRandomPosition(float range)
    {
        // Random.rotation is a full 3D rotation, so the offset has length range times √2 (about
        // 2.83 for range 2) and can point in any direction, up and down included.
        return actor.GetPosition() + Random.rotation * new Vector3(range, 0f, range);
    }

    public virtual void Init(Actor actor)
    {
        this.actor = actor;
    }
}
