/*
 * Carousel page of activities. On each show it rebuilds the list from fixed placeholder entries
 * plus the DataManager activities that ActivityManager reports as opened. It then creates one grid
 * cell per entry and recenters, which updates the "current/total" label. Selecting a cell opens
 * the page for that activity's type, and for charge and consume types it also sends
 * "Activate.Content".
 */
using System.Collections.Generic;

using Game.Context;
using Game.Context.Activity;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

public class ActivityInterface : InterfacePage
{
    public UIGridEx itemGrid;
    public UIScrollViewEx scrollView;

    public UILabel activityCountLabel;

    /// <summary>
    /// Holds the entries behind the grid; cell i shows activities[i]. The fill and select callbacks
    /// both index into this list.
    /// </summary>
    private List<ActivityData> activities;
    private UICenterOnChild centerOnChild;

    #region InterfacePage

    protected override void BeforeStart()
    {
        base.BeforeStart();

        activities = new List<ActivityData>();

        itemGrid._GridItemPrefab = "GUI/Widget/ActivityGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;

        centerOnChild = itemGrid.GetComponent<UICenterOnChild>();
        centerOnChild.onFinished = OnCenterFinished;
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // The list is recreated when null, as after OnHideInterface passes it to
        // GeneralUtils.Destroy. Otherwise it is cleared, so a repeat show starts empty.
        if (activities == null)
            activities = new List<ActivityData>();
        activities.Clear();
        ActivityData[] datas = TSingleton<DataManager>._Get.GetActivityList();
        #region Hide Stub
        // Placeholder entries come first. Each integer from 11 through 14, except the PRECHARGE
        // and BLESSING values, becomes an ActivityData with ID 0 and that type. These entries are
        // listed ahead of the data-driven ones.
        for (int i = 11; i <= 14; i++)
        {
            if (i == (int)ACTIVITY_TYPE.PRECHARGE)
                continue;

            if (i == (int)ACTIVITY_TYPE.BLESSING)
                continue;

            ActivityData activityData = new ActivityData();
            activityData.ID = 0;
            activityData.type = (uint)i;

            activities.Add(activityData);
        }
        #endregion
        if (datas != null)
        {
            for (int i = 0; i < datas.Length; ++i)
            {
                // Only activities whose ID ActivityManager reports as opened are added.
                if (!TSingleton<ActivityManager>._Get.IsActivityOpened(datas[i].ID))
                    continue;
                activities.Add(datas[i]);
            }
        }

        itemGrid.Create(scrollView, activities.Count);
        //重置一下中间项 会触发OnCenterFinished事件
        centerOnChild.Recenter();
    }

    public override void OnHideInterface()
    {
        GeneralUtils.Destroy(ref activities);
        base.OnHideInterface();
    }
    #endregion

    private void OnFillGridItem(UIGridItem gridItem)
    {
        // The cell index is stored as a boxed int, which matches the (int) unboxing in
        // OnSelectActivity that maps the selection back to activities[index].
        gridItem._OnSelect = OnSelectActivity;
        gridItem.userData = gridItem.index;

        ActivityGridItem component = gridItem.GetComponent<ActivityGridItem>();
        component.SetActivity(activities[gridItem.index]);
    }

    private void OnCenterFinished()
    {
        // If no cell is centered, for example when the list is empty, the counter label is left
        // unchanged.
        if (null == centerOnChild.centeredObject)
            return;

        UIGridItem index = centerOnChild.centeredObject.GetComponent<UIGridItem>();
        // The counter is one-based; for example, the second of five cells shows "2/5".
        GameLayerInterface.SetLabelText(activityCountLabel, string.Format("{0}/{1}", index.index + 1, activities.Count));
    }

    #region Messages
    private void OnSelectActivity(object obj)
    {
        int index = (int)obj;

        // Type values not listed in this switch do nothing when selected.
        switch ((ACTIVITY_TYPE)activities[index].type)
        {

            case ACTIVITY_TYPE.CHARGE_REWARD:
                // Charge and consume share one page; the event that follows tells it which data
                // set to load.
                InterfaceManager.ToggleInterface<ActivityChargeConsumeInterface>(true);
                InterfaceManager.DispatchEvent("Activate.Content",
                    HashParameters.Build("activity", ACTIVITY_TYPE.CHARGE_REWARD));
                break;
            case ACTIVITY_TYPE.PRECHARGE:
                InterfaceManager.ToggleInterface<ShopInterface>(true);
                InterfaceManager.DispatchEvent("Activate.Shop",
                    HashParameters.Build("category", SHOP_ITEM_CATEGORY.DIAMOND));
                break;
            case ACTIVITY_TYPE.CONSUME_REWARD:
                InterfaceManager.ToggleInterface<ActivityChargeConsumeInterface>(true);
                InterfaceManager.DispatchEvent("Activate.Content",
                    HashParameters.Build("activity", ACTIVITY_TYPE.CONSUME_REWARD));
                break;
            case ACTIVITY_TYPE.BLESSING:
                InterfaceManager.ToggleInterface<ActivityBlessInterface>(true);
                break;
            case ACTIVITY_TYPE.WEEKLY:
                InterfaceManager.ToggleInterface<ActivityWeeklyInterface>(true);
                break;
            case ACTIVITY_TYPE.NEWPLAYER_PRESENT:
                InterfaceManager.ToggleInterface<ActivityNewPlayerInterface>(true);
                break;
        }
    }
    #endregion
}
