/*
 * Moves this object along the points given to AddPath as an iTween path over _LastTime seconds,
 * then invokes _TweenPathFinished and destroys this component.
 */
using UnityEngine;
using System;
using Game.Extension.Utils;
using System.Collections.Generic;

/// <summary>
/// This script should be used with iTween only.
/// It control model to move along pre-define path.
/// </summary>
public class TweenPath : MonoExtension 
{
    public float _LastTime;
    public Action _TweenPathFinished;
    private List<Vector3> paths = new List<Vector3>();
    private Vector3[] cachedPaths;
    private float _ElapsedTime;

    public void AddPath(Vector3 pathNode)
    {
        paths.Add(pathNode);
        // The array is rebuilt on each add because PutOnPath takes an array.
        cachedPaths = paths.ToArray();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        var percent = _ElapsedTime / _LastTime;
        // Past the end, the callback runs once and the component removes itself.
        if ( percent > 1)
        {
            GeneralUtils.Invoke(ref _TweenPathFinished, true);
            UnityUtils.Destroy(this);
            cachedPaths = null;
            paths.Clear();
            return;
        }
        if (null != cachedPaths)
        {
            iTween.PutOnPath(_CachedGameObject, cachedPaths, percent);
            _ElapsedTime += Time.deltaTime;
        }
        else
        {
            // With no points added, the clock jumps past the end so the next update finishes.
            _ElapsedTime = _LastTime + 0.1f;
        }
    }
}
