/*
 * Singleton that attaches animation events to clips at most once per key. Add builds an event
 * calling OnAnimationEvent from a KeyData's time, parameter and type, adds it to the clip, and
 * records it in a per-clip list that Contain searches for duplicates. Clear empties only this
 * registry; events already added to clips stay on them.
 */
using System.Collections.Generic;
using UnityEngine;

using Game.Data;
using Game.Extension;

using AnimationClip = UnityEngine.AnimationClip;
using AnimationEvent = UnityEngine.AnimationEvent;

// 整理角色的動作帶有的事件
public class KeyEventManager : TSingleton<KeyEventManager>
{
	private Dictionary<AnimationClip, List<AnimationEvent>> animKeyEventMap;

	private KeyEventManager()
	{
		animKeyEventMap = new Dictionary<AnimationClip, List<AnimationEvent>>();
	}

	public void Add(AnimationClip clip, KeyData key)
	{
		if (null != clip)
		{
			// 如果沒這個動作就建立新的列表
			if (!animKeyEventMap.ContainsKey(clip))
			{
				animKeyEventMap.Add(clip, new List<AnimationEvent>());
			}

			// 如果不存在這個event的時候就塞入
			if (!Contain(clip, key))
			{
				// DontRequireReceiver lets the clip play on objects without an OnAnimationEvent
				// handler and raises no error.
				AnimationEvent evt = new AnimationEvent
				{
					time           = key.KeyTime,
					functionName   = "OnAnimationEvent",
					stringParameter = key.KeyParam,
					intParameter    = (int)key.KeyType,
					messageOptions	= SendMessageOptions.DontRequireReceiver
				};
				
				clip.AddEvent(evt);
				animKeyEventMap[clip].Add(evt);
			}
		}
	}

	private bool Contain(AnimationClip clip, KeyData key)
	{
		bool result = false;
		for (int i=0; i<animKeyEventMap[clip].Count; ++i)
		{
			AnimationEvent evt = animKeyEventMap[clip][i];
			// A key counts as a duplicate only when time, string parameter and type all match
			// exactly.
			if (evt.time == key.KeyTime && 
				evt.stringParameter == key.KeyParam &&
               	evt.intParameter == (int)key.KeyType)
			{
				return true;
			}
		}

		return result;
	}

	public void Clear()
	{
		animKeyEventMap.Clear();
	}
}
