// Stand-in for NGUI 3.x's UIInput: an edit field whose text shows in its label; there is no keyboard, the player stand-in sets the value and calls Submit (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	protected string mDefaultText = "";
	bool mDoInit = true;

	// The text the label shows while the value is empty; it starts as the label's own text.
	public string defaultText
	{
		get { if (mDoInit) Init(); return mDefaultText; }
		set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
	}

	// Setting a new value updates the label and runs onChange.
	public string value
	{
		get { if (mDoInit) Init(); return mValue; }
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	// The old name of value.
	public string text { get { return value; } set { this.value = value; } }

	protected void Init ()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
		}
	}

	protected virtual void Start ()
	{
		if (mDoInit) Init();
		UpdateLabel();
	}

	// Runs onSubmit with current set to this input; an input without onSubmit handlers sends
	// OnSubmit(text) to its own object instead (NGUI's older event), so no handler runs twice.
	public void Submit ()
	{
		UIInput before = current;
		current = this;
		try
		{
			if (EventDelegate.IsValid(onSubmit)) EventDelegate.Execute(onSubmit);
			else SendMessage("OnSubmit", mValue, SendMessageOptions.DontRequireReceiver);
		}
		finally { current = before; }
	}

	protected void ExecuteOnChange ()
	{
		UIInput before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}

	public void UpdateLabel ()
	{
		if (label == null) return;
		if (mDoInit) Init();
		label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
