using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the atlas sprites whose names start with namePrefix, in name order, on the UISprite of its
/// object. Each time the last frame has passed _OnceFinishedListener is called; without loop the
/// animation then stops.
/// </summary>
public class UISpriteAnimationEx : MonoExtension
{
    public string namePrefix = "";
    public int framesPerSecond = 30;
    public bool loop = true;

    public event Action _OnceFinishedListener;

    private UISprite sprite;
    private List<string> spriteNames;
    private int index;
    private float delta;
    private bool isPlaying = true;

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!isPlaying || framesPerSecond <= 0) return;
        RebuildSpriteList();

        delta += RealTime.deltaTime;
        float rate = 1f / framesPerSecond;
        if (delta < rate) return;
        delta -= rate;

        if (++index >= spriteNames.Count)
        {
            index = 0;
            isPlaying = loop;
            if (null != _OnceFinishedListener) _OnceFinishedListener();
            if (!isPlaying) return;
        }
        if (null != sprite && index < spriteNames.Count) sprite.spriteName = spriteNames[index];
    }

    /// <summary>
    /// Plays again from the first frame.
    /// </summary>
    public void Play()
    {
        ResetToBeginning();
        isPlaying = true;
    }

    /// <summary>
    /// Stops on the first frame.
    /// </summary>
    public void ResetToBeginning()
    {
        RebuildSpriteList();
        isPlaying = false;
        index = 0;
        delta = 0f;
        if (null != sprite && spriteNames.Count > 0) sprite.spriteName = spriteNames[0];
    }

    private void RebuildSpriteList()
    {
        if (null != spriteNames) return;
        spriteNames = new List<string>();
        sprite = GetComponent<UISprite>();
        if (null == sprite || null == sprite.atlas) return;

        List<UISpriteData> sprites = sprite.atlas.spriteList;
        for (int i = 0; i < sprites.Count; i++)
        {
            if (sprites[i].name.StartsWith(namePrefix, StringComparison.Ordinal)) spriteNames.Add(sprites[i].name);
        }
        spriteNames.Sort(StringComparer.Ordinal);
    }
}
