/*
 * Drives one face of a reward card. While the face spins, each new quarter turn shows a random
 * actor from the parent card's source; when it stops, it shows a fixed actor. StartRotation fades
 * the face in and starts RotationRoutine, which adds a RotationAnimation for rotationSeconds and
 * then resets the rotation, while OnUpdate watches the Y angle to swap actors. SetActorImmediately
 * ends all of this and sets stop, after which OnUpdate does nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;


public class RewardCardContent : MonoExtension
{
    public UISprite contentSprite = null;

    public UISprite qualitySprite = null;

    public UILabel nameLabel = null;

    public UISprite itemSprite = null;

    public ImageGrouper gradesGrouper = null;

    public RewardCard parentCard = null;

    /// <summary>
    /// -1 matches no quarter, so the first Update always fills the face.
    /// </summary>
    private int prevIndex = -1;

    private float rotationSeconds = 0.0f;

    private bool stop = false;

    protected override void OnAwake()
    {
        base.OnAwake();

        prevIndex = -1;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (stop)
            return;

        float yRotation = _CachedTransform.localRotation.eulerAngles.y;
        int intYRotation = Mathf.FloorToInt(yRotation);
        // The quarter of the turn the face is in, 0 to 3 because eulerAngles lies in [0, 360):
        // 95.7 degrees floors to 95, and 95 / 90 gives 1.
        int currentIndex = intYRotation / 90;
        if (prevIndex != currentIndex)
        {
            prevIndex = currentIndex;

            if (parentCard.rewardCardType == REWARD_CARD_TYPE.HERO)
            {
                ActorData randomActor = parentCard.actorSource[UnityEngine.Random.Range(0, parentCard.actorSource.Count)];
                SetActor(ref randomActor);
            }
        }
    }

    public void SetActor(ref ActorData actorData)
    {
        GameLayerInterface.SetLabelText(nameLabel, actorData.RoleName);
        this.gradesGrouper._SortByDepth = true;
        this.gradesGrouper.SetEnabledCount(actorData.RoleQuality);

        GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);

        Interface.ChangeSprite(itemSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
    }

    public void SetActorImmediately(ref ActorData actorData)
    {
        this.stop = true;
        this.SetActor(ref actorData);
        this.contentSprite.alpha = 1.0f;
        base.StopCoroutine("RotationRoutine");
        UnityUtils.RemoveComponents<RotationAnimation>(this._CachedGameObject, true);
        this._CachedTransform.localRotation = Quaternion.identity;
    }

    public void StartRotation(float rotationSeconds)
    {
        this.rotationSeconds = rotationSeconds;
        Interface.AddEffect<TweenAlphaEffect>(contentSprite.cachedGameObject, true, delegate(object obj1)
        {
            contentSprite.alpha = 1.0f;
        }, delegate(object obj2)
        {
            TweenAlphaEffect effect = obj2 as TweenAlphaEffect;
            effect._LastTime = 0.15f;
            effect._EaseType = iTween.EaseType.linear;
            effect._AlphaFrom = 0.0f;
            effect._AlphaTo = 1.0f;
        });

        base.StartCoroutine("RotationRoutine");
    }

    private IEnumerator RotationRoutine()
    {
        this.DoRotation();

        yield return new WaitForSeconds(this.rotationSeconds);

        // Resetting to identity puts the face in quarter 0, so no further swap happens until the
        // next spin, and a later SetActor stays shown.
        this._CachedTransform.localRotation = Quaternion.identity;

        UnityUtils.RemoveComponents<RotationAnimation>(_CachedGameObject);
    }

    private void DoRotation()
    {
        RotationAnimation rotationAnimation = UnityUtils.AddComponent<RotationAnimation>(this._CachedGameObject, false);
        rotationAnimation._RotationAxis = RotationAnimation.RotationAxis.Y_AXIS;
        // Four full turns over the rotation time: with 1 s this gives 1 * 360 * 4 = 1440 degrees
        // per second, so the face passes 16 quarter turns and swaps actor at each.
        rotationAnimation._RotationAnglePerSecond = (1 / rotationSeconds) * 360 * 4;
    }
}
