/*
 * Overhead HUD for one combat actor: floating damage, recovery, coin and status text, an HP bar, a
 * name label and a timed warning sprite. Each late update projects bindTarget through the main
 * camera and hides the HUD when the target is missing, unused, under an inactive parent, behind
 * the camera or, with disableIfInvisible, outside the viewport. Otherwise it moves the HUD to the
 * matching point of uiCamera, snapped to whole local units. BaseLevelInterface creates it, binds
 * it to an actor's _HudNode and feeds it HP and text; Reset clears it back to an unbound, unused,
 * hidden state.
 */
using System;
using System.Collections;
using Game.Data;
using Game.Extension.Utils;
using UnityEngine;

public class CombatHUD : MonoExtension
{
    public HUDText hudText;
    public HUDText statusHUDText;
    public UISprite hpBar;
    public UILabel nameLabel;
    public UISprite discoverWarning;

    /// <summary>
    /// Must be true for the HUD to appear; Reset clears it, which keeps the HUD hidden on every
    /// late update.
    /// </summary>
    [HideInInspector]
    public bool isUsed;

    private Camera mainCamera;

    /// <summary>
    /// The last visibility applied, compared in OnLateUpdate so SetVisible runs only on a change.
    /// </summary>
    private bool isVisible;

    public Transform bindTarget;
    public Camera uiCamera;

    private bool isShowWarning;

    /// <summary>
    /// When false, a target in front of the camera shows even if it is outside the viewport
    /// rectangle.
    /// </summary>
    public bool disableIfInvisible = true;

    #region Override Monobehaviour

    protected override void OnStart()
    {
        // The main camera is cached once at start, so later camera switches are not picked up.
        this.mainCamera = GlobalMonoSingleton<CameraManager>._Get._CurrentCamera;
    }

    protected override void OnLateUpdate()
    {
        if (null == this.bindTarget || !this.isUsed || !this.bindTarget.parent.gameObject.activeSelf)
        {
            this.SetVisible(false);
            return;
        }

        var pos = this.mainCamera.WorldToViewportPoint(this.bindTarget.position);
        // Orthographic cameras skip the in-front test; a perspective camera needs z > 0, and with
        // clipping on, x and y must lie strictly inside 0 to 1.
        var isVisible = (this.mainCamera.isOrthoGraphic || pos.z > 0) &&
                        (!this.disableIfInvisible || (pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1));
        if (this.isVisible != isVisible)
            this.SetVisible(isVisible);
        if (isVisible && null != this.uiCamera)
        {
            // Places the HUD at the same viewport point on the UI camera, then floors local x and
            // y to whole units and zeroes z; (12.7, -3.2) becomes (12, -4).
            this._CachedTransform.position = this.uiCamera.ViewportToWorldPoint(pos);
            pos = this._CachedTransform.localPosition;
            pos.x = (float)Mathf.FloorToInt(pos.x);
            pos.y = (float)Mathf.FloorToInt(pos.y);
            pos.z = 0.0f;
            this._CachedTransform.localPosition = pos;
        }
    }

    #endregion

    public void SelectFont(string fontPath)
    {
        this.hudText.ambigiousFont = UnityUtils.Load<UIFont>(fontPath);
    }

    /// <summary>
    /// Clears HP, name, binding, the used flag, the warning state and any running warning fade,
    /// then hides the HUD.
    /// </summary>
    public void Reset()
    {
        this.SetHP(1.0f);
        this.ShowName(string.Empty);
        this.bindTarget = null;
        this.isShowWarning = false;
        this.isUsed = false;
        NGUITools.SetActive(this.discoverWarning.cachedGameObject, false);
        Interface.RemoveEffects<TweenAlphaEffect>(this.discoverWarning.cachedGameObject);
        this.SetVisible(false);
    }

    public void SetTargetNode(Transform bindNode)
    {
        this.bindTarget = bindNode;
    }

    public void SetHP(float val)
    {
        if (null != this.hpBar)
            this.hpBar.fillAmount = val;
    }

    public void ShowName(string name)
    {
        this.nameLabel.text = name;
    }

    /// <summary>
    /// Only one warning runs at a time; further calls are ignored until the routine's finished
    /// callback clears isShowWarning.
    /// </summary>
    public void ShowWarning(HashParameters parameters)
    {
        if (this.isShowWarning)
            return;

        this.isShowWarning = true;
        this.StartCoroutine(this.ShowWarningRoutine(parameters));
    }

    public void BubbleDamageText(string s, bool isCritical)
    {
        if (isCritical)
        {
            // Critical damage shifts each character up by 17 and adds a "Z\n" prefix; "35" becomes
            // "DF", then "Z\nDF".
            s = this.Convert(s, 17);
            s = s.Insert(0, "Z\n");
        }
        this.BubbleText(s, Color.white, 0.0f);
    }

    public void BubbleRecoverText(string s)
    {
        // Recovery text shifts each character by 48 and coin text by 64, each with its own glyph
        // range in the font.
        s = this.Convert(s, 48);
        this.BubbleText(s, Color.white, 0.0f);
    }

