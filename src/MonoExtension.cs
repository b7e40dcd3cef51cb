/*
 * Base component that forwards Unity's lifecycle messages to protected virtual hooks. Each
 * forwarder catches any exception from its hook and logs the message and stack trace instead of
 * letting it escape. The Update, FixedUpdate and LateUpdate hooks run only in play mode while the
 * component is enabled. The class also caches the transform and game object on first access. It
 * offers coroutine helpers that run an action some frames later or deactivate an object at the end
 * of the frame.
 */
using Game.Extension.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonoExtension : MonoBehaviour
{
    private GameObject cachedGameObject;
    private Transform cachedTransform;
    
    /// <summary>
    /// The transform is fetched once on first use; later reads return the stored reference.
    /// </summary>
    public Transform _CachedTransform
    {
        get
        {
            if (null == cachedTransform) {
                cachedTransform = transform;
            }
            
            return cachedTransform;
        }
    }
    
    public GameObject _CachedGameObject
    {
        get
        {
            if (null == cachedGameObject) {
                cachedGameObject = gameObject;
            }
            
            return cachedGameObject;
        }
    }

    #region Unity
    /// <summary>
    /// Every wrapper below logs instead of rethrowing, so a failing hook ends only that one call.
    /// </summary>
    void Awake()
    {
        try {
            OnAwake();
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    
    void Start()
    {
        try {
            OnStart();
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    
    void Update()
    {
        try {
            // Outside play mode, or while the component is disabled, the hook is skipped.
            if (Application.isPlaying && enabled) {
                OnUpdate();
            }
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    
    void FixedUpdate()
    {
        try {
            if (Application.isPlaying && enabled) {
                OnFixedUpdate();
            }
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    
    void LateUpdate()
    {
        try {
            if (Application.isPlaying && enabled) {
                OnLateUpdate();
            }
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    
    void OnDestroy()
    {
        try {
            OnRelease();
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }

    void OnEnable()
    {
        try {
            OnBecameEnable();
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }

    void OnDisable()
    {
        try {
            OnBecameDisable();
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }

    void OnApplicationPause(bool isPause)
    {
        try {
            OnPause(isPause);
        }
        catch (Exception ex) {
            Debug.LogError("<Exception> [Description]: " + ex.Message + " \n[StackTrace]: " + ex.StackTrace);
        }
    }
    #endregion

    /// <summary>
    /// The object is deactivated only after the current frame has finished rendering, and
    /// onHideComplete runs after that; go must still exist at that point.
    /// </summary>
    protected void DelayHide(GameObject go, Action onHideComplete = null)
    {
        StartCoroutine(DelayHideRoutine(go, onHideComplete));
    }

    public void DelayAction(Action action, int delayFrame = 1)
    {
        StartCoroutine(DelayActionRoutine(action, delayFrame));
    }

    /// <summary>
    /// The frame is recorded when the coroutine starts. Started at frame 10 with delayFrame 1, it
    /// yields until frameCount reaches 11 and then invokes the action. A delayFrame of 0 or less
    /// runs the action without yielding.
    /// </summary>
    IEnumerator DelayActionRoutine(Action action, int delayFrame)
    {
        var frame = Time.frameCount;

        while (frame + delayFrame > Time.frameCount) {
            yield return null;
        }

        GeneralUtils.Invoke(ref action);
    }
    
    IEnumerator DelayHideRoutine(GameObject go, Action onHideComplete = null)
    {
        // wait for end of current frame.
        yield return new WaitForEndOfFrame();

        go.SetActive(false);
        GeneralUtils.Invoke(onHideComplete);
    }

    /// <summary>
    /// The hooks do nothing by default, so a subclass overrides only the ones it needs.
    /// </summary>
    protected virtual void OnAwake() {}
    protected virtual void OnStart() {}
    protected virtual void OnUpdate() {}
    protected virtual void OnFixedUpdate() {}
    protected virtual void OnLateUpdate() {}
    protected virtual void OnRelease() {}
    protected virtual void OnPause(bool isPause) {}
    protected virtual void OnBecameEnable() {}
    protected virtual void OnBecameDisable() {}
}
