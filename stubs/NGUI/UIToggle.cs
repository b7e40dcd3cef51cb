// Stand-in for NGUI 3.x's UIToggle: a checkbox or radio button; toggles of one group turn each other off (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	// Toggles with the same non-zero group act as radio buttons.
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = true;
	bool mStarted = false;

	// Before Start the value is startsActive; a grouped toggle can't be turned off by hand unless
	// optionCanBeNone.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }

	// Applies startsActive, which runs onChange once.
	protected virtual void Start ()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	protected virtual void OnClick ()
	{
		if (enabled) value = !value;
	}

	void Set (bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax; )
			{
				UIToggle cb = list[i];
				if (cb != this && cb.group == group) cb.Set(false);
				if (list.Count != imax) { imax = list.Count; i = 0; }
				else ++i;
			}
		}

		mIsActive = state;

		// onChange runs with current set; a change made by a handler does not run it again.
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}
