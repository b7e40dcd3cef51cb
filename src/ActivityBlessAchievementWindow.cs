/*
 * Shows the bless achievement list. Each time the window is shown it loads the achievement records
 * from DataManager and sizes a grid to their count. Each row is filled by handing the record at
 * that row's index to the row component, and the array is released again on hide.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// 祈福成就Grid项
/// </summary>
public class ActivityBlessAchievementGridItem : MonoExtension
{
	public WWWTexture blessTexture;
	public UILabel conditionLabel;
	public UISprite[] rewardSprites;
	public UILabel[] rewardCountLabels;

	/// <summary>
	/// Writes the localized condition text, then hides every reward sprite before SetRewardItem
	/// runs for that slot, so each slot starts hidden.
	/// </summary>
	public void SetItem(ref BlessAchievementData data)
	{
		GameLayerInterface.SetLabelText(conditionLabel,
			string.Format(Localization.Localize("UI_ACTIVITY_BLESS_CONDITION"), data.condition));

		for (int i = 0; i < rewardSprites.Length; i++)
		{
			NGUITools.SetActiveSelf(rewardSprites[i].cachedGameObject, false);
			SetRewardItem(i, ref data);
		}
	}

	private void SetRewardItem(int index, ref BlessAchievementData data)
	{
	}
}

/// <summary>
/// 祈福抽奖成就界面
/// </summary>
public class ActivityBlessAchievementWindow : InterfaceWindow
{
	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;

	private BlessAchievementData[] achievementDataSet;

	protected override void BeforeStart()
	{
		base.BeforeStart();

        itemGrid._GridItemPrefab = "GUI/Widget/ActivityBlessAchievementGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		achievementDataSet = TSingleton<DataManager>._Get.GetBlessAchievementDataList();
		if (achievementDataSet != null)
		{
			// With no data the grid is left untouched. Otherwise there is one item per record, and
			// OnFillGridItem relies on the item index matching the array position.
			itemGrid.Create(scrollView, achievementDataSet.Length);
		}
	}

	public override void OnHideInterface()
	{
		// The array is dropped on every hide and fetched again on the next show, so each opening
		// reads current data.
		GeneralUtils.Destroy<BlessAchievementData[]>(ref achievementDataSet);

		base.OnHideInterface();
	}

	private void OnFillGridItem(UIGridItem gridItem)
	{
        ActivityBlessAchievementGridItem achievementGridItem
            = gridItem.GetComponent<ActivityBlessAchievementGridItem>();
        achievementGridItem.SetItem(ref achievementDataSet[gridItem.index]);
	}
}