    public void BubbleCoinText(string s)
    {
        s = this.Convert(s, 64);
        s = s.Insert(0, "z ");
        this.BubbleText(s, Color.white, 0.0f);
    }

    public void BubbleStatusText(int index, BUFF_ACTION action)
    {
        this.BubbleStatusText(index, action, 0.0f);
    }

    public void BubbleStatusText(int index, BUFF_ACTION action, float delay)
    {
        if (null != this.statusHUDText)
        {
            var str = string.Empty;
            // The glyph is the character index places above '0'; index 2 with INCREASE gives "29",
            // with DECREASE "25", and other actions add nothing.
            str += (char)('0' + index);
            switch (action)
            {
                case BUFF_ACTION.INCREASE:
                    str += "9";
                    break;
                case BUFF_ACTION.DECREASE:
                    str += "5";
                    break;
            }
            this.statusHUDText.Add(str, Color.white, delay);
        }
    }

    public void BubbleStatusText(int index)
    {
        this.BubbleStatusText(index, BUFF_ACTION.NONE);
    }

    public void BubbleStatusText(int index, Color col, float stay)
    {
        if (null != this.statusHUDText)
        {
            var str = string.Empty;
            str += (char)('0' + index);
            // This overload adds no action suffix and uses the given color and delay.
            this.statusHUDText.Add(str, col, stay);
        }
    }

    public void BubbleText(string s, Color col, float stay)
    {
        if (null != this.hudText)
            this.hudText.Add(s, col, stay);
    }

    public void ShowHPBar(bool isShow)
    {
        this.ShowHPBar(isShow, Color.white);
    }

    public void ShowHPBar(bool isShow, Color color)
    {
        this.hpBar.color = color;
        // The parent of the bar is toggled, so everything under that parent shows or hides with
        // it.
        NGUITools.SetActive(hpBar.cachedTransform.parent.gameObject, isShow);
    }

    public void SetVisible(bool visible)
    {
        if (this.isVisible != visible)
            this.isVisible = visible;
        // Reapplies the active state on every call, even when visibility did not change.
        NGUITools.SetActive(this.hpBar.cachedTransform.parent.gameObject, visible);
        NGUITools.SetActiveSelf(this.nameLabel.cachedGameObject, visible);
    }

    #region Internal Method

    /// <summary>
    /// Shifts every character code by step; this maps digits into other glyph ranges of the bitmap
    /// font.
    /// </summary>
    private string Convert(string source, int step)
    {
        var s = string.Empty;
        for (var i = 0; i < source.Length; ++i)
            s += (char)(source[i] + step);
        return s;
    }

    /// <summary>
    /// Waits "delay" seconds, then shows the warning sprite and queues its alpha effects;
    /// "fadeOutDelay" defaults to 0.1 seconds.
    /// </summary>
    private IEnumerator ShowWarningRoutine(HashParameters parameters)
    {
        float delay = parameters.Get<float>("delay", 0.0f);
        yield return new WaitForSeconds(delay);

        if (null != this.discoverWarning)
        {
            float fadeOutDelay = parameters.Get<float>("fadeOutDelay", 0.1f);
            NGUITools.SetActive(this.discoverWarning.cachedGameObject, true);

            Action<object> fadeIn = obj =>
                                         {
                                             var showEffect = (TweenAlphaEffect)obj;
                                             showEffect._AlphaFrom = 0.0f;
                                             showEffect._AlphaTo   = 1.0f;
                                             showEffect._LastTime  = 0.1f;
                                         };

            Action<object> fadeOut = obj =>
                                          {
                                              var hideEffect = (TweenAlphaEffect)obj;
                                              hideEffect._AlphaFrom  = 1.0f;
                                              hideEffect._AlphaTo    = 0.0f;
                                              hideEffect._LastTime   = 0.1f;
                                              hideEffect._DelayTime = fadeOutDelay;
                                          };

            Action<object> fadeOut2 = obj =>
                                           {
                                               var hideEffect = (TweenAlphaEffect)obj;
                                               hideEffect._AlphaFrom  = 1.0f;
                                               hideEffect._AlphaTo    = 0.0f;
                                               hideEffect._DelayTime = 0.5f;
                                               hideEffect._LastTime   = 0.1f;
                                           };

            // Hides the warning and clears isShowWarning so ShowWarning can start another one.
            Action<object> finished = obj =>
                                           {
                                               NGUITools.SetActive(this.discoverWarning.cachedGameObject, false);
                                               this.isShowWarning = false;
                                           };

            // The three fades are added to the same object in the order fade-out, fade-in, second
            // fade-out, and only the last one carries the finished callback.
            Interface.AddEffect<TweenAlphaEffect>(this.discoverWarning.cachedGameObject, true, null, fadeOut);
            Interface.AddEffect<TweenAlphaEffect>(this.discoverWarning.cachedGameObject, true, null, fadeIn);
            Interface.AddEffect<TweenAlphaEffect>(this.discoverWarning.cachedGameObject,
                                                  true, finished, fadeOut2);
        }
    }

    #endregion
}
