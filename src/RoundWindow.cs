/*
 * Round announcement banner. Translate stores the round number and onComplete action before
 * showing. OnShowInterface slides the sprite and number label in from opposite sides, holds, and
 * slides them out across. It then fires the action and hides itself.
 */
using UnityEngine;
using System;
using Game.Extension.Utils;
using Game.Extension;

public class RoundWindow : InterfaceWindow
{
	public UISprite roundSprite;
	public UILabel roundNumberLabel;
    public UILabel roundLabel;

    private Action onRoundFinished;
    private int round;
	
	public override void Translate(HashParameters parameters)
	{
        // Both fields are read again when the animation ends, so a later Translate changes what is
        // shown and called.
        onRoundFinished = parameters.Get<Action>("onComplete");
        round = parameters.Get<int>("round", 0);
		roundNumberLabel.text = round.ToString();
	}
	
	public override void OnShowInterface()
	{
		base.OnShowInterface ();
		Vector3 from = new Vector3(-645, 0, 0);
		Vector3 to = new Vector3(645, 0, 0);
		
		// The number label rests at y=-115, so its path runs along that row: 564 to 0, then 0 to
		// -564.
		Vector3 from2 = new Vector3(564, -115f, 0);
		Vector3 to2 = new Vector3(-564, -115f, 0);

        System.Action<object> moveOutParameters1 = delegate(object obj)
        {
            TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
            effect._MoveFrom = Vector3.zero;
            effect._MoveTo = to;
            effect._LastTime = 0.2f;
            effect._DelayTime = 0.5f;
        };

        System.Action<object> moveOutParameters2 = delegate(object obj)
        {
            TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
            effect._MoveFrom = Vector3.zero + Vector3.down * 115f;
            effect._MoveTo = to2;
            effect._LastTime = 0.2f;
            effect._DelayTime = 0.5f;
        };

        // Attached only to the number label's exit. That exit starts at the same time as the
        // sprite's, with the same 0.5 s delay and 0.2 s length, so both finish together.
        System.Action<object> effectFinished = delegate(object obj)
        {
            GameLayerInterface.SetLabelText(roundLabel, round.ToString());
            GeneralUtils.Invoke(ref onRoundFinished, true);
            Show(false);
        };

        System.Action<object> windowAnimationIn = delegate(object obj)
        {
            Interface.AddEffect<TweenMoveShowEffect>(roundSprite.cachedGameObject, true, null, moveOutParameters1);
            Interface.AddEffect<TweenMoveShowEffect>(roundNumberLabel.cachedGameObject, true, effectFinished, moveOutParameters2);
        };

        System.Action<object> openParameters = delegate(object obj)
        {
            TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
            effect._MoveFrom = from;
            effect._MoveTo = Vector3.zero;
            effect._LastTime = 0.3f;
        };

        System.Action<object> openParameters2 = delegate(object obj)
        {
            TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
			effect._MoveFrom = from2;
			effect._MoveTo = Vector3.zero + Vector3.down * 115f;
			effect._LastTime = 0.3f;
        };

        // Only the sprite's 0.3 s entrance carries a callback, and it starts both exits. Timeline:
        // in by 0.3 s, out from 0.8 s, done at 1.0 s.
        Interface.AddEffect<TweenMoveShowEffect>(roundSprite.cachedGameObject, true, windowAnimationIn, openParameters);
        Interface.AddEffect<TweenMoveShowEffect>(roundNumberLabel.cachedGameObject, true, null, openParameters2);
	}
}
