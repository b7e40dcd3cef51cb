// Stand-in for NGUI 3.x's UIProgressBar and UISlider: a value from 0 to 1 shown by a foreground widget (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	// A Filled sprite here shows the value as its fill amount.
	public UIWidget foregroundWidget;

	[SerializeField] protected float mValue = 1f;

	// Setting a new value updates the foreground and runs onChange.
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this))
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	protected virtual void Start () { ForceUpdate(); }

	public virtual void ForceUpdate ()
	{
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar
{
}
