// Stand-in for the NGUI HUD Text add-on's HUDText component (see README).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating text: each Add makes an entry that stays for its stay time, then fades out and is dropped.
/// Nothing is drawn; the entries are the state.
/// </summary>
public class HUDText : MonoBehaviour
{
	/// <summary>
	/// One shown text.
	/// </summary>
	public class Entry
	{
		public string text;
		public Color color;
		public float stay;
		public float age;
	}

	// How long an entry takes to fade out once its stay time is over.
	const float FadeTime = 1f;

	/// <summary>
	/// The font the texts are printed with (a UIFont or a dynamic font).
	/// </summary>
	public Object ambigiousFont;

	// The texts on show, oldest first.
	readonly List<Entry> mList = new List<Entry>();

	/// <summary>
	/// Adds a text shown for stayDuration seconds before it fades.
	/// </summary>
	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled || obj == null)
		{
			return;
		}
		var entry = new Entry();
		entry.text = obj.ToString();
		entry.color = c;
		entry.stay = stayDuration;
		mList.Add(entry);
	}

	void OnDisable()
	{
		mList.Clear();
	}

	void Update()
	{
		float delta = Time.deltaTime;
		for (int i = mList.Count - 1; i >= 0; --i)
		{
			Entry entry = mList[i];
			entry.age += delta;
			if (entry.age >= entry.stay + FadeTime)
			{
				mList.RemoveAt(i);
			}
		}
	}
}
