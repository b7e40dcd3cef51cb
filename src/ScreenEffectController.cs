using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class ScreenEffectController : GlobalMonoSingleton<ScreenEffectController>
{
    private Dictionary<string, ScreenEffectFactory> screenEffectFactories;
    private Dictionary<ScreenEffectBase, HashParameters> effectParameters;
    private Queue<ScreenEffectBase> effectQueue;

    #region Property
    /// <summary>
    /// The getter is private, so other code can clear or replace the current effect but cannot read
    /// it.
    /// </summary>
    public ScreenEffectBase currentEffect { private get; set; }
    #endregion

    #region Public Method
    /// <summary>
    /// Add an effect into queue (Create screen effect and queue it, and the screen effect
    /// will be done by order.
    /// </summary>
    /// <returns>
    /// 1. The screen effect object created from paramerters, <c>null</c> if the parameters is invalid or
    /// CANT find the screen effect with special factory name.
    /// 2. The screen effect object created from paramerter to queue it. <c>null</c> if create the screen effect
    /// unsuccessfully.
    /// </returns>
    /// <param name="parameters">Parameters with effect parameter.</param>
    public ScreenEffectBase AddEffect(HashParameters parameters)
    {
        var screenEffect = CreateEffect(parameters);
        if (null == screenEffect) {
            return null;
        }
        
        // The queue is played in FIFO order by WaitEffect, one effect at a time.
        effectQueue.Enqueue(screenEffect);
        return screenEffect;
    }
    
    /// <summary>
    /// Creates the screen effect with parameter to setup this screen effect.
    /// 1. use special factory to create screen effect from parameter.
    /// 2. add this parameters.
    /// NOTES: This method will NOT add effect into queue.
    /// </summary>
    /// <returns>The screen effect with parameter <c>null</c> if the parameters is
    /// invalid or CANT find the screen effect with special factory name..</returns>
    /// <param name="parameters">Parameters.</param>
    public ScreenEffectBase CreateEffect(HashParameters parameters)
    {        
        // Find target effect factory.
        string factoryName = parameters.Get<string>("effect");
        
        if (!screenEffectFactories.ContainsKey(factoryName)) {
            Debug.LogError("# Screen effect with factory: " + factoryName + "doesn't exist!");
            return null;
        }

        // Create the effect.
        var screenEffect = screenEffectFactories[factoryName].Create();
        
        // 因为根据时序计算效果开始与否，所以暂时不向global对象添加.
        // ScreenEffect object start/pending by parsing parameters.
        // NOTES: Pause its DoEffect and add into queue.
        screenEffect._CachedGameObject.SetActive(false);

        // Prepare parameters to do effect.
        effectParameters.Add(screenEffect, parameters);

        return screenEffect;
    }
    
    /// <summary>
    /// Registers the screen effect factory.
    /// NOTE: For adding new screen effect, please create a new factory
    /// inherited from ScreenEffectFactory and override the abstract methods,
    /// then register this screen effect.
    /// </summary>
    /// <param name="factoryName">Factory name.</param>
    /// <param name="factory">Screen effect factory.</param>
    public void RegisterScreenEffectFactory(string factoryName, ScreenEffectFactory factory)
    {
        if (screenEffectFactories.ContainsKey(factoryName)) {
            Debug.LogError("# Screen effect factory " + factoryName + " already exist!");
            return;
        }
        
        screenEffectFactories.Add(factoryName, factory);
    }

    /// <summary>
    /// The the effect on targetscreen effect.
    /// NOTE: This method would active targetscreen effect'object before the effect.
    /// </summary>
    /// <param name="screenEffect">Screen effect.</param>
    public void DoEffect(ScreenEffectBase screenEffect)
    {
        // Start effect.
        screenEffect._CachedGameObject.SetActive(true);

        // Get paramerters from cached data.
        screenEffect.DoEffect(effectParameters[screenEffect]);
    }

    /// <summary>
    /// Destroies special screen effect manualy.
    /// NOTE: This method is avoided to destroy the effect CURRENT playing.
    /// </summary>
    /// <param name="screenEffect">Screen effect.</param>
    public void DestroyEffectManually(ScreenEffectBase screenEffect)
    {
        if (screenEffect == currentEffect) {
            currentEffect = null;
        }

        // The parameters are removed first, and Terminate fires the end callback.
        effectParameters.Remove(screenEffect);
        screenEffect.Terminate();

        // Destruction is put off past the current frame so that code still running this frame can
        // touch the object.
        StartCoroutine(DestroyPendingOneFrame(screenEffect));
    }

    /// <summary>
    /// Pauses the screen effect.
    /// NOTE: This method would deactive targetscreen effect'object to pending the effect.
    /// </summary>
    /// <param name="screenEffect">Screen effect.</param>
    public void PauseEffect(ScreenEffectBase screenEffect)
    {
        screenEffect._CachedGameObject.SetActive(false);
    }
    #endregion

    #region Private Method
    protected override void BeforeStart()
    {
        base.BeforeStart();

        currentEffect = null;
        effectQueue = new Queue<ScreenEffectBase>();
        effectParameters = new Dictionary<ScreenEffectBase, HashParameters>();
        
        screenEffectFactories = new Dictionary<string, ScreenEffectFactory>();
        
        // Add initial effect factories.
        screenEffectFactories.Add("ScreenFade", new TextureFadeInOutFactory());
        screenEffectFactories.Add("ColorFlash", new TextureColorFlashFactory());

        StartCoroutine("WaitEffect");
    }
    
    private IEnumerator WaitEffect()
    {
        var lastRealTime = Time.realtimeSinceStartup;

        while (true) {

            // When less than 10 ms of real time has passed the loop yields. Otherwise it keeps
            // iterating in the same frame, so a finish can advance straight into the next effect.
            if (Time.realtimeSinceStartup - lastRealTime < 0.01f) {
                yield return null;
            }
            
            lastRealTime = Time.realtimeSinceStartup;

            // Wait for effect end.
            if (null != currentEffect) {
                if (!currentEffect.effectFinished) {
                    // `continue` goes back to the top without yielding only when 10 ms have passed
                    // since the last check; otherwise that check yields first.
                    continue;
                }

                // Default: Destroy the effect automatically.
                if (currentEffect._DestroyAutomatically) {
                    StartCoroutine(DestroyPendingOneFrame(currentEffect));
                }

                currentEffect = null;
            }

            if (effectQueue.Count <= 0) {
                continue;
            }

            // Playing next effect.
            Debug.Log("#Execute activate effect at frame: " + Time.frameCount);
            // Each iteration starts at most one effect.
            currentEffect = effectQueue.Dequeue() as ScreenEffectBase;

            if (null != currentEffect) {
                // <<Active here to do something.>>
                currentEffect._CachedGameObject.SetActive(true);

                // If the screen effect should be do before this effect.
                if (null != currentEffect._DestroyWhenIMActivated) {
                    // The effect named to be replaced is torn down just before the new one starts,
                    // for example an old fade-out removed when a fade-in begins.
                    DestroyEffectManually(currentEffect._DestroyWhenIMActivated);
                }

                // Start effect.
                currentEffect.DoEffect(effectParameters[currentEffect]);

                // Destroy cache.
                effectParameters.Remove(currentEffect);
            }
        }
    }

    private IEnumerator DestroyPendingOneFrame(ScreenEffectBase target)
    {
        var currentFrame = Time.frameCount;

        // Check frame for make sure it is ended.
        while (currentFrame == Time.frameCount) {
            yield return new WaitForEndOfFrame();
        }

        target.Destroy();
    }
    #endregion
}
