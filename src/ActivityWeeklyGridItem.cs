/*
 * Grid cell that shows one weekly activity's description and its time slot.
 */
using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Extension;

public class ActivityWeeklyGridItem : MonoExtension
{
    public UILabel descLabel;
    public UILabel timeLabel;

    public void SetItem(int index, uint activityID)
    {
        // An ID of 0 hides both labels, but the lookup and the text updates below still run.
        NGUITools.SetActiveSelf(descLabel.cachedGameObject, activityID != 0);
        NGUITools.SetActiveSelf(timeLabel.cachedGameObject, activityID != 0);

        ActivityData activityData = TSingleton<DataManager>._Get.GetActivityData(activityID);
        GameLayerInterface.SetLabelText(descLabel, activityData.desc);
        // The time key gets the one-based index as a suffix; for example, index 0 reads
        // "UI_ACTIVITY_WEEKLY_TIME1".
        GameLayerInterface.SetLabelText(timeLabel, Localization.Localize("UI_ACTIVITY_WEEKLY_TIME" + (index + 1).ToString()));
    }
}
