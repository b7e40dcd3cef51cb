/*
 * Moves this object along the iTween path through pathTransforms in pathTime seconds, after
 * delayTime, and repeats.
 */
using UnityEngine;

/// <summary>
/// This script should be used with iTween only.
/// </summary>
public class PathAnimation : MonoExtension
{
    #region Fields

    public UnityEngine.Transform[] pathTransforms;
    public float pathTime;
    public float startPercent;
    public float delayTime;

    private float elapsedTime;

    #endregion Fields

    #region Methods

    protected override void OnStart()
    {
        base.OnStart();
        // startPercent moves the clock forward: pathTime 4 with startPercent 0.25 starts 1 second
        // in.
        elapsedTime = pathTime * startPercent;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (elapsedTime > delayTime)
        {
            var percent = (elapsedTime - delayTime) / pathTime;
            if (percent > 1.0f)
            {
                // Past the end, the clock restarts at zero, so delayTime applies again on every
                // loop.
                elapsedTime = 0;
            }
            else
            {
                iTween.PutOnPath(_CachedGameObject, pathTransforms, percent);
            }
        }
        elapsedTime += Time.deltaTime;
    }

    #endregion Methods
}
