/*
 * Floating marker for a dropped item, kept over a world object: each late update it mirrors that
 * object's screen position onto the UI camera and hides its content when the object leaves the
 * view. On awake it starts a looping pulse on dropEffectSprite1 and a repeating flare animation.
 * BaseLevelInterface creates it and sets its camera, bind target, sprite and name; OnPickUpItem
 * sends PickUp.DropItem with itself so the level interface can delete it through the container.
 */
using System;
using UnityEngine;

public class DropItem : MonoExtension
{
    public UILabel nameLabel;
    public UISprite uiSprite;
    public UISprite dropEffectSprite1;
    public UISprite[] flareSprites;
    public GameObject contentObject;

    private Transform bindTarget;
    private Camera mainCamera;
    public Camera uiCamera;

    private bool isVisible;

    #region Override Monobehaviour

    protected override void OnAwake()
    {
        base.OnAwake();

        // Pulses the effect sprite's alpha between 1 and 0.2 and back, looping ping-pong for the
        // marker's whole life.
        Interface.AddEffect<TweenAlphaEffect>(this.dropEffectSprite1.cachedGameObject, true, null,
                                         obj =>
                                             {
                                                 var alphaEffect = (TweenAlphaEffect)obj;
                                                 alphaEffect._AlphaFrom = 1.0f;
                                                 alphaEffect._AlphaTo = 0.2f;
                                                 alphaEffect._Loop = true;
                                                 alphaEffect._LoopType = "pingPong";
                                             });

        this.StartFlare();
    }

    protected override void OnStart()
    {
        base.OnStart();

        this.mainCamera = GlobalMonoSingleton<CameraManager>._Get._CurrentCamera;
    }

    protected override void OnLateUpdate()
    {
        // Same projection as CombatHUD, but always clipped to the viewport, with no option to show
        // off-screen targets.
        var pos = this.mainCamera.WorldToViewportPoint(this.bindTarget.position);
        var isVisible = (this.mainCamera.isOrthoGraphic || pos.z > 0) &&
                        (pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1);

        // contentObject is toggled only when visibility changes, so an unchanged frame makes no
        // activation call.
        if (this.isVisible != isVisible)
        {
            this.isVisible = isVisible;
            NGUITools.SetActiveSelf(this.contentObject, isVisible);
        }

        if (isVisible && null != this.uiCamera)
        {
            // Same placement as CombatHUD: the UI camera point, with local x and y floored to
            // whole units and z set to 0.
            this._CachedTransform.position = this.uiCamera.ViewportToWorldPoint(pos);
            pos = this._CachedTransform.localPosition;
            pos.x = (float)Mathf.FloorToInt(pos.x);
            pos.y = (float)Mathf.FloorToInt(pos.y);
            pos.z = 0.0f;
            this._CachedTransform.localPosition = pos;
        }
    }

    #endregion

    /// <summary>
    /// Destroys the bound world object, not this marker.
    /// </summary>
    public void Delete()
    {
        if (null != this.bindTarget)
            Destroy(this.bindTarget.gameObject);
    }

    public void SetBindTarget(Transform bindTarget)
    {
        this.bindTarget = bindTarget;
    }

    public void SetName(string name)
    {
        this.nameLabel.text = name;
    }

    public void ChangeApperance(string atlasName, string spriteName)
    {
        Interface.ChangeSprite(this.uiSprite, atlasName, spriteName);
        // Resizes the collider so it matches the new sprite's size.
        this.uiSprite.ResizeCollider();
    }

    public void ChangeEffect1(string atlasName, string spriteName)
    {
        Interface.ChangeSprite(this.dropEffectSprite1, atlasName, spriteName);
    }

    public void ChangeFlare(string atlasName, string spriteName)
    {
        for (var i = 0; i < this.flareSprites.Length; ++i)
            Interface.ChangeSprite(this.flareSprites[i], atlasName, spriteName);
    }

    /// <summary>
    /// Sends every flare sprite upward from a random x between -25 and 25; the animation restarts
    /// when the last sprite in the array finishes.
    /// </summary>
    private void StartFlare()
    {
        var maxY = 50.0f;

        for (var i = 0; i < this.flareSprites.Length; ++i)
        {
            var startPos = new Vector3(UnityEngine.Random.Range(-25.0f, 25.0f), 0.0f, 0.0f);
            // The rise is between 35 and 50 units; with a time of 0.8 / 50 * height, 40 units take
            // 0.64 seconds, so every flare moves at the same speed.
            var toPos = startPos + Vector3.up * UnityEngine.Random.Range(35.0f, 50.0f);
            Interface.AddEffect<TweenMoveShowEffect>(this.flareSprites[i].cachedGameObject, true, obj =>
                                                                                         {
                                                                                             var showEffect =
                                                                                                 (TweenMoveShowEffect)
                                                                                                     obj;
                                                                                             // Each flare hides itself when its move ends.
                                                                                             NGUITools
                                                                                                 .SetActiveSelf
                                                                                                 (showEffect
                                                                                                          ._CachedGameObject,
                                                                                                  false);

                                                                                             // Only the last sprite's completion restarts the
                                                                                             // cycle, and it does so whether or not the others
                                                                                             // have finished.
                                                                                             if (showEffect
                                                                                                     ._CachedGameObject
                                                                                                 ==
                                                                                                 this.flareSprites[
                                                                                                                   this
                                                                                                                       .flareSprites
                                                                                                                       .Length -
                                                                                                                   1]
                                                                                                     .cachedGameObject)
                                                                                                 this.StartFlare();
                                                                                         },
                                                (obj =>
                                                    {
                                                        var showEffect = (TweenMoveShowEffect)obj;
                                                        showEffect._MoveFrom = startPos;
                                                        showEffect._MoveTo = toPos;
                                                        showEffect._LastTime = 0.8f / maxY * toPos.y;
                                                    }));
        }
    }

    #region Event Processing

    private void OnPickUpItem()
    {
        // Hands this marker to BaseLevelInterface.PickUpDropItem, which deletes it through the
        // container.
        InterfaceManager.DispatchEvent("PickUp.DropItem", HashParameters.Build("dropItem", this, "userData", 0));
    }

    #endregion
}
