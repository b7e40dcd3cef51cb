using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// Base class for screen effect.
/// Put some same function here, helper to avoid dup code.
/// </summary>
public class ScreenEffectBase : MonoExtension
{
    /// <summary>
    /// The effect should be destroy automatically after DO, or hold on it until others (caller) destroy it.
    /// </summary>
    public bool _DestroyAutomatically = true;
    
    /// <summary>
    /// Sample for screen fade-in effect. If the screen is fade-in, this object would be destroy at the begining
    /// of this effect.
    /// </summary>
    public ScreenEffectBase _DestroyWhenIMActivated;
    
    /// <summary>
    /// The callback func on finish the effect.
    /// </summary>
    private System.Action<object> onEffectEnd;
    
    /// <summary>
    /// The method is sealed so that subclasses always reach InitEffect and never skip the base
    /// setup.
    /// </summary>
    protected sealed override void OnAwake()
    {
        InitEffect();
    }
    
    /// <summary>
    /// Is the effect finished?
    /// </summary>
    public bool effectFinished { get; private set; }
    
    public void ClearCallback()
    {
        onEffectEnd = null;
    }

    public virtual void DoEffect(HashParameters parameters)
    {
        // Do general paramerters.
        if (parameters.ContainsKey("onEffectEnd")) {
            // The stored callback survives ClearCallback only if DoEffect runs again with a new
            // one.
            onEffectEnd = parameters.Get<System.Action<object>>("onEffectEnd");
        }
    }

    /// <summary>
    /// Force terminate current effect.
    /// </summary>
    public void Terminate()
    {
        // Terminate calls the end callback and sets effectFinished at once, whatever animation is
        // still running.
        OnEffectEnd();
    }

    /// <summary>
    /// Destroy this effect.
    /// </summary>
    public virtual void Destroy()
    {
        UnityUtils.Destroy(_CachedGameObject);
    }
    
    protected virtual void InitEffect()
    {
        effectFinished = false;
    }
    
    protected virtual void OnEffectEnd()
    {
        // The callback runs before effectFinished is set, so during the callback the effect still
        // counts as running.
        GeneralUtils.Invoke(ref onEffectEnd, this);
        effectFinished = true;
    }
}
