/*
 * Stretches its object to the UI camera's pixel area, divided by UIRootEx's scale ratio. It
 * resizes a UISprite in widget units, or otherwise scales the transform against the root's
 * standard size. The work runs in LateUpdate and is skipped while an Animation plays. With
 * runOnlyOnce it disables itself after one pass in play mode, and UICamera screen-resize
 * notifications enable it again. Each pass publishes the resulting local scale through
 * _EventStretchFinished, which UIScrollViewEx consumes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Attach this script to a sprite or object and it will stretch to fill the screen area.
/// This script is meant to be used for backgrounds or semi-transparent overlays.
/// </summary>

[AddComponentMenu("NGUI Extension/StretchEx"), ExecuteInEditMode]
public class UIStretchEx : MonoBehaviour {

    public enum Style {
        Horizontal,
        Vertical,
        Both,
    }

    public Style style;
    public bool runOnlyOnce = true;
    public Vector2 relativeSize = Vector2.one;

    /// <summary>
    /// Add and remove are synchronized and combine delegates into _OnStretchFinished by hand.
    /// </summary>
    public event System.Action<Vector3> _EventStretchFinished {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { _OnStretchFinished = (System.Action<Vector3>)System.Delegate.Combine(_OnStretchFinished, value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { _OnStretchFinished = (System.Action<Vector3>)System.Delegate.Remove(_OnStretchFinished, value); }
    }

    private System.Action<Vector3> _OnStretchFinished;
 
    Transform mTrans;
    Camera uiCamera;
    Rect mRect;
    UIRootEx mRoot;
    
    Animation mAnim;

    UISprite mSprite;
	
    void Awake () {
        mAnim = animation;
        mTrans = transform;
        mRect = new Rect();
        UICamera.onScreenResize += ScreenSizeChanged;
    }

    void OnDestroy() {
        UICamera.onScreenResize -= ScreenSizeChanged;
    }

    private void ScreenSizeChanged() {
        if(runOnlyOnce) {
            // Enabling the component makes the next LateUpdate recompute one more time.
            enabled = true;
        }
    }

    void Start() {
        mRoot = NGUITools.FindInParents<UIRootEx>(gameObject);
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        mSprite = GetComponent<UISprite>();
    }

	/// <summary>
	/// Perform the scaling after all widgets have been laid out and updated.
	/// </summary>

	void LateUpdate () {
		if (mAnim != null && mAnim.isPlaying) return;
        if(null == uiCamera) {
            return;
        }
		mRect = uiCamera.pixelRect;
        Vector3 localScale = mTrans.localScale;
        float ratio = mRoot.scaleRatio;

        if (mSprite) {
            if(style == Style.Vertical || style == Style.Both) {
                // With a pixel height of 1080, a ratio of 1.5 and a relativeSize.y of 1, the
                // height becomes 720.
                mSprite.height = (int)(mRect.height / ratio * relativeSize.y);
            }
            if (style == Style.Horizontal || style == Style.Both) {
                mSprite.width = (int)(mRect.width / ratio * relativeSize.x);
            }
            // The sprite path keeps its size in widget dimensions, so the scale returns to one.
            localScale = Vector3.one;
        } else {
            localScale.x = 1f;
            localScale.y = 1f;
            if(style == Style.Vertical || style == Style.Both) {
                // With a pixel height of 1080, a standardHeight of 720 and a ratio of 1, the y
                // scale becomes 1.5.
                localScale.y = (1f/ratio) * mRect.height / mRoot.standardHeight * relativeSize.y;
            }
            if (style == Style.Horizontal || style == Style.Both) {
                localScale.x = (1f / ratio) * mRect.width / mRoot.standardWidth * relativeSize.x;
            }
        }
        mTrans.localScale = localScale;

        if (null != _OnStretchFinished) {
            // Listeners receive the scale, which is always (1,1,1) on the sprite path.
            _OnStretchFinished(mTrans.localScale);
        }

        // In edit mode it stays enabled, so it keeps following the view each frame.
        if(runOnlyOnce && Application.isPlaying) {
            enabled = false;
        }
    }
}
