/*
 * Adds iTween ease, loop and loop-type settings to show and hide effects. A looping effect never
 * finishes through OnEffectEnd, and that includes Terminate.
 */
using UnityEngine;

public class TweenShowInterfaceEffect : ShowInterfaceEffect {
  public iTween.EaseType _EaseType {
    protected get;
    set;
  }

  public bool _Loop {
    protected get;
    set;
  }

  public string _LoopType {
    protected get;
    set;
  }

  protected override bool CanHandleEffectEnd(object obj) {
    return _Loop ? false : base.CanHandleEffectEnd(obj);
  }

  public override void DefaultInit() {

    base.DefaultInit();
    _Loop = false;
    _LoopType = "none";
    _EaseType = iTween.EaseType.linear;
  }
}
