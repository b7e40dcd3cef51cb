// Stand-in for NGUI 3.x's UIPopupList: a choice among text items; no list pops up, the value is set directly (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	// Shows the chosen item.
	public UILabel textLabel;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	// Setting the value shows it and runs onChange with current set.
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (mSelectedItem == null) return;
			if (textLabel != null) textLabel.text = mSelectedItem;
			if (current == this) return;
			UIPopupList before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}
}
