// Stand-in for NGUI 3.x's UIGrid: lays its active children out in cells (see README).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public delegate void OnReposition ();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool sorted = false;
	public bool hideInactive = true;
	public OnReposition onReposition;

	protected bool mReposition = false;
	protected UIPanel mPanel;
	protected bool mInitDone = false;

	// Asks for a Reposition on the next Update.
	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	protected virtual void Init ()
	{
		mInitDone = true;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
	}

	protected virtual void Start ()
	{
		if (!mInitDone) Init();
		bool smooth = animateSmoothly;
		animateSmoothly = false;
		Reposition();
		animateSmoothly = smooth;
		enabled = false;
	}

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name, System.StringComparison.Ordinal); }

	// Places the children row by row (or column by column), maxPerLine to a line, in child order or
	// by name when sorted. Before Init it waits for Start.
	public virtual void Reposition ()
	{
		if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
		{
			mReposition = true;
			return;
		}
		if (!mInitDone) Init();
		mReposition = false;

		Transform myTrans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (t != null && (!hideInactive || NGUITools.GetActive(t.gameObject))) children.Add(t);
		}
		if (sorted) children.Sort(SortByName);

		int x = 0;
		int y = 0;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			float depth = t.localPosition.z;
			Vector3 pos = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, depth) :
				new Vector3(cellWidth * y, -cellHeight * x, depth);

			if (animateSmoothly && Application.isPlaying) SpringPosition.Begin(t.gameObject, pos, 15f);
			else t.localPosition = pos;

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (onReposition != null) onReposition();
	}
}
