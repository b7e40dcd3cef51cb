/*
 * Page that shows the weekly activities for the chosen day tab. Before each show, it loads the
 * WeeklyData array for week 0. Picking a tab selects that day's entry and sizes the grid to its
 * activity list, and OnFillGridItem passes each activity ID to a cell. Both fields are passed to
 * GeneralUtils.Destroy on hide.
 */
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class ActivityWeeklyInterface : InterfacePage
{
    public UIGridEx itemGrid;
    public UIScrollViewEx scrollView;
    public UITabItem[] tabItems;


    WeeklyData[] weeklyDataSet;
    WeeklyData currentData;

    #region InterfacePage

    protected override void BeforeStart()
    {
        base.BeforeStart();
        itemGrid._GridItemPrefab = "GUI/Widget/ActivityWeeklyGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;

        for (int i = 0; i < tabItems.Length; ++i)
        {
            // The tab index is boxed as a byte because OnSelectDay unboxes it with (byte); a boxed
            // int would fail that cast.
            tabItems[i].userData = (byte)i;
            tabItems[i]._OnTabSelected = OnSelectDay;
        }
    }

    public override void OnPrepareShowInterface()
    {
        base.OnPrepareShowInterface();
        UpdateWeeklyItemList(0);
    }

    public override void OnHideInterface()
    {
        GeneralUtils.Destroy(ref weeklyDataSet);
        GeneralUtils.Destroy(ref currentData);
        base.OnHideInterface();
    }
    #endregion

    private void OnSelectDay(object val)
    {
        byte index = (byte)val;
        UpdateWeeklyDayItemList(index);
    }

    private void OnFillGridItem(UIGridItem gridItem)
    {
        ActivityWeeklyGridItem component = gridItem.GetComponent<ActivityWeeklyGridItem>();
        component.SetItem(gridItem.index, currentData.weeklyActivity[gridItem.index]);
    }

    private void UpdateWeeklyItemList(byte weekID)
    {
        GeneralUtils.Destroy(ref weeklyDataSet);
        weeklyDataSet = TSingleton<DataManager>._Get.GetWeeklyDataFromWeek(weekID);
    }

    private void UpdateWeeklyDayItemList(byte day)
    {
        // A day with no entry, meaning no data set or a tab past the end of the array, empties the
        // grid instead of showing old rows.
        if (weeklyDataSet == null || weeklyDataSet.Length <= day)
        {
            itemGrid.Recycle();
        }
        else
        {
            currentData = weeklyDataSet[day];
            // currentData is set before Create because filling reads its weeklyActivity list by
            // cell index.
            itemGrid.Create(scrollView, currentData.weeklyActivity.Count);
        }
    }
}
