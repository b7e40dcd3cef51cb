// Stand-in for the project's patch to NGUI: a hook that UICamera.Notify consults before delivering an event (see README).
using UnityEngine;

public class UINotifyEventListener
{
	// Returns true to swallow the event; the base lets every event through.
	public virtual bool NotifyEvent (GameObject go, string funcName, object obj)
	{
		return false;
	}
}
