using UnityEngine;
using System.Collections;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// The claimed ranking reward: the player's rank and joins, and the first prize of each (the
/// reply's RPID and JPID) with its count and sprite.
/// </summary>
public class RankRewardWindow : InterfaceWindow
{
    public UILabel myRankLabel = null;
    public UILabel myRankRewardCountLabel = null;
    public UISprite myRankRewardTypeSprite = null;
    public UILabel myJoinCountLabel = null;
    public UILabel myJoinRewardCountLabel = null;
    public UISprite myJoinRewradTypeSprite = null;

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        Hashtable content = parameters.Get<Hashtable>("content", null);
        GeneralUtils.Assert(content != null);
        GameLayerInterface.SetLabelText(myRankLabel, HashParameters.Get<uint>(content, "MyPostion", 0).ToString());
        GameLayerInterface.SetLabelText(myJoinCountLabel, HashParameters.Get<byte>(content, "LastJionRNum", 0).ToString());
        SetPrize(HashParameters.Get<ArrayList>(content, "RPID", null), myRankRewardCountLabel, myRankRewardTypeSprite);
        SetPrize(HashParameters.Get<ArrayList>(content, "JPID", null), myJoinRewardCountLabel, myJoinRewradTypeSprite);
    }

    /// <summary>
    /// The first booty of the first prize; nothing shown without a prize.
    /// </summary>
    private void SetPrize(ArrayList prizeIDs, UILabel countLabel, UISprite sprite)
    {
        bool hasPrize = null != prizeIDs && prizeIDs.Count > 0;
        NGUITools.SetActiveSelf(countLabel.cachedGameObject, hasPrize);
        NGUITools.SetActiveSelf(sprite.cachedGameObject, hasPrize);
        if (!hasPrize)
            return;

        PrizeData prizeData = TSingleton<DataManager>._Get.GetPrizeData(HashParameters.Get<uint>(prizeIDs, 0, 0));
        GameLayerInterface.SetLabelText(countLabel, string.Format("x{0}", prizeData.bootyNum1[0]));
        ChallengeRewardGridItem.SetPrizeItemSprite(0, sprite, ref prizeData);
    }
}
