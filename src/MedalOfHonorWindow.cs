/*
 * Sets up a scroll grid in BeforeStart that uses the MedalOfHonorGridItem prefab. It creates three
 * rows each time the window is shown, and the fill callback leaves each row as the prefab built
 * it.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class MedalOfHonorWindow : InterfaceWindow
{
	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;

	protected override void BeforeStart()
	{
		base.BeforeStart();
		itemGrid._GridItemPrefab = "GUI/Widget/MedalOfHonorGridItem";
		itemGrid._OnFillGridItem = OnFillGridItem;
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		itemGrid.Create(scrollView, 3);
	}

	private void OnFillGridItem(UIGridItem gridItem)
	{

	}
}
