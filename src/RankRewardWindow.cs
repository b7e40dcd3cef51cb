using UnityEngine;
using Game.Context;
using Game.Extension;

/// <summary>
/// Fields for the player's rank and join rewards; Translate adds nothing to the base handling yet.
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
    }
}
