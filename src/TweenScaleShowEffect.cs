/*
 * Scales the interface's _TweenTarget between _TweenFrom and _TweenTo over _LastTime, ignoring
 * time scale: a show grows from the small scale and a hide shrinks back to it.
 */
using UnityEngine;

public class TweenScaleShowEffect : TweenShowInterfaceEffect {
  public Vector3 _TweenFrom = new Vector3(0.01f, 0.01f, 1f);
  public Vector3 _TweenTo = Vector3.one;

  public override void DefaultInit() {
    base.DefaultInit();
    _EaseType = iTween.EaseType.easeInOutCubic;
  }

  public override void TakeEffect() {

    base.TakeEffect();
    // Showing goes from _TweenFrom to _TweenTo; hiding reverses the two.
    var from = _ShowOrHide ? _TweenFrom : _TweenTo;
    var to = _ShowOrHide ? _TweenTo : _TweenFrom;
    _EffectTarget._TweenTarget.transform.localScale = from;

    // The tween runs on another object, so oncompletetarget sends OnEffectEnd back to this one.
    iTween.ScaleTo(_EffectTarget._TweenTarget,
                   iTween.Hash("scale", to,
                               "time", _LastTime, "delay", _DelayTime,
                               "ignoretimescale", true,
                               "easeType", _EaseType, "oncomplete", "OnEffectEnd",
                               "oncompletetarget", _CachedGameObject,
                                "oncompleteparams", this,
                                "isLocal", true,
                                "loop", _Loop ? "true" : "false",
                                "loopType", _LoopType));
  }
}
