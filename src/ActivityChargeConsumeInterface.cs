/*
 * Page that lists the reward rows of one charge or consume activity. Another page dispatches
 * "Activate.Content" with an "activity" type. ActivateContent then loads that type's
 * ChargeConsumeData array and sizes the grid to it, and the grid calls OnFillGridItem for each
 * index to hand each row its element. The array is passed to GeneralUtils.Destroy when the page
 * hides.
 */
using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.DataCommunication;
using Game.Context.Friend;

public class ActivityChargeConsumeInterface : InterfacePage
{
    public UIScrollViewEx scrollView;
    public UIGridEx itemGrid;

    /// <summary>
    /// Holds the rows of the activity currently shown; grid index i maps to element i.
    /// </summary>
    private ChargeConsumeData[] currentDataSet;

    #region InterfacePage

    protected override void BeforeStart()
    {
        base.BeforeStart();

        itemGrid._GridItemPrefab = "GUI/Widget/ActivityChargeConsumeGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;

        RegisterEventHandler("Activate.Content", ActivateContent);
    }

    public override void OnHideInterface()
    {
        GeneralUtils.Destroy(ref currentDataSet);
        base.OnHideInterface();
    }
    #endregion

    private void ActivateContent(HashParameters parameters)
    {
        // A missing "activity" falls back to MAX, which the assert then rejects.
        ACTIVITY_TYPE activity = parameters.Get<ACTIVITY_TYPE>("activity", ACTIVITY_TYPE.MAX);
        GeneralUtils.Assert(activity != ACTIVITY_TYPE.MAX);
        currentDataSet = TSingleton<DataManager>._Get.GetChargeConsumeDataFromType((uint)activity);

        // When there is no data for the type, the method returns before the grid is created.
        if (currentDataSet == null)
            return;

        // This runs after currentDataSet is assigned because filling reads that array by grid
        // index.
        itemGrid.Create(scrollView, currentDataSet.Length);

        switch (activity)
        {
            case ACTIVITY_TYPE.CHARGE_REWARD:
                ActivateChargeReward();
                break;
            case ACTIVITY_TYPE.CONSUME_REWARD:
                ActivateConsumeReward();
                break;
        }
    }

    private void ActivateChargeReward()
    { }

    private void ActivateConsumeReward()
    { }


    private void OnFillGridItem(UIGridItem gridItem)
    {
        ActivityChargeConsumeGridItem component = gridItem.GetComponent<ActivityChargeConsumeGridItem>();
        component.SetItem(ref currentDataSet[gridItem.index]);
    }
}
