/*
 * A game camera that, on each new target, waits until level control is enabled and then lowers its
 * distance by 10 per second down to 15. A distance of 25 takes one second, and a distance already
 * at or below 15 is set straight to 15.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// PVP相机
/// </summary>
public class PVPCamera : GameCamera
{
    public override void SetTarget(Transform trans)
    {
        base.SetTarget(trans);

        StopCoroutine("DistanceRoutine");
        StartCoroutine("DistanceRoutine", 15f);
    }

    protected override void UpdatePosition()
    {
        if (null != target)

            base.UpdatePosition();
    }

    /// <summary>
    /// 由高处进场
    /// </summary>
    IEnumerator DistanceRoutine(float distance)
    {
        while (!LevelManager._IsLevelControlEnable)
        {
            yield return null;
        }
        while (this.distance > distance)
        {
            this.distance -= Time.deltaTime * 10;
            yield return null;
        }
        this.distance = distance;
    }
}
