using System;
using UnityEngine;

/// <summary>
/// Frame animations started together; _OnAnimationFinished is called once every one of them has
/// played through.
/// </summary>
public class UISpriteAnimationExSet : MonoExtension
{
    public UISpriteAnimationEx[] animations;

    public Action _OnAnimationFinished;

    private int finishedCount;

    protected override void OnAwake()
    {
        base.OnAwake();
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i]._OnceFinishedListener += OnOnceFinished;
        }
    }

    public void StartAnimations()
    {
        finishedCount = 0;
        for (int i = 0; i < animations.Length; i++)
        {
            NGUITools.SetActiveSelf(animations[i]._CachedGameObject, true);
            animations[i].Play();
        }
    }

    public void ResetAnimations()
    {
        finishedCount = 0;
        for (int i = 0; i < animations.Length; i++)
        {
            animations[i].ResetToBeginning();
        }
    }

    private void OnOnceFinished()
    {
        if (++finishedCount != animations.Length) return;
        if (null != _OnAnimationFinished) _OnAnimationFinished();
    }
}
