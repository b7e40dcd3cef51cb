// Stand-in for NGUI 3.x's UIAnchor: keeps an object at a side or corner of its camera's view (see README).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	// Offset in pixels.
	public Vector2 pixelOffset = Vector2.zero;

	Transform mTrans;
	Animation mAnim;
	bool mStarted = false;

	void Awake ()
	{
		mTrans = transform;
		mAnim = GetComponent<Animation>();
		UICamera.onScreenResize += ScreenSizeChanged;
	}

	void OnDestroy () { UICamera.onScreenResize -= ScreenSizeChanged; }

	void ScreenSizeChanged ()
	{
		if (mStarted && runOnlyOnce) Update();
	}

	void Start ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Update();
		mStarted = true;
	}

	// Works in the camera's viewport: the side gives 0, 0.5 or 1 on each axis, the pixel offset adds to it.
	void Update ()
	{
		if (mAnim != null && mAnim.enabled && mAnim.isPlaying) return;
		if (uiCamera == null) return;
		Rect rect = uiCamera.pixelRect;
		if (rect.width <= 0f || rect.height <= 0f) return;

		float x = 0.5f;
		float y = 0.5f;
		if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) x = 1f;
		else if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) x = 0f;
		if (side == Side.Top || side == Side.TopRight || side == Side.TopLeft) y = 1f;
		else if (side == Side.Bottom || side == Side.BottomRight || side == Side.BottomLeft) y = 0f;

		float px = Mathf.Round(x * rect.width + pixelOffset.x);
		float py = Mathf.Round(y * rect.height + pixelOffset.y);
		Vector3 v = new Vector3(px / rect.width, py / rect.height, uiCamera.WorldToViewportPoint(mTrans.position).z);
		v = uiCamera.ViewportToWorldPoint(v);
		if (mTrans.position != v) mTrans.position = v;

		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}
}
