/*
 * Grid cell that shows one activity's banner image, downloaded from the activity URL.
 */
using UnityEngine;

using Game.Context;
using Game.Data;
using Game.Extension.Utils;

public class ActivityGridItem : MonoExtension
{
    public WWWTexture activityTexture;

    #region MonoExtension
    protected override void OnRelease()
    {
        GeneralUtils.Destroy(ref activityTexture);
        base.OnRelease();
    }
    #endregion

    public void SetActivity(ActivityData activityData)
    {
        // The file name is the type padded to three digits; for example, type 7 gives "007.jpg".
        // It is appended to the base URL from AppManager.
        string textureUrl = string.Format("{0:D3}.jpg", activityData.type);
        activityTexture.LoadTexture(GlobalMonoSingleton<AppManager>._Get.GetActivityUrl() + textureUrl);
    }
}
