/*
 * Snaps this object to _MoveFrom, then moves it in local space to _MoveTo over _LastTime, ending
 * through OnEffectEnd with this effect.
 */
using UnityEngine;

public class TweenMoveShowEffect : TweenShowInterfaceEffect {
    public Vector3 _MoveFrom
    {
        private get;
        set;
    }

    public Vector3 _MoveTo
    {
        private get;
        set;
    }

    public override void TakeEffect()
    {
        base.TakeEffect();
        _CachedTransform.localPosition = _MoveFrom;
        iTween.MoveTo(_CachedGameObject, iTween.Hash("position", _MoveTo, "time", _LastTime, "delay", _DelayTime, "easeType", _EaseType, 
            "oncomplete", "OnEffectEnd", "oncompleteparams", this, "isLocal", true, "loop", _Loop ? "true" : "false", "loopType", _LoopType));
    }
}
