/*
 * Bless ranking window and its row component. The window only wires its grid to the row prefab and
 * to a fill callback.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension.Utils;
/// <summary>
/// 祈福排行榜Grid项
/// </summary>
public class ActivityBlessRankGridItem : MonoExtension
{
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel blessCountLabel;
    public UILabel blessRewardLabel;
}

/// <summary>
/// 祈福排行榜界面
/// </summary>
public class ActivityBlessRankWindow : InterfaceWindow
{
	public UILabel myRankLabel;
	public UILabel blessCountLabel;
	public UILabel rewardLabel;
	public UILabel remainingTimeLabel;
	public UISprite rewardSprite;

	public UnityEngine.GameObject receiveObject;

	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;

    protected override void BeforeStart()
    {
        base.BeforeStart();

		// Set in BeforeStart so the prefab path and fill callback are in place before any Create
		// call on this grid.
		itemGrid._GridItemPrefab = "GUI/Widget/ActivityBlessRankGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
	}

	private void OnFillGridItem(UIGridItem gridItem)
	{
	}
}
