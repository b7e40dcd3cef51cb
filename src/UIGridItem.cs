/*
 * One recyclable cell of a UIGridEx: the grid sets index and _ItemGrid, callers keep their data in
 * userData, and selection toggles _ItemSelectedObject and raises _OnSelect. The private handlers
 * forward select, deselect and remove to the owning grid or the callbacks, finding the grid among
 * the parents when unset.
 */
using System;
using UnityEngine;
using Action = System.Action;

#pragma warning disable 0109

/// <summary>
/// UIGrid item.
/// </summary>
public class UIGridItem : MonoBehaviour 
{
	public object userData; // Store user data.
	public int index; // Gird item index.

	public Action<object> _OnSelect;
	public Action<object> _OnRemove;

	public GameObject _ItemSelectedObject;

	public UIGridEx _ItemGrid;

	public void SetSelected(bool selected)
	{
		if (selected && null != _OnSelect)
		{
			_OnSelect(userData);
		}

		if (null != _ItemSelectedObject)
		{
			_ItemSelectedObject.SetActive(selected);
		}
	}

	// Item select listener.
	private void OnSelectItem()
	{
		if (null == _ItemGrid)
		{
			_ItemGrid = NGUITools.FindInParents<UIGridEx>(transform);
		}
		
		Game.Extension.Utils.GeneralUtils.Assert(null != _ItemGrid);
		_ItemGrid.NotifyItemSelected(index);
	}
	
	/// <summary>
	/// Clears the callback's data with null and tells the grid that no index is selected.
	/// </summary>
	private void OnDeselectItem()
	{
		if (null == _ItemGrid)
		{
			_ItemGrid = NGUITools.FindInParents<UIGridEx>(transform);
		}

		Game.Extension.Utils.GeneralUtils.Assert(null != _ItemGrid);

		if (null != _OnSelect)
		{
			_OnSelect(null);
		}
		
		_ItemGrid.NotifyItemSelected(-1);
	}
	
	// Item remove listener
	private void OnRemoveItem()
	{
		if (null != _OnRemove)
		{
			_OnRemove(userData);
		}
	}
}
