// Stand-in for NGUI 3.x's UIScrollView (with the project's patches: overridable Start/OnDestroy/LateUpdate/bar handlers,
// ResetPositionImpl and OnSpringPanel): moves its panel's content against the clip region (see README).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public delegate void OnDragFinished ();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public Vector2 customMovement = new Vector2(1f, 0f);
	// Where ResetPosition puts the view: 0,0 is the top-left of the content, 1,1 the bottom-right.
	public Vector2 relativePositionOnReset = Vector2.zero;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Bounds mBounds;
	protected bool mCalculatedBounds = false;
	protected bool mPressed = false;
	protected bool mIgnoreCallbacks = false;

	public UIPanel panel { get { return mPanel; } }

	// Bounds of the content in this object's space, computed once until invalidated.
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	protected virtual void Awake ()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	protected virtual void Start ()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnHorizontalBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnVerticalBar);
		UpdateScrollbars(true);
	}

	protected virtual void OnDestroy ()
	{
		if (horizontalScrollBar != null) EventDelegate.Remove(horizontalScrollBar.onChange, OnHorizontalBar);
		if (verticalScrollBar != null) EventDelegate.Remove(verticalScrollBar.onChange, OnVerticalBar);
	}

	// No momentum is simulated: drags move the view at once, so there is nothing to advance here.
	protected virtual void LateUpdate () { }

	// Moves the content back inside the clip region, by a spring unless instant.
	public bool RestrictWithinBounds (bool instant)
	{
		if (mPanel == null) return false;
		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y));
		if (constraint.sqrMagnitude <= 0.1f) return false;

		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			Vector3 pos = mTrans.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(mPanel.gameObject, pos, 13f);
		}
		else
		{
			MoveRelative(constraint);
		}
		return true;
	}

	// Sets the scroll bars from the view's place in the content.
	public virtual void UpdateScrollbars (bool recalculateBounds)
	{
		if (recalculateBounds) mCalculatedBounds = false;
		if (mPanel == null || (horizontalScrollBar == null && verticalScrollBar == null)) return;

		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		mIgnoreCallbacks = true;
		if (horizontalScrollBar != null && b.size.x > clip.z)
			horizontalScrollBar.value = ((clip.x - clip.z * 0.5f) - b.min.x) / (b.size.x - clip.z);
		if (verticalScrollBar != null && b.size.y > clip.w)
			verticalScrollBar.value = (b.max.y - (clip.y + clip.w * 0.5f)) / (b.size.y - clip.w);
		mIgnoreCallbacks = false;
	}

	// Puts the view at x, y of the content (0 left/top, 1 right/bottom); with updateScrollbars it
	// sets the clip offset and the bars instead of moving the transform.
	public virtual void SetDragAmount (float x, float y, bool updateScrollbars)
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) return;

		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);

		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;

		Vector4 cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition ()
	{
		if (NGUITools.GetActive(this)) ResetPositionImpl();
	}

	protected virtual void ResetPositionImpl ()
	{
		mCalculatedBounds = false;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	// Moves the content; the clip offset moves the other way so the clip region stays in place.
	public virtual void MoveRelative (Vector3 relative)
	{
		if (mTrans == null) mTrans = transform;
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	protected virtual void OnHorizontalBar () { OnScrollBar(); }

	protected virtual void OnVerticalBar () { OnScrollBar(); }

	void OnScrollBar ()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		float x = (horizontalScrollBar != null) ? horizontalScrollBar.value : 0f;
		float y = (verticalScrollBar != null) ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	// Called by a SpringPanel that starts moving this view.
	protected virtual void OnSpringPanel (SpringPanel spring) { }

	internal void NotifySpringPanel (SpringPanel spring) { OnSpringPanel(spring); }

	// Releasing a drag puts the content back inside the view.
	public void Press (bool pressed)
	{
		mPressed = pressed;
		if (pressed) return;
		if (restrictWithinPanel && mPanel != null) RestrictWithinBounds(dragEffect == DragEffect.None);
		if (onDragFinished != null) onDragFinished();
	}

	// Moves the content by a drag delta along the axes it can move on.
	public void Drag (Vector2 delta)
	{
		Vector3 offset = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
		if (movement == Movement.Custom) offset = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f);
		MoveRelative(offset);
	}
}
