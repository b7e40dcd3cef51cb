// Stand-in for NGUI 3.x's UIWidget: size, pivot, depth and colour of a UI element (see README).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public virtual int minWidth { get { return 2; } }

	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(value, minWidth); OnResize(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(value, minHeight); OnResize(); }
	}

	// Called after width or height was set.
	protected virtual void OnResize () { }

	// Changing the pivot keeps the widget where it is on screen, so its transform moves.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = worldCorners[0];
			mPivot = value;
			Vector3 after = worldCorners[0];
			Transform t = cachedTransform;
			Vector3 pos = t.position;
			float z = t.localPosition.z;
			pos.x += before.x - after.x;
			pos.y += before.y - after.y;
			t.position = pos;
			pos = t.localPosition;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			pos.z = z;
			t.localPosition = pos;
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	// Corners in local space: bottom-left, top-left, top-right, bottom-right.
	protected Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	public virtual Material material { get { return null; } set { } }

	public virtual Texture mainTexture
	{
		get { Material mat = material; return (mat != null) ? mat.mainTexture : null; }
		set { }
	}

	public virtual Shader shader
	{
		get { Material mat = material; return (mat != null) ? mat.shader : null; }
		set { }
	}

	// Snaps the position to whole units and the scale to one.
	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	// Fits the object's BoxCollider to the widget's rectangle.
	public void ResizeCollider ()
	{
		if (!NGUITools.GetActive(this)) return;
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 offset = pivotOffset;
		box.center = new Vector3((0.5f - offset.x) * mWidth, (0.5f - offset.y) * mHeight, box.center.z);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}
}
