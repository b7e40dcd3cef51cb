/*
 * A scroll view that keeps its content at a steady size when a parent UIStretchEx rescales it, and
 * that reports scrolling to an outside callback. Start records each child's local position and the
 * panel's base clip region, then subscribes OnStretch to the stretch's finished event. Each
 * stretch sets the view's own scale to offset the aspect change, then divides the recorded
 * positions, the child scale and the clip size by that scale. _OnScroll fires from MoveRelative,
 * and on every LateUpdate while the last spring panel passed to OnSpringPanel is enabled.
 */
using UnityEngine;

[AddComponentMenu("NGUI Extension/Interaction/ScrollViewEx")]
public class UIScrollViewEx : UIScrollView {
    public System.Action<object> _OnScroll;
    public System.Func<object, Bounds> _OnCalcBounds;
    public Vector2 _BaseOffset;

    private SpringPanel springPanel;
    private Vector3[] childrenCachedPosition;
    private Vector4 cachedClipRegion;
    private UIStretchEx stretch = null;

    /// <summary>
    /// Bounds used for scrolling purposes.
    /// </summary>

    public override Bounds bounds {
        get {
            // Bounds are cached and are only recomputed while mCalculatedBounds is false;
            // _OnCalcBounds, when set, replaces the default widget-bounds calculation.
            if (!mCalculatedBounds) {
                mCalculatedBounds = true;
                mTrans = transform;

                if (_OnCalcBounds != null) {
                    mBounds = _OnCalcBounds(mTrans);
                } else {
                    mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
                }
            }
            return mBounds;
        }
    }

    public override void MoveRelative(Vector3 relative) {
        base.MoveRelative(relative);
        if(_OnScroll != null) {
            // The callback receives the movement enum boxed as object, not the scroll offset.
            _OnScroll(this.movement);
        }
    }

    protected override void Start() {
        base.Start();
        // This snapshot is taken only once, and OnStretch limits its loop to both the child count
        // and this array's length.
        childrenCachedPosition = new Vector3[mTrans.childCount];

        for (int i = 0; i < mTrans.childCount; i++) {
            childrenCachedPosition[i] = mTrans.GetChild(i).localPosition;
        }
        cachedClipRegion = panel.baseClipRegion;

        //process stretch
        stretch = NGUITools.FindInParents<UIStretchEx>(mTrans);
        if(null != stretch) {
            // The current scale is applied at once, because the stretch may already have run
            // before this subscription.
            OnStretch(stretch.transform.localScale);
            stretch._EventStretchFinished += OnStretch;
        }
    }

    protected override void ResetPositionImpl() {
        base.ResetPositionImpl();
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        // The stretch is null here if Start never ran or found none, so it is looked up again so
        // the handler can be removed.
        if(null == stretch) {
            stretch = NGUITools.FindInParents<UIStretchEx>(mTrans);
        }
        if(null != stretch) {
            stretch._EventStretchFinished -= OnStretch;
            stretch = null;
        }
    }

    protected override void OnVerticalBar() {
    }

    protected override void OnHorizontalBar() {
    }

    protected override void LateUpdate() {
        base.LateUpdate();
        // Scrolling is reported every frame while the spring animation is active.
        if(null != springPanel && springPanel.enabled && null != _OnScroll) {
            _OnScroll(this.movement);
        }
    }

    protected override void OnSpringPanel(SpringPanel spring) {
        base.OnSpringPanel(spring);
        springPanel = spring;
    }

    private void OnStretch(Vector3 scale) {
        Vector3 localScale = Vector3.one;
        // For example, a stretch scale of (2,1,1) gives a ratio of 2. Horizontal then yields
        // (1,2,2), and Vertical yields (0.5,1,1).
        float ratio = scale.x / scale.y;
        switch(this.movement) {
            case Movement.Horizontal : {
                localScale.x = 1f;
                localScale.y = ratio;
                break;
            }
            case Movement.Vertical : {
                localScale.y = 1f;
                localScale.x = 1.0f/ratio;
                break;
            }
            default : {
                Debug.Log("#Other movement is not supported by UIScrollViewEx");
                return;
            }
        }
        localScale.z = localScale.x * scale.x;

        mTrans.localScale = localScale;
        // Outside play mode only the view's own scale changes; children and the clip region are
        // left as they are.
        if(!Application.isPlaying) {
            return;
        }
 
        float invScaleX = 1f / mTrans.localScale.x;
        float invScaleY = 1f / mTrans.localScale.y;
        Vector4 region = cachedClipRegion;
        for (int i = 0; i < mTrans.childCount && i < childrenCachedPosition.Length; i++) {

            // Get the child and its original data
            Transform child = mTrans.GetChild(i);
            Vector3 orignalScale = child.localScale;
            Vector3 newPos = childrenCachedPosition[i];
            newPos.x = invScaleX * newPos.x;
            newPos.y = invScaleY * newPos.y;

            // Apply a reverse scroll view scale
            if (movement == Movement.Horizontal) {
                ratio = invScaleY / orignalScale.y;
                // In a Horizontal view with a y scale of 2, invScaleY is 0.5. The child's y scale
                // and the clip height are halved, so after the parent's scale they cover the same
                // area as before.
                orignalScale.y = invScaleY;
                region.w = invScaleY * cachedClipRegion.w;
            } else {
                ratio = invScaleX / orignalScale.x;
                orignalScale.x = invScaleX;
                region.z = invScaleX * cachedClipRegion.z;
            }

            // The same region is assigned on every iteration.
            panel.baseClipRegion = region;
            child.localPosition = newPos;
            child.localScale = orignalScale;
        }
    }
}
