/*
 * Keeps a long scrolling NGUI list or grid cheap by instancing only enough items to cover the
 * panel's clip region plus _ExtraItemCount lines, and recycling them as the view moves. Create
 * must run first: it hooks OnScroll and OnCalcBounds into the UIScrollViewEx delegates, sizes the
 * hidden _BoundWidget to the full content so scrolling spans every item, and spawns the first
 * items. Each scroll goes through OnScroll to CheckGridItems, which moves items between
 * activatedGridItems, keyed by data index, and the cachedGridItems pool, while _OnFillGridItem
 * fills their content. Reposition lays them out, and selection is tracked by index so it survives
 * recycling.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 0109

using Game.Extension.Utils;

[AddComponentMenu("NGUI Extension/Interaction/GridEx")]
public class UIGridEx : UIGrid
{
	// Grid item prefab
	public string _GridItemPrefab;
	
	/// <summary>
	/// Sized to the whole content by ChangeTotalCount and Extends, then hidden; CalculateBounds
	/// reads its corners so the scroll view's bounds cover items that have no instance.
	/// </summary>
	public UIWidget _BoundWidget;
	/// <summary>
	/// Scroll axis: decides whether clip height and cellHeight or clip width and cellWidth drive
	/// counts, offsets and bounds.
	/// </summary>
	public UIScrollView.Movement _Movement;
	public Vector2 _ItemGaps;
	/// <summary>
	/// NORMAL stacks items by their own widget heights and is skipped by OnScroll, so nothing
	/// recycles; any other value uses fixed cells and recycles.
	/// </summary>
	public GRID_TYPE _GridType;


	/// <summary>
	/// Set by Create; ScrollTo and RefreshGridItems(int) use it, so they need Create to have run.
	/// </summary>
	private UIScrollViewEx scrollView;

	// cache start and end index.
	private int cachedStartIndex;
	/// <summary>
	/// Inclusive item indices of the range last made active; CheckGridItems diffs each new range
	/// against them.
	/// </summary>
	private int cachedEndIndex;

	// How many items can be displayed on screen? ... this is line count in horizontal or vertical grid.
	private int screenItemCount;
	/// <summary>
	/// Visible lines without the extra ones; ScrollTo uses it to stop at the last page and OnScroll
	/// compares ranges with it.
	/// </summary>
	private int screenLineCount;

	private int repositionStartIndex;

	// Selected item index.
	private int selectedIndex;

	/// <summary>
	/// Lines kept beyond what fits in the clip region so items exist before they scroll into view;
	/// ChangeTotalCount and OnScroll both add it.
	/// </summary>
	public int _ExtraItemCount = 2;

	// Lock
	public bool _LockScroll;
	
	// Cached list for grid item.
	private List<UIGridItem> cachedGridItems = new List<UIGridItem>();
	// Grid's activated item.
	private Dictionary<int, UIGridItem> activatedGridItems = new Dictionary<int, UIGridItem>();
	// Dirty items want to reposition.
	private List<UIGridItem> dirtyRepositionItems = new List<UIGridItem>();
	// Want 2 delete
	private List<UIGridItem> cachedWant2Deleted = new List<UIGridItem>();
	// Want 2 create
	private List<UIGridItem> cachedWant2Created = new List<UIGridItem>();

	// Total item count
	public int _TotalItemCount { get; private set; }

	// Fill grid item handler
	public Action<UIGridItem> _OnFillGridItem;

	// End of grid item handler
	public Action<int> _OnEndOfGridItem;

	/// <summary>
	/// Deselects the item at the old index and selects the new one when each is active. The index
	/// is stored even when off screen, so CreateGridItem marks the item selected once it scrolls
	/// back in; -1 clears the selection.
	/// </summary>
	public void NotifyItemSelected(int selected)
	{
		UIGridItem oldSelected;
		activatedGridItems.TryGetValue(selectedIndex, out oldSelected);

		UIGridItem currSelected;
		activatedGridItems.TryGetValue(selected, out currSelected);

		if (null != oldSelected)
		{
			oldSelected.SetSelected(false);
		}

		if (null != currSelected)
		{
			currSelected.SetSelected(true);
		}

		selectedIndex = selected;
	}

	/*
	 * Optimized grid scroll
	 */
	public void ScrollTo(int index, bool scrollForward = true)
	{
		int curStartLine = CalcLineCount(cachedStartIndex);

		int willGoToLine = CalcLineCount(index);
		int lastLine = willGoToLine + screenLineCount - 1;
		int naturalLastLine = CalcLineCount(_TotalItemCount) - 1;

		int endOfScroll = naturalLastLine - lastLine;

		if (endOfScroll < 0) /// Scroll to end.
		{
			willGoToLine += endOfScroll;
		}

		Vector3 relMove = Vector3.zero;

		// The distance is the line difference times the cell pitch; scrollForward only picks the
		// sign of the direction.
		if (_Movement == UIScrollView.Movement.Vertical)
		{
			Vector3 relDir = scrollForward ? Vector3.up : Vector3.down;
			relMove = relDir * ((willGoToLine - curStartLine) * (cellHeight + _ItemGaps.y));
		}
		else
		{
			Vector3 relDir = scrollForward ? Vector3.right : Vector3.left;
			relMove = relDir * ((willGoToLine - curStartLine) * (cellWidth + _ItemGaps.x));
		}

		scrollView.MoveRelative(relMove);
	}


	/// <summary>
	/// Sets _BoundWidget's height to the summed heights plus gaps of the active items, which suits
	/// NORMAL lists whose items vary in height; each item is expected to carry a UIWidget.
	/// </summary>
	public void RecalcBounds()
	{
		float height = 0.0f;

		foreach (UIGridItem item in activatedGridItems.Values)
		{
			UIWidget w = item.GetComponent<UIWidget>();
			GeneralUtils.Assert(null != w);
			height += w.height + _ItemGaps.y;
		}

		_BoundWidget.height = Mathf.FloorToInt(height);
	}

	/// <summary>
	/// Appends an item after the active ones, reusing a pooled item or instancing one. With
	/// deleteIfNotEnough and an empty pool, item 0 is pooled and the rest shift down: with items
	/// 0..4 active the new item takes index 4 and reuses the dropped object.
	/// </summary>
	public UIGridItem AddGridItem(bool active, bool deleteIfNotEnough)
	{
		int insertIndex = activatedGridItems.Count;

		if (deleteIfNotEnough && cachedGridItems.Count <= 0)
		{
			GeneralUtils.Assert(activatedGridItems.Count > 0);
			IEnumerator it = activatedGridItems.Keys.GetEnumerator();
			it.MoveNext();

			DeleteGridItem(0);
			ReIndexGridItems(0);

			insertIndex--;
		}

		return CreateGridItem(insertIndex, false, active);
	}

	/// <summary>
	/// Shifts every active item's index down by one and rebuilds the dictionary, since its keys are
	/// those indices; items are copied out first because a dictionary cannot change while it is
	/// enumerated.
	/// </summary>
	private void ReIndexGridItems(int removedIndex)
	{
		List<UIGridItem> cachedItems = new List<UIGridItem>();
		
		foreach (KeyValuePair<int, UIGridItem> each in activatedGridItems)
		{
			each.Value.index--;
			cachedItems.Add(each.Value);
		}
		
		activatedGridItems.Clear();
		
		for (int i = 0; i < cachedItems.Count; ++i)
		{
			var item = cachedItems[i];
			activatedGridItems.Add(item.index, item);
		}
	}

	/// <summary>
	/// Refills only an item that is currently active; other indices are ignored.
	/// </summary>
	public void RefreshGridItem(int index)
	{
		UIGridItem gridItem = null;
		activatedGridItems.TryGetValue(index, out gridItem);
		
		if (null != gridItem)
		{
			OnFillGridItem(gridItem);
		}
	}

	/// <summary>
	/// Refresh grid items.
	/// </summary>
	public void RefreshGridItems()
	{
		RefreshGridItems(cachedStartIndex, cachedEndIndex);
	}

	/// <summary>
	/// Refresh all activated girds item.
	/// </summary>
	/// <param name="totalCount">New total count</param>
	public void RefreshGridItems(int totalCount)
	{
		int oldTotalCount = _TotalItemCount;
		ChangeTotalCount(totalCount);
		
		RefreshGridItems(cachedStartIndex, cachedEndIndex);

		// When the list shrank below the shown range, items from the new total up to the old total
		// are pooled and the scroll view is pulled back inside the smaller bounds.
		if (cachedEndIndex > _TotalItemCount - 1)
		{
			int first = _TotalItemCount;
			int last = oldTotalCount;

			for (int i = first; i < last; ++i)
			{
				DeleteGridItem(i);
			}

			scrollView.UpdateScrollbars(true);
			scrollView.RestrictWithinBounds(true);
		}
	}

	public void Create(UIScrollViewEx scrollView, int totalItemCount)
	{
		Create(scrollView, totalItemCount, true);
	}

	/*
	 * Create grid by total grid item.
	 */
	public void Create(UIScrollViewEx scrollView, int totalItemCount, bool active)
	{
		// Previous items go to the pool first, so Create can be called again to rebuild the list.
		Recycle();

		RegisterCallback(ref scrollView._OnScroll, ref scrollView._OnCalcBounds);
		this.scrollView = scrollView;
		scrollView.ResetPosition();

		// ChangeTotalCount reads the panel's clip region, so the panel must be found before it
		// runs.
		if (null == mPanel)
		{
			mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		}

		// Create gird items.
		ChangeTotalCount(totalItemCount);

		cachedStartIndex = 0;
		// The first range starts at index 0 and ends at the last slot instanced below.
		cachedEndIndex = screenItemCount - 1;
		selectedIndex = -1;

		dirtyRepositionItems.Clear();
		
		// With canInstantiate set, new objects are loaded once the pool is empty; every item joins
		// dirtyRepositionItems, the list Reposition lays out.
		for (int i = 0; i < screenItemCount; ++i)
		{
			UIGridItem item = CreateGridItem(i, true /*Instantiate*/, active);
			dirtyRepositionItems.Add(item);
		}

		this.repositionNow = active;
	}

	/*
	 * Extends list for other items instead of reset all
	 */
	public void Extends(int extendsCount)
	{
		// Grows the total and the bound widget without rebuilding, then runs OnScroll so newly
		// reachable indices get items; screenItemCount is left unchanged.
		_TotalItemCount += extendsCount;
		int naturalLine = CalcLineCount(_TotalItemCount);

		if (_Movement == UIScrollView.Movement.Vertical)
		{
			_BoundWidget.height = Mathf.FloorToInt(naturalLine * (cellHeight + _ItemGaps.y));
		}
		else
		{
			_BoundWidget.width = Mathf.FloorToInt(naturalLine * (cellWidth + _ItemGaps.x));
		}

		OnScroll(null);
	}

	/// <summary>
	/// Assigns rather than adds the handlers, replacing whatever the scroll view held before.
	/// </summary>
	public void RegisterCallback(ref Action<object> callBack, ref Func<object, Bounds> calcBounds)
	{
		callBack = OnScroll;
		calcBounds = OnCalcBounds;
	}
	
	[ContextMenu("Execute")]
	public override void Reposition()
	{
		// For the very first time this method must be called in main thread.
		if (Application.isPlaying && !mInitDone && NGUITools.GetActive(this))
		{
			mReposition = true;
			return;
		}
		
		if (!mInitDone)
		{
			Init();
		}
		
		mReposition = false;
		Transform myTrans = transform;

		// Sort the list using NGUI's built-in sorting function.
		dirtyRepositionItems.Sort(SortByIndex);

		// Calculate initial position.
		int index = cachedStartIndex;
		int x = 0;
		int y = 0;

		if (_Movement == UIScrollView.Movement.Vertical)
		{
			if (arrangement == Arrangement.Horizontal)
			{
				y = index;
			}
			else
			{
				x = index;
			}
		}
		else if (_Movement == UIScrollView.Movement.Horizontal)
		{
			if (arrangement == Arrangement.Horizontal)
			{
				x = index;
			}
			else
			{
				y = index;
			}
		}

		if (maxPerLine > 0)
		{
			x /= maxPerLine;
			y /= maxPerLine;
		}

		if (_GridType == GRID_TYPE.NORMAL)
		{
			// NORMAL puts index 0 at the origin and each following item below the previous one by
			// that item's widget height plus gap, which is why the list is sorted first.
			for (int i = 0; i < dirtyRepositionItems.Count; ++i)
			{
				UIGridItem item = dirtyRepositionItems[i];
				GeneralUtils.Assert(item.index >= 0);
				if (0 == item.index)
				{
					item.transform.localPosition = Vector3.zero;
				}
				else
				{
					UIGridItem prevItem = dirtyRepositionItems[i - 1];
					UIWidget prevItemWidget = prevItem.GetComponent<UIWidget>();
					Vector3 pos = prevItem.transform.localPosition;
					pos.y -= prevItemWidget.height + _ItemGaps.y;
					item.transform.localPosition = pos;
				}
			}
		}
		else
		{
			// Fixed cells: with horizontal arrangement x is the column and y the row, so with a
			// pitch of 110 both ways the item at x 1, y 2 lands at (110, -220); vertical
			// arrangement swaps them. Hidden inactive items take no slot.
			for (int i = 0; i < dirtyRepositionItems.Count; ++i)
			{
				UIGridItem item = dirtyRepositionItems[i];
				Transform t = item.transform;
				if (!NGUITools.GetActive(t.gameObject) && hideInactive) continue;

				float depth = t.localPosition.z;
				Vector3 pos = (arrangement == Arrangement.Horizontal) ?
					new Vector3(cellWidth * x + _ItemGaps.x * x, -cellHeight * y - _ItemGaps.y * y, depth) :
					new Vector3(cellWidth * y + _ItemGaps.y * y, -cellHeight * x - _ItemGaps.x * x, depth);
				
				if (animateSmoothly && Application.isPlaying)
				{
					SpringPosition.Begin(t.gameObject, pos, 15f);
				}
				else
				{
					t.localPosition = pos;
				}
				
				// Wraps to the next line after maxPerLine items; with maxPerLine 0 only x grows.
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}
		}

		if (onReposition != null)
		{
			onReposition.Invoke();
		}
	}

	/// <summary>
	/// Recycle grid.
	/// </summary>
	public void Recycle()
	{
		// Uses the item overload, which leaves the dictionary alone so the enumeration stays
		// valid; the dictionary is cleared afterwards.
		foreach (KeyValuePair<int, UIGridItem> each in activatedGridItems)
		{
			DeleteGridItem(each.Value);
		}

		activatedGridItems.Clear();
	}

	/*
	 * Sort by index
	 */
	private static int SortByIndex(UIGridItem a, UIGridItem b)
	{
		if (a.index < b.index)
		{
			return -1;
		}
		else if (a.index > b.index)
		{
			return 1;
		}
		
		return 0;
	}
	
	private void ChangeTotalCount(int totalItemCount)
	{
		// New total.
		_TotalItemCount = totalItemCount;
		
		// Hide _BoundWidget.
		_BoundWidget.cachedGameObject.SetActive(false);

		// Get screen item count.
		screenItemCount = _Movement == UIScrollView.Movement.Vertical ?
			Mathf.FloorToInt(mPanel.baseClipRegion.w / cellHeight) :
			Mathf.FloorToInt(mPanel.baseClipRegion.z / cellWidth);

		// With a clip height of 400, cellHeight 100, two extras and maxPerLine 3, 18 slots are
		// instanced and 12 are visible; with only 10 items both drop to 10 and screenLineCount
		// becomes 4.
		int actualScreenItemCount = screenItemCount;
		screenItemCount += _ExtraItemCount;

		if (maxPerLine > 0)
		{
			screenItemCount *= maxPerLine;
			actualScreenItemCount *= maxPerLine;
		}
		
		screenItemCount = Mathf.Min(screenItemCount, totalItemCount);
		actualScreenItemCount = Mathf.Min(actualScreenItemCount, totalItemCount);
		
		screenLineCount = CalcLineCount(actualScreenItemCount);

		// Natural bounds
		int naturalLine = CalcLineCount(_TotalItemCount);
		
		// The bound spans every line at cell plus gap: 20 items, maxPerLine 3 and a pitch of 110
		// give 7 lines and a height of 770.
		if (_Movement == UIScrollView.Movement.Vertical)
		{
			_BoundWidget.height = Mathf.FloorToInt(naturalLine * (cellHeight + _ItemGaps.y));
		}
		else
		{
			_BoundWidget.width = Mathf.FloorToInt(naturalLine * (cellWidth + _ItemGaps.x));
		}
	}
	
	private void RefreshGridItems(int startIndex, int endIndex)
	{
		// Clamps to the last valid index so a shrunk total is not read past.
		endIndex = Mathf.Min(endIndex, _TotalItemCount - 1);
		
		for (int i = startIndex; i <= endIndex; ++i)
		{
			RefreshGridItem(i);
		}
	}
	
	private void OnFillGridItem(UIGridItem item)
	{
		if (null != _OnFillGridItem)
		{
			_OnFillGridItem(item);
		}
	}
	
	private Bounds OnCalcBounds(object obj)
	{
		// obj is cast to Transform, the space the bounds are expressed in.
		return CalculateBounds((Transform)obj, _BoundWidget);
	}
	
	// Recalculate using target widget.
	private Bounds CalculateBounds(Transform trans, UIWidget boundWidget/*full size*/)
	{
		// Takes the min and max of the bound widget's four corners in trans's local space and
		// builds the Bounds from them, so rotation or scale between the two is accounted for.
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Matrix4x4 toLocal = trans.worldToLocalMatrix;
		
		Vector3[] worldCorners = boundWidget.worldCorners;
		{
			for (int i = 0; i < 4; ++i) ///< bottom-left, top-left, top-right, bottom-right
			{
				Vector3 vLocal = toLocal.MultiplyPoint3x4(worldCorners[i]);
				vMax = Vector3.Max(vLocal, vMax);
				vMin = Vector3.Min(vLocal, vMin);
			}
		}
		
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);

		return b;
	}

	/*
	 * On scroll
	 */
	private void OnScroll(object relative)
	{
		// A fixed page (NORMAL) keeps every item it made; only a scrolling grid recycles them, and
		// an empty one has none to show.
		if (_GridType == GRID_TYPE.NORMAL || 0 == _TotalItemCount)
		{
			return;
		}

		if (_LockScroll)
		{
			return;
		}
		
		if (null == mPanel)
		{
			return;
		}

		// Calculate new start and end index. ... line count in vertical or horizontal grid.
		int startIndex = 0;
		int endIndex = 0;

		float cellH = cellHeight + _ItemGaps.y;
		float cellW = cellWidth + _ItemGaps.x;
		
		if (_Movement == UIScrollView.Movement.Vertical)
		{
			startIndex = Mathf.Max(0, Mathf.FloorToInt(-mPanel.clipOffset.y / cellH));
			endIndex = Mathf.Min(startIndex + Mathf.FloorToInt(mPanel.baseClipRegion.w / cellH) + _ExtraItemCount, _TotalItemCount);
		}
		else
		{
			startIndex = Mathf.Max(0, Mathf.FloorToInt(mPanel.clipOffset.x / cellW));
			endIndex = Mathf.Min(startIndex + Mathf.FloorToInt(mPanel.baseClipRegion.z / cellW) + _ExtraItemCount, _TotalItemCount);
		}

		// Real start and end index.
		if (maxPerLine > 0)
		{
			// Lines become item indices: with maxPerLine 3 and 20 items that gives 6 and 21 capped
			// to 20, and the decrement below turns the exclusive end into the inclusive 19.
			startIndex = Mathf.Min(startIndex * maxPerLine, _TotalItemCount);
			endIndex = Mathf.Min(endIndex * maxPerLine, _TotalItemCount);
		}

		// Adjust bounds between (startIndex .. endIndex).
		startIndex = Mathf.Min(startIndex, _TotalItemCount - 1);
		endIndex --;

		// A range fitting within screenLineCount lines, as when the end is capped by the total,
		// runs a set _OnEndOfGridItem with screenItemCount instead of CheckGridItems.
		int lineCount = CalcLineCount(endIndex - startIndex + 1);

		// Your cache?
		if (lineCount <= screenLineCount)
		{
			if (null != _OnEndOfGridItem)
			{
				_OnEndOfGridItem(screenItemCount);
			}
			else
			{
				CheckGridItems(startIndex, endIndex);
			}
		}
		else
		{
			CheckGridItems(startIndex, endIndex);
		}
	}

	/// <summary>
	/// Does nothing for an unchanged range. Disjoint ranges pool every old index and fill every new
	/// one; overlapping ones pool only indices that left at either end and fill those that entered,
	/// skipping active ones. Moving from 0..11 to 3..14 pools 0..2 and creates 12..14.
	/// </summary>
	private void CheckGridItems(int startIndex, int endIndex)
	{
		cachedWant2Deleted.Clear();
		cachedWant2Created.Clear();
		
		if (cachedStartIndex != startIndex || cachedEndIndex != endIndex)
		{
			if (startIndex > cachedEndIndex || endIndex < cachedStartIndex) /// +++++++++  ----------- || ----------  +++++++++
			{
				// Delete gird items that need to be deleted.
				for (int i = cachedStartIndex; i <= cachedEndIndex; ++i)
				{
					// false leaves activation untouched; visibility changes are applied in one
					// pass below.
					UIGridItem item = DeleteGridItem(i, false);
					if (null != item)
					{
						cachedWant2Deleted.Add(item);
					}
				}
				
				// Create gird items that need to be added.
				for (int i = startIndex; i <= endIndex; ++i)
				{
					UIGridItem item = CreateGridItem(i, false, true, false);
					if (null != item)
					{
						cachedWant2Created.Add(item);
					}
				}
			}
			else
			{
				if (startIndex > cachedStartIndex)
				{
					for (int i = cachedStartIndex; i < startIndex; ++i)
					{
						UIGridItem item = DeleteGridItem(i, false);
						if (null != item)
						{
							cachedWant2Deleted.Add(item);
						}
					}
				}
				
				if (cachedEndIndex >= endIndex + 1)
				{
					for (int i = endIndex + 1; i <= cachedEndIndex; ++i)
					{
						UIGridItem item = DeleteGridItem(i, false);
						if (null != item)
						{
							cachedWant2Deleted.Add(item);
						}
					}
				}
				
				int start = startIndex < cachedStartIndex ? startIndex : cachedEndIndex + 1; // startIndex or (cachedEndIndex + 1)
				int bound = startIndex < cachedStartIndex ? cachedStartIndex - 1 : endIndex; // (cachedStartIndex - 1) or endIndex
				
				if (bound >= start)
				{
					for (int i = start; i <= bound; ++i)
					{
						if (activatedGridItems.ContainsKey(i))
						{
							continue;
						}
						
						UIGridItem item = CreateGridItem(i, false, true, false);
						if (null != item)
						{
							cachedWant2Created.Add(item);
						}
					}
				}
			}
			
			// Will be handled by NGUI later.
			if (cachedWant2Deleted.Count > 0 && cachedWant2Created.Count > 0)
			{
				// Pooled items go to the pool's end and are taken from its front, so an object can
				// be pooled and reused in the same pass; dropping it from the delete list keeps it
				// from being hidden while it shows its new index.
				for (int i = 0; i < cachedWant2Created.Count; ++i)
				{
					cachedWant2Deleted.Remove(cachedWant2Created[i]);
				}
			}
			
			for (int i = 0; i < cachedWant2Deleted.Count; ++i)
			{
				NGUITools.SetActiveSelf(cachedWant2Deleted[i].gameObject, false);
			}
			
			for (int i = 0; i < cachedWant2Created.Count; ++i)
			{
				UIGridItem item = cachedWant2Created[i];
				if (!NGUITools.GetActive(item))
				{
					NGUITools.SetActiveSelf(item.gameObject, true);
				}
			}
			
			cachedStartIndex = startIndex;
			cachedEndIndex = endIndex;
		}
	}

	/// <summary>
	/// Rounds up: 7 items with maxPerLine 3 take 3 lines; with maxPerLine 0 every item is its own
	/// line.
	/// </summary>
	private int CalcLineCount(int itemCount)
	{
		if (maxPerLine > 0)
		{
			return (itemCount + maxPerLine - 1) / maxPerLine;
		}
		
		return itemCount;
	}

	/// <summary>
	/// Takes the pool's front item when one exists, except that canInstantiate with an inactive
	/// item loads a new instance. Active items are filled, keyed by index and request a layout
	/// pass; inactive ones join the pool. doActivate false leaves activation to the caller, as
	/// CheckGridItems does.
	/// </summary>
	private UIGridItem CreateGridItem(int index, bool canInstantiate, bool active, bool doActivate = true)
	{
		UIGridItem item = null;
		
		if (canInstantiate || cachedGridItems.Count <= 0)
		{
			if (cachedGridItems.Count > 0 && active)
			{
				item = cachedGridItems[0];
				cachedGridItems.RemoveAt(0);
			}
			else
			{
				// New grid item.
				item = UnityUtils.LoadGenerate<UIGridItem>(_GridItemPrefab);
				item.transform.parent = transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
			}
		}
		else
		{
			// Without instantiation the pool holds an item here; an empty pool is handled by the
			// instantiating branch above.
			GeneralUtils.Assert(cachedGridItems.Count > 0);
			item = cachedGridItems[0];
			cachedGridItems.RemoveAt(0);
		}
		
		// Selection follows the index, so a recycled item shows as selected only if it now holds
		// selectedIndex.
		item.SetSelected(index == selectedIndex);
		item.index = index;
		
		if (doActivate)
		{
			NGUITools.SetActiveSelf(item.gameObject, active);
		}
		
		item._ItemGrid = this;
		
		if (active)
		{
			OnFillGridItem(item);
			// Dictionary.Add throws if this index is already active.
			activatedGridItems.Add(index, item);
			repositionNow = true;
		}
		else
		{
			cachedGridItems.Add(item);
		}
		
		return item;
	}

	/// <summary>
	/// Pools the active item at index and drops its key; returns null when no item holds that
	/// index.
	/// </summary>
	private UIGridItem DeleteGridItem(int index, bool doActivate = true)
	{
		UIGridItem item = null;

		if (activatedGridItems.ContainsKey(index))
		{
			item = DeleteGridItem(activatedGridItems[index], doActivate);
			activatedGridItems.Remove(index);
		}

		return item;
	}

	/// <summary>
	/// Returns null for an item already pooled so it is never queued twice; otherwise marks it with
	/// index -1, optionally hides it and appends it to the pool.
	/// </summary>
	private UIGridItem DeleteGridItem(UIGridItem gridItem, bool doActivate = true)
	{
		if (cachedGridItems.Contains(gridItem))
		{
			return null;
		}
		
		// Invalid.
		gridItem.index = -1;
		
		if (doActivate)
		{
			NGUITools.SetActiveSelf(gridItem.gameObject, false);
		}
		
		cachedGridItems.Add(gridItem);
		return gridItem;
	}
}
