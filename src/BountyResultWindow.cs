/*
 * Shows the bounty completion window: Translate stores an optional onComplete callback,
 * OnShowInterface pauses game time and plays a chained reveal animation, and OnContinueGame runs
 * the callback and hides the window; OnHideInterface resumes time. The reveal is nested effect
 * callbacks: the background scales in, a delay passes, the complete object scales down from three
 * times its size, a white screen flash fades out, the complete object shakes, and only then is
 * functionObject switched on. In each Interface.AddEffect call the third argument runs when that
 * effect ends and the fourth sets the effect's fields.
 */
using System;
using Game.Context;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

public class BountyResultWindow : InterfaceWindow
{
    public GameObject backgroundObject;
    public GameObject completeObject;
    public GameObject functionObject;

    /// <summary>
    /// Optional callback taken from the "onComplete" parameter; it defaults to null and is invoked
    /// from OnContinueGame.
    /// </summary>
    private Action onComplete;

    #region Overide Interface Behaviour

    public override void Translate(HashParameters parameters)
    {
        base.Translate(parameters);

        // Must be read here, before the window is shown, since OnContinueGame relies on it.
        this.onComplete = parameters.Get<Action>("onComplete", null);
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // Game time stays paused for as long as the window is shown; OnHideInterface does the
        // matching PauseTime(false).
        TSingleton<CoreContext>._Get.PauseTime(true);

        var audioClip = UnityUtils.Load<AudioClip>("Audio/SFX/BeComplete");
        GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, audioClip);

        // Both objects start hidden so that only the background is visible at first; the chain
        // below brings them back one at a time.
        NGUITools.SetActiveSelf(this.completeObject, false);
        NGUITools.SetActiveSelf(this.functionObject, false);

        // Step one: the background scales in, set at the bottom to 0.2 seconds with easeInCubic,
        // and when it ends the next step is scheduled.
        Interface.AddEffect<TweenScaleShowEffect>(this.backgroundObject, true, obj =>
        {
            // DelayAction with the argument 2 holds back the complete object for that span after
            // the background has appeared.
            this.DelayAction(() =>
            {
                // Step two: the complete object scales from (3, 3, 1) down to normal size; its
                // settings are in the configure lambda below.
                Interface.AddEffect<TweenScaleShowEffect>(this.completeObject, true, obj1 =>
                {
                    // Step three: a ColorFlash screen effect, white, 0.1 seconds, alpha from 1 to
                    // 0; its onEffectEnd callback starts the shake.
                    GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(
                                                                               HashParameters.Build(
                                                                                                    "effect",
                                                                                                    "ColorFlash",
                                                                                                    "time",
                                                                                                    0.1f,
                                                                                                    "color",
                                                                                                    Color.white,
                                                                                                    "startAlpha",
                                                                                                    1.0f,
                                                                                                    "endAlpha",
                                                                                                    0.0f,
                                                                                                    "onEffectEnd",
                                                                                                    (Action<object>)(
                                                                                                                     what =>
                                                                                                                     {
                                                                                                                         // Step four: a shake on the complete object, set up
                                                                                                                         // by the second lambda; when it ends, the last step
                                                                                                                         // runs.
                                                                                                                         Interface
                                                                                                                             .AddEffect
                                                                                                                             <
                                                                                                                                 TweenShakeShowEffect
                                                                                                                             >
                                                                                                                             (
                                                                                                                              this
                                                                                                                                 .completeObject,
                                                                                                                              true,
                                                                                                                              obj2 =>
                                                                                                                              {
                                                                                                                                  // Last step: functionObject is switched on only
                                                                                                                                  // after every earlier effect has finished.
                                                                                                                                  NGUITools
                                                                                                                                      .
                                                                                                                                      SetActiveSelf
                                                                                                                                      (
                                                                                                                                       this
                                                                                                                                           .
                                                                                                                                           functionObject,
                                                                                                                                       true);
                                                                                                                              },
                                                                                              obj2 =>
                                                                                              {
                                                                                                  // Configures the shake: _ShakeAmount of (0, 0, 10)
                                                                                                  // over 0.1 seconds with easeOutCubic.
                                                                                                  var shakeEffect
                                                                                                      =
                                                                                                      (TweenShakeShowEffect)
                                                                                                          obj2;
                                                                                                  shakeEffect
                                                                                                      .
                                                                                                      _ShakeAmount
                                                                                                      =
                                                                                                      new Vector3
                                                                                                          (0.0f,
                                                                                                           0.0f,
                                                                                                           10);
                                                                                                  shakeEffect
                                                                                                      .
                                                                                                      _LastTime
                                                                                                      =
                                                                                                      0.1f;
                                                                                                  shakeEffect
                                                                                                      .
                                                                                                      _EaseType
                                                                                                      =
                                                                                                      iTween
                                                                                                          .EaseType
                                                                                                          .easeOutCubic;
                                                                                              });
                                                                                     })));
                }, (obj1 =>
                    {
                        // Settings for step two: the object starts at three times its size in x
                        // and y and settles to Vector3.one.
                        var showEffect = (TweenScaleShowEffect)obj1;
                        showEffect._TweenFrom = new Vector3(3.0f, 3.0f, 1.0f);
                        showEffect._TweenTo   = Vector3.one;
                        // The scale-down takes 0.15 seconds and ends just before the 0.1-second
                        // flash starts.
                        showEffect._LastTime  = 0.15f;
                        showEffect._EaseType  = iTween.EaseType.easeInCirc;
                    }));
            }, 2);
        }, (obj =>
            {
                // Settings for step one: the default scale path of TweenScaleShowEffect over 0.2
                // seconds.
                var showEffect = (TweenScaleShowEffect)obj;
                showEffect._LastTime = 0.2f;
                showEffect._EaseType = iTween.EaseType.easeInCubic;
            }));
    }

    public override void OnHideInterface()
    {
        // Resumes time before base hiding runs, undoing the pause from OnShowInterface.
        TSingleton<CoreContext>._Get.PauseTime(false);

        base.OnHideInterface();
    }

    #endregion

    #region Event Processing

    /// <summary>
    /// Runs the stored callback first, then asks InterfaceManager to hide this window.
    /// </summary>
    public void OnContinueGame()
    {
        GeneralUtils.Invoke(ref this.onComplete);
        InterfaceManager.ShowInterface(this, false);
    }

    #endregion
}
