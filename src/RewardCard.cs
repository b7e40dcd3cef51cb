/*
 * Plays the reveal animation of one reward card. ShowCard starts ShowRoutine after a delay. The
 * cover then fades out over 0.5 s, the two content faces start spinning 0.3 s apart, and 1.0 s
 * after the second face starts, it is hidden and the first face shows actualActor.
 * ShowCardImmediately skips to that same end state. While they spin, the faces read actorSource
 * and rewardCardType from this card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using Game.Extension;

public class RewardCard : MonoExtension
{
    public UISprite cover = null;

    public RewardCardContent[] cardContents = null;

    public REWARD_CARD_TYPE rewardCardType = REWARD_CARD_TYPE.HERO;

    public List<ActorData> actorSource = null;

    public List<EquipData> equipmentSource = null;

    [System.NonSerialized]
    public ActorData actualActor;

    protected override void OnRelease()
    {
        this.actorSource = null;
        this.equipmentSource = null;

        base.OnRelease();
    }

    public void ShowCard(float delay)
    {
        base.StartCoroutine("ShowRoutine", delay);
    }

    public void ShowCardImmediately()
    {
        // The coroutine was started by name, so it can only be stopped by name.
        base.StopCoroutine("ShowRoutine");

        cover.alpha = 0.0f;
        NGUITools.SetActiveSelf(cardContents[1]._CachedGameObject, false);

        cardContents[0].SetActorImmediately(ref actualActor);
    }

    private IEnumerator ShowRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        Interface.AddEffect<TweenAlphaEffect>(cover.cachedGameObject, true, null, delegate(object obj)
        {
            TweenAlphaEffect effect = obj as TweenAlphaEffect;
            effect._LastTime = 0.5f;
            effect._EaseType = iTween.EaseType.linear;
            effect._AlphaFrom = 1.0f;
            effect._AlphaTo = 0.0f;
        });

        cardContents[0].StartRotation(1.0f);
        yield return new WaitForSeconds(0.3f);

        cardContents[1].StartRotation(1.0f);
        yield return new WaitForSeconds(1.0f);

        NGUITools.SetActiveSelf(cardContents[1]._CachedGameObject, false);
        cardContents[0].SetActor(ref actualActor);
    }
}
