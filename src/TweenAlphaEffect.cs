/*
 * Tweens a value from _AlphaFrom to _AlphaTo over _LastTime after _DelayTime, sending each value
 * to UpdateAlpha and ending through OnEffectEnd with this effect.
 */
using UnityEngine;

public class TweenAlphaEffect : TweenShowInterfaceEffect {
  public float _AlphaFrom {
    private get;
    set;
  }
  public float _AlphaTo {
    private get;
    set;
  }

  public override void TakeEffect() {

    base.TakeEffect();
    iTween.ValueTo(
        _CachedGameObject,
        iTween.Hash("from", _AlphaFrom, "to", _AlphaTo, "time", _LastTime,
                    "delay", _DelayTime, "easeType", _EaseType,
                    "onupdate", "UpdateAlpha", "oncomplete", "OnEffectEnd",
                    "oncompleteparams", this, "loop", _Loop ? "true" : "false",
                    "loopType", _LoopType));
  }
}
