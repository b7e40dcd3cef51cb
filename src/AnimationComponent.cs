/*
 * Wraps the actor's legacy Animation component. Awake requires the component, stops it and turns
 * off autoplay. Init applies layer, wrap mode and speed from data to each listed clip and
 * registers key events with KeyEventManager. The Play methods check that a clip exists and record
 * it in _CurrentAnimationState, which Pause, Resume and the parameterless speed accessors act on.
 * Queries on a missing clip return fixed values (0, infinity or null) instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Data;

public sealed class AnimationComponent : ActorComponent
{
    /// <summary>
    /// Speed saved by Pause and restored by Resume; starts at 1.
    /// </summary>
    private float currentAnimationSpeed = 1;

	public Animation _CachedAnimation { get; private set; }
    /// <summary>
    /// Last state started by Play or PlayForce. PlayQueued does not update it.
    /// </summary>
    public AnimationState _CurrentAnimationState { get; private set; }

    #region Initial
    protected override void OnAwake()
    {
        _CachedAnimation = UnityUtils.GetComponent<Animation>(_CachedTransform);

        // If not exist animation with didn't go ahead cause we will use it very frequency.
        _CachedAnimation = GeneralUtils.Assert<Animation>(_CachedAnimation);

        // Nothing plays until a state calls Play, and clips stop updating while their renderers
        // are not visible.
        _CachedAnimation.playAutomatically = false;
        _CachedAnimation.Stop();
        _CachedAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
    }

    public override void Init(ObjectInstance obj)
    {
        // InitAnimations reads _Actor._ID, so it is called after base.Init.
        base.Init(obj);

        // Initial the animation after finished most.
        InitAnimations();
    }

    /// <summary>
    /// For every data entry, settings for existing clips set the layer and wrap mode and reset
    /// speed to 1. Events for existing clips with a positive EventCount go to KeyEventManager key
    /// by key, which ignores keys it already has.
    /// </summary>
    private void InitAnimations()
    {
        List<AnimationData> animationDatas = DataManager._Get.GetAnimationDatasFromActorID(_Actor._ID);

        // Can not find data.
        if(null == animationDatas) return;
        
        for(int i=0; i<animationDatas.Count; ++i)
        {
            AnimationData animationData = animationDatas[i];

            // Initial setting of animation
            if(null != animationData.settings && animationData.settings.Count > 0)
            {
                for (int j=0; j<animationData.settings.Count; ++j)
                {
                    string animationName = animationData.settings[j].ActionName;
                    if (IsExisted(animationName))
                    {
                        _CachedAnimation[animationName].layer = animationData.settings[j].Layer;
                        _CachedAnimation[animationName].wrapMode = animationData.settings[j].PlayMode;
                        _CachedAnimation[animationName].speed = 1;
                    }
                }
            }

            // Add key event.
            if(null != animationData.Events && animationData.Events.Count > 0)
            {
                for (int j=0; j<animationData.Events.Count; ++j)
                {
                    KeyEvent keyEvent = animationData.Events[j];
                    string animationName = animationData.Events[j].animationName;

                    if (IsExisted(animationName))
                    {
                        // key event count must greater than 0
                        if (keyEvent.EventCount <= 0)
                        {
                            // A clip that declares no events is logged as an error and skipped.
                            Debug.LogError(animationName + " KeyEvent count is 0.");
                        }
                        else
                        {
                            // Add animation key if not exist.
                            for (int k=0; k<keyEvent.keyDatas.Count; ++k)
                            {
                                KeyEventManager._Get.Add(_CachedAnimation.GetClip(animationName), keyEvent.keyDatas[k]);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    public bool IsExisted(string clipName)
    {
        // Indexing Animation with an unknown name returns null, so this check guards every clip
        // operation below.
        return null != _CachedAnimation && null != _CachedAnimation[clipName];
    }

    // Reset Or test function.
    public void SetSpeed(float speed)
    {
        if (null != _CurrentAnimationState)
        {
            _CurrentAnimationState.speed = speed;
        }
    }

    // Reset Or test function.
    public float GetSpeed(string clipName)
    {
        if (!IsExisted(clipName))
        {
            // A missing clip reports infinite speed rather than 0.
            return float.PositiveInfinity;
        }

        return _CachedAnimation[clipName].speed;
    }

    public float GetSpeed()
    {
        // Returns 0 until something has been played.
        return (null != _CurrentAnimationState)? _CurrentAnimationState.speed : 0;
    }

    // Reset Or test function.
    public void SetSpeed(string clipName, float speed)
    {
        if (!IsExisted(clipName)) return;

        _CachedAnimation[clipName].speed = speed;
    }
    
    public float GetKeyTime(string clipName, int keyFrame)
    {
        if (!IsExisted(clipName)) return 0;
        // Converts a frame index to seconds: frame 15 of a 30 fps clip gives 0.5.
        return (keyFrame / _CachedAnimation[clipName].clip.frameRate);
    }

       // Attack clipName
    public float GetLength(string clipName, bool real = true)
    {
        if (IsExisted(clipName))
        {
            // Real length divides by the clip's speed, so a 2 s clip at speed 2 gives 1; with real
            // false the raw length is returned.
            return (real ? (_CachedAnimation[clipName].length / _CachedAnimation[clipName].speed) : (_CachedAnimation[clipName].length));
        }
        return 0f;
    }

    // Attack
    [System.Obsolete("Current not use CrossFade like.")]
    public string GetCurrent()
    {
        try
        {
            float weight = -1.0f;
            string name = string.Empty;
            // Picks the enabled state with the highest blend weight. The name stays empty when no
            // state is enabled.
            foreach (AnimationState state in _CachedAnimation)
            {            
                if (state.enabled && state.weight > weight)
                {
                    weight = state.weight;
                    name = state.name;
                }
            }           
            return name;
        }
        catch(System.Exception e)
        {
            Debug.LogError(e.Message + '\n' + e.StackTrace);
        }

        return string.Empty;
    }

    [System.Obsolete("Current not use CrossFade like.")]
    public AnimationState GetCurrentAnimationState()
    {
        try
        {
            float weight = -1.0f;
            AnimationState state = null;
            foreach (AnimationState next in _CachedAnimation)
            {            
                if (next.enabled && next.weight > weight)
                {
                    weight = next.weight;
                    state = next;
                }
            }           
            return state;
        }
        catch(System.Exception e)
        {
            Debug.LogError(e.Message + '\n' + e.StackTrace);
        }

        return null;
    }

    // Attack
    public bool IsPlaying(string clipName)
    {
        return IsExisted(clipName) && _CachedAnimation.IsPlaying(clipName);
    }

    // Public
    public void Play(string clipName, float speed = 1, PlayMode mode = PlayMode.StopAll)
    {
        // Skipped while the clip is already playing, so calling it every frame neither restarts
        // the clip nor changes its speed.
        if (IsExisted(clipName) && !IsPlaying(clipName))
        {
            _CachedAnimation[clipName].speed = speed;
            _CachedAnimation.Play(clipName, mode);
            _CurrentAnimationState = _CachedAnimation [clipName];
        }
    }

    // Public
    public void PlayForce(string clipName, float speed = 1, PlayMode mode = PlayMode.StopAll)
    {
        // Restarts the clip even while it is playing; the damage state relies on this so each new
        // hit replays the animation.
        if (IsExisted(clipName))
        {
            _CachedAnimation[clipName].speed = speed;
            _CachedAnimation.Play(clipName, mode);
            _CurrentAnimationState = _CachedAnimation [clipName];
        }
    }

    // public
    public void PlayQueued(string clipName, float fadeIn = 0.01f)
    {
        if (IsExisted(clipName))
        {
            // Each clip waits for all others to complete, then crossfades in over fadeIn seconds.
            // The list overload queues clips in order.
            _CachedAnimation.CrossFadeQueued(clipName, fadeIn, QueueMode.CompleteOthers, PlayMode.StopAll);
        }   
    }
    
    // Public
    public void PlayQueued(List<string> clipNames, float fadeIn = 0.01f)
    {
        if (null == clipNames || clipNames.Count == 0) return;

        for(int i=0; i<clipNames.Count; i++)
        {
            PlayQueued(clipNames[i], fadeIn);
        }
    }

    // Public
    public void Pause()
    {
        if (null != _CurrentAnimationState)
        {
            // Freezes by setting speed to 0 instead of stopping, so the state keeps its time and
            // Resume continues from the same point.
            currentAnimationSpeed = _CurrentAnimationState.speed;
            _CurrentAnimationState.speed = 0f;
        }
    }

    // Public
    public void Resume()
    {
        if (null != _CurrentAnimationState)
        {
            _CurrentAnimationState.speed = currentAnimationSpeed;
        }
    }
    
    // Attack
    public AnimationState GetAnimationState(string clipName)
    {
        return (IsExisted(clipName))? _CachedAnimation[clipName] : null;
    }

    public void Stop()
    {
        if (null != _CachedAnimation) 
        {
            _CachedAnimation.Stop();
        }
    }
}
