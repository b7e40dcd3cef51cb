/*
 * Places and shows a single NGUI tip box next to a source transform. ShowTips fills the labels,
 * restarts the optional auto-hide countdown, picks a background style and computes an anchor point
 * in the source's local space from its bounds and anchor flags. UpdateSize then sizes the
 * background, offsets it in the chosen direction and converts the point into the parent's local
 * space. The content is shown one frame later by DelayActivate. HideTips, or the countdown in
 * HideRoutine, deactivates it again.
 */
using UnityEngine;

using Game.Extension;

public class InterfaceTips : MonoExtension
{
    public UILabel      tipText;
    public UILabel      tipTitle;

    public UISprite     tipSprite;

    public GameObject   tipContent;

    public UIAnchor     tipAnchor;

    Vector3             scaleFactor;                    // 缩放系数（绝对值相乘）

    Vector3             tipAnchorPoint;                 // 提示框锚点；

    Transform           targetParent;                   // 提示框的父对象（用于转换本地坐标）

    Transform           tips;                           // 提示框信息的来源

    TIP_DIRECTION       tipDirection;                   // Tip显示的方向

    int                 hideSeconds = 0;                // 自动隐藏的时间

    /// <summary>
    /// True when no auto-hide time is set (zero or negative), meaning the tip is left to be closed
    /// by a click.
    /// </summary>
    public bool _HideOnClick
    {
        get { return hideSeconds <= 0; }
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="tipSource"></param>
    public void ShowTips(Transform parent, TipsSource tipSource)
    {
        {   // 设置文本信息
            this.tipText.text      = tipSource._Tips;
            this.tipTitle.text     = tipSource._TipsTitle;
        }

        {   // 设置正文文本显示的偏移
            this.hideSeconds = tipSource._HideSeconds;
            // Stopped by name before restarting, so a second ShowTips resets the countdown instead
            // of running two timers.
            StopCoroutine("HideRoutine");
            if (this.hideSeconds > 0)
            {
                StartCoroutine("HideRoutine");
            }

            Vector3 pos = this.tipText.cachedTransform.localPosition;
            // With no title the body takes the title's place; otherwise it sits below the title's
            // height plus 2, e.g. title at y -10 with height 20 puts the text at y -32.
            if( string.IsNullOrEmpty(this.tipTitle.text) )
            {
                pos.y = this.tipTitle.cachedTransform.localPosition.y;
            }
            else
            {
                pos.y = this.tipTitle.cachedTransform.localPosition.y - (this.tipTitle.height + 2.0f);
            }

            this.tipText.cachedTransform.localPosition = pos;
        }

        {   // 设置显示相关参数 
            this.targetParent       = parent;
            // A CUSTOM anchor measures from the custom point transform; any other anchor measures
            // from the source's own transform.
            this.tips               = tipSource._TipAnchor == TIP_ANCHOR.CUSTOM ? tipSource._CustomAnchorPoint : tipSource._CachedTransform;
            this.tipDirection       = tipSource._TipDirection;

            this.tipAnchor.pixelOffset = tipSource._TipContentInnerOffset;

            // Half extents of the source bounds, e.g. size (100, 40) gives (50, 20).
            Vector3 bounds      = tipSource._SourceBounds.size * 0.5f;

            this.scaleFactor    = tipSource._ScaleFactor;

            // Any other style leaves the sprite and color unchanged.
            switch (tipSource._TipStyle)
            {
                case TIP_STYLE.NORMAL:      Interface.ChangeSprite(this.tipSprite, "dikuang9");
                                            this.tipSprite.color = Color.black;
                                            break;
                case TIP_STYLE.BUBBLE:      Interface.ChangeSprite(this.tipSprite, "vip_biaokuang");
                                            this.tipSprite.color = Color.white;
                                            break;
                default:    
                    break;
            }

            this.tipAnchorPoint = tipSource._TipOffsetFromAnchor;

            // The anchor flags are tested bit by bit, so combined flags add their offsets
            // together. Left and right move by the half width bounds.x, top and bottom by the half
            // height bounds.y.
            if ((tipSource._TipAnchor & TIP_ANCHOR.LEFT) != 0)
            {
                this.tipAnchorPoint += Vector3.left * bounds.x;
            }
            if ((tipSource._TipAnchor & TIP_ANCHOR.RIGHT) != 0)
            {
                this.tipAnchorPoint += Vector3.right * bounds.x;
            }
            if ((tipSource._TipAnchor & TIP_ANCHOR.TOP) != 0)
            {
                this.tipAnchorPoint += Vector3.up * bounds.y;
            }
            if ((tipSource._TipAnchor & TIP_ANCHOR.BOTTOM) != 0)
            {
                this.tipAnchorPoint += Vector3.down * bounds.y;
            }
        }

        // Must run after tipDirection, scaleFactor, tipAnchorPoint, tips and targetParent are set
        // above, because UpdateSize reads all of them.
        UpdateSize(tipSource);
    }

    /// <summary>
    /// 隐藏提示
    /// </summary>
    public void HideTips()
    {
        NGUITools.SetActiveSelf(this.tipContent, false);
    }

    protected void UpdateSize(TipsSource tipSource)
    {
        Vector3 tipBounds = Vector3.zero;

        // 确定正文文本的范围
        {
            // Uses the wider of the two printed labels.
            float maxWidth = this.tipText.printedSize.x > this.tipTitle.printedSize.x ? this.tipText.printedSize.x : this.tipTitle.printedSize.x;

            // Adds 18 padding plus the inner pixel offset; the height counts the title only when
            // it has text, e.g. text 120x30, title 80x20 and a zero offset give 138x68.
            tipSprite.width    = Mathf.FloorToInt(maxWidth + 18.0f + this.tipAnchor.pixelOffset.x);
            tipSprite.height   = Mathf.FloorToInt(tipText.printedSize.y + 18.0f + (!string.IsNullOrEmpty(tipTitle.text) ? tipTitle.printedSize.y : 0.0f) + this.tipAnchor.pixelOffset.y);
        }

        // Half sizes are multiplied by scaleFactor so the shift is in the same scale as the source
        // space.
        float halfWidth  = this.tipSprite.width  * 0.5f * this.scaleFactor.x;
        float halfHeight = this.tipSprite.height * 0.5f * this.scaleFactor.y;

        // Shifts the position by half the box size in the chosen direction; any other direction
        // adds no shift.
        switch (tipDirection)
        {
            case TIP_DIRECTION.LEFT:            tipBounds  = Vector3.left  * halfWidth;            break;
            case TIP_DIRECTION.RIGHT:           tipBounds  = Vector3.right * halfWidth;            break;
            case TIP_DIRECTION.TOP:             tipBounds  = Vector3.up    * halfHeight;           break;
            case TIP_DIRECTION.BOTTOM:          tipBounds  = Vector3.down  * halfHeight;           break;
            case TIP_DIRECTION.BOTTOM_RIGHT:    tipBounds  = Vector3.down  * halfHeight + Vector3.right * halfWidth; break;
            default:break;
        }
        
        Vector3 newPos = this.tipAnchorPoint + tipBounds;

        // Anchor point goes from the tips transform's local space to world space, then into
        // targetParent's local space.
        newPos     = this.tips.TransformPoint(newPos);
        this._CachedTransform.localPosition        = this.targetParent.InverseTransformPoint(newPos);
        tipAnchor.enabled = true;

        // Content is activated in a coroutine rather than here.
        StartCoroutine(DelayActivate());
    }

    System.Collections.IEnumerator HideRoutine()
    {
        // Copies hideSeconds at the start, then waits one second per step, so later changes to the
        // field do not alter a running countdown.
        int totalSeconds = this.hideSeconds;

        while (totalSeconds > 0)
        {
            yield return new WaitForSeconds(1.0f);
            totalSeconds--;
        }

        this.HideTips();
    }


    System.Collections.IEnumerator DelayActivate()
    {
        // Waits until the end of the current frame before activating the content.
        yield return new WaitForEndOfFrame();
        NGUITools.SetActiveSelf(this.tipContent, true);
    }

}
