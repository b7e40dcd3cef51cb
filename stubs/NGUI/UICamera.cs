// Stand-in for NGUI 3.x's UICamera (with the project's notifyListener patch): delivers input events by SendMessage (see README).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public delegate void OnScreenResize ();

	public static List<UICamera> list = new List<UICamera>();

	public static OnScreenResize onScreenResize;

	// The project's patch: every event goes through this listener first.
	public static UINotifyEventListener notifyListener;

	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;

	static bool mNotifying = false;
	static int mWidth = -1;
	static int mHeight = -1;

	public LayerMask eventReceiverMask = -1;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }

	// The first camera watches the screen size and tells onScreenResize when it changes.
	protected virtual void Update ()
	{
		if (list.Count == 0 || list[0] != this) return;
		int w = Screen.width;
		int h = Screen.height;
		if (w == mWidth && h == mHeight) return;
		bool changed = mWidth != -1;
		mWidth = w;
		mHeight = h;
		if (changed && onScreenResize != null) onScreenResize();
	}

	// Sends funcName(obj) to an active object, unless notifyListener swallows the event. An event
	// sent while another is being delivered is dropped, as in NGUI.
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (mNotifying || go == null) return;
		mNotifying = true;
		try
		{
			if (notifyListener != null && notifyListener.NotifyEvent(go, funcName, obj)) return;
			if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			mNotifying = false;
		}
	}
}
