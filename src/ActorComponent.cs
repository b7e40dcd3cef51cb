using UnityEngine;

/// <summary>
/// 角色组件基类
/// </summary>
public abstract class ActorComponent : MonoExtension, IComponent
{
    /// <summary>
    /// Null when the object passed to Init is not an Actor.
    /// </summary>
    public Actor _Actor { get; private set; }

    /// <summary>
    /// 组件初始化
    /// </summary>
    public virtual void Init(ObjectInstance obj)
    {
        _Actor = obj as Actor;
    }

    /// <summary>
    /// 重置组件数据
    /// </summary>
    public virtual void Reset()
    {
    }
}
