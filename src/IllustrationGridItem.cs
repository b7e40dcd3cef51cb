/*
 * Shows one hero in the illustration grid, using the actor data and the player's records in
 * FriendManager's user data.
 */
using UnityEngine;
using Game.Context;
using Game.Extension.Utils;
using Game.Extension;
using Game.Context.Friend;
using Game.Data;
using Game.Context.Item;

/// <summary>
/// 图鉴中的项
/// </summary>
public class IllustrationGridItem : MonoExtension
{
    #region MonoBehaviour
    public UISprite characterSprite;
    public UISprite qualitySprite;

    public GameObject maskObject;
    public GameObject maxLevelObject;

    public ImageGrouper gradeGrouper;

    public UILabel progressLabel;
    #endregion

	public void SetActor(ActorData actor)
    {
		// A non-positive RolePID hides the whole cell and skips the rest.
		if (actor.RolePID <= 0)
		{
			_CachedGameObject.SetActive(false);
			return;
		}

		_CachedGameObject.SetActive(true);

		UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

		// The quality value is passed as the count of enabled grade images.
		gradeGrouper.SetEnabledCount(actor.RoleQuality);

		FragmentDataBase fagdata = userData._MyFragments.GetFragment(FRAGMENT_TYPE.HERO, actor.RolePID);
		// The progress label, such as 3/10 for three of ten fragments, shows only when the player
		// has a fragment entry for this hero.
		NGUITools.SetActiveSelf(progressLabel.cachedGameObject, (null != fagdata));
		if (null != fagdata)
		{
			GameLayerInterface.SetLabelText(progressLabel, string.Format("{0}/{1}", fagdata._Count, fagdata._NeedCount));
		}

		// The mask covers heroes the player neither has nor had.
		NGUITools.SetActiveSelf(maskObject, !userData.ContainsOrHadHero(actor.RolePID));

		NGUITools.SetActiveSelf(maxLevelObject, userData.ReachesMaxLevel(actor.RolePID));

        Interface.ChangeSprite(characterSprite, actor.RoleUIAtlas, actor.RoleUISprite);
		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actor.RoleQuality);
	}

}
