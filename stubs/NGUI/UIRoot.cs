// Stand-in for NGUI 3.x's UIRoot: scales the UI tree so that activeHeight units fill the screen height (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	protected Transform mTrans;

	// Height of the virtual screen in UI units. The game runs as on a mobile device, so
	// FixedSizeOnMobiles uses manualHeight.
	public virtual int activeHeight
	{
		get
		{
			if (scalingStyle != Scaling.PixelPerfect) return manualHeight;
			int height = Mathf.Max(2, Screen.height);
			if (height < minimumHeight) return minimumHeight;
			if (height > maximumHeight) return maximumHeight;
			return height;
		}
	}

	protected virtual void Awake () { mTrans = transform; }

	protected virtual void OnEnable () { list.Add(this); }

	protected virtual void OnDisable () { list.Remove(this); }

	protected virtual void Update ()
	{
		if (mTrans == null) return;
		float calcActiveHeight = activeHeight;
		if (calcActiveHeight > 0f)
		{
			float size = 2f / calcActiveHeight;
			Vector3 ls = mTrans.localScale;
			if (Mathf.Abs(ls.x - size) > float.Epsilon || Mathf.Abs(ls.y - size) > float.Epsilon || Mathf.Abs(ls.z - size) > float.Epsilon)
				mTrans.localScale = new Vector3(size, size, size);
		}
	}

	// Sends a message to every object under every root.
	public static void Broadcast (string funcName, object param)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			UIRoot root = list[i];
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
