/*
 * Shakes the rotation of the interface's _TweenTarget by _ShakeAmount for _LastTime, ignoring time
 * scale, and sends OnEffectEnd back to this object.
 */
using UnityEngine;

public class TweenShakeShowEffect : TweenShowInterfaceEffect {
  public Vector3 _ShakeAmount;

  public override void DefaultInit() {
    base.DefaultInit();
    // The default shake is 0.1 on x and y.
    _ShakeAmount = new Vector3(0.1f, 0.1f, 0f);
  }

  public override void TakeEffect() {

    base.TakeEffect();
    iTween.ShakeRotation(_EffectTarget._TweenTarget,
                         iTween.Hash("amount", _ShakeAmount, "time",
                                     _LastTime, "oncomplete", "OnEffectEnd",
                                     "oncompletetarget", _CachedGameObject,
                                     "oncompleteparams", this, "loop",
                                     _Loop ? "true" : "false", "loopType",
                                     _LoopType, "ignoreTimeScale", true,
                                     "easeType", _EaseType));
  }
}
