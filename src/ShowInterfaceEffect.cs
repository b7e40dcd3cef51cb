/*
 * Base for effects that show or hide an Interface. TakeEffect warns the target, activates this
 * object and marks the effect as running, and subclasses then start a tween. When the tween
 * completes, it calls OnEffectEnd with this effect. DoEffectEnd leaves this object active only
 * after a show, invokes _OnEffectEnd, notifies the target and disables the component.
 */
using UnityEngine;

public class ShowInterfaceEffect : MonoExtension {
  public bool _IsTakingEffect {
    get;
    private set;
  }

  /// <summary>
  /// True for a show, false for a hide; it must be set before TakeEffect.
  /// </summary>
  public bool _ShowOrHide {
    protected get;
    set;
  }
  public int _Group;
  public float _LastTime {
    get;
    set;
  }
  public float _DelayTime {
    get;
    set;
  }
  public System.Action<object> _OnEffectEnd;

  public Interface _EffectTarget;

  public virtual void DefaultInit() {
    _LastTime = 0.5f;
    _DelayTime = 0f;
    _ShowOrHide = false;
    _IsTakingEffect = false;
  }

  public virtual void TakeEffect() {

    Reset();
    _IsTakingEffect = true;
    if (_ShowOrHide) {
      _EffectTarget.OnPrepareShowInterface();
    } else {
      _EffectTarget.OnPrepareHideInterface();
    }
    NGUITools.SetActiveSelf(_CachedGameObject, true);
    NGUITools.SetActiveSelf(_CachedGameObject, true);
  }

  public virtual bool CanTakeEffect(Interface target) {
    return !target.staticInterface;
  }

  /// <summary>
  /// Ends right away through the same path as tween completion, so CanHandleEffectEnd can block it.
  /// </summary>
  public virtual void Terminate() { OnEffectEnd(this); }

  protected void OnEffectEnd(object obj) {
    if (!CanHandleEffectEnd(obj)) {
      return;
    }

    DoEffectEnd(obj);
  }

  protected virtual bool CanHandleEffectEnd(object obj) {
    // The effect ends only when the argument is this effect, which is what subclasses pass as
    // oncompleteparams.
    return obj == this;
  }

  protected virtual void DoEffectEnd(object obj) {

    NGUITools.SetActiveSelf(_CachedGameObject, _ShowOrHide);
    if (null != _OnEffectEnd) {
      _OnEffectEnd(obj);
    }

    if (_ShowOrHide) {
      _EffectTarget.OnShowInterface();
    } else {
      _EffectTarget.OnHideInterface();
    }

    _IsTakingEffect = false;
    enabled = false;
  }

  protected virtual void Reset() { enabled = true; }
}
