// Stand-in for NGUI 3.x's SpringPanel: springs a scroll view's panel to a target position (see README).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel current;

	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	UIScrollView mDrag;

	void Start ()
	{
		mPanel = GetComponent<UIPanel>();
		mDrag = GetComponent<UIScrollView>();
		mTrans = transform;
	}

	void Update ()
	{
		AdvanceTowardsPosition();
	}

	// Moves a step toward the target, shifting the clip offset against it; on arrival it disables
	// itself and runs onFinished.
	protected virtual void AdvanceTowardsPosition ()
	{
		if (mTrans == null) Start();
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
		bool trigger = false;
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		mTrans.localPosition = after;

		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 cr = mPanel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipOffset = cr;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);

		if (trigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	// Starts (or restarts) the spring on go; its scroll view is told through OnSpringPanel.
	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		UIScrollView sv = go.GetComponent<UIScrollView>();
		if (sv != null) sv.NotifySpringPanel(sp);
		return sp;
	}
}
