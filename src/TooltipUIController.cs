/*
 * Singleton tooltip that fades and scales in near the current touch. Show fills the labels, sizes
 * the background from the text, computes a position kept inside the screen and sets the target
 * alpha to 1; Hide sets it to 0. OnUpdate eases currentAlpha toward the target each frame and
 * derives widget alpha, scale and position from it. OnStart must run first, because it collects
 * the widgets SetAlpha walks and records the starting position.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

public sealed class TooltipUIController : MonoSingleton<TooltipUIController>
{
	public UILabel      titleLabel;                 // 标题
    public UILabel      subTitleLabel;              // 元素、副标题
    public UILabel      textLabel;                  // 详细描述

    public UISprite     iconBGSprite;               // 图标背景
    public UISprite     iconSprite;                 // 图标

	public UISprite		bgSprite;					// 背景框
	public Camera		uiCamera;

	/// <summary>
	/// Every UIWidget under this object, inactive ones included, collected once in OnStart.
	/// </summary>
	UIWidget[]          widgets;
	Vector3				cachedPosition;				// 缓存位置
    Vector3             cachedSize;                 // 缓存大小

    Vector3             tampSize;

	float				currentAlpha;
	float				targetAlpha;
	float				appearSpeed					= 10.0f;
	
	protected override void OnStart()
	{
		widgets			= GetComponentsInChildren<UIWidget>(true);
		cachedPosition	= _CachedTransform.localPosition;
        cachedSize      = _CachedTransform.localScale;

        // With no camera assigned, falls back to the camera of the nearest UICamera parent, if
        // there is one.
        if (null == uiCamera)
        {
            UICamera parentCamera = UnityUtils.GetComponentInParent<UICamera>(_CachedTransform);

            if (null != parentCamera)
            {
                uiCamera = parentCamera.cachedCamera;
            }
        }
		
		SetAlpha(0.0f);
	}
	
	protected override void OnUpdate()
	{
		if (currentAlpha != targetAlpha)
		{
			// Moves a fraction deltaTime*speed of the remaining gap each frame, and snaps to the
			// target once close so this branch stops running.
			currentAlpha		= Mathf.Lerp(currentAlpha, targetAlpha, Time.deltaTime * appearSpeed);
			
			if (GeneralUtils.Approximately(currentAlpha, targetAlpha))
			{
				currentAlpha	= targetAlpha;
			}
			
			// Squared alpha makes the fade start slowly, e.g. currentAlpha 0.5 gives widget alpha
			// 0.25.
			SetAlpha(currentAlpha * currentAlpha);

            // At alpha 0 the position is shifted by half the cached size to the left and up, and
            // it slides back to cachedPosition at alpha 1.
            Vector3 move    = cachedSize * 0.5f;
            move.y          = -move.y;

            // Scale runs from 1.5 at alpha 0 to 1 at alpha 1, e.g. 0.5 gives 1.25.
            Vector3 size    = Vector3.one * (1.5f - currentAlpha * 0.5f);

            Vector3 pos     = Vector3.Lerp(cachedPosition - move, cachedPosition, currentAlpha);

			_CachedTransform.localPosition     = pos;
            _CachedTransform.localScale        = size;
		}
	}
	
	void SetAlpha(float alpha)
	{
		for (int i = 0; i < widgets.Length; ++i)
		{
			Color color		= widgets[i].color;
			color.a			= alpha;
			widgets[i].color	= color;
		}
	}
	
	public void Hide()
	{
		targetAlpha	= 0.0f;
	}
	
	public void Show(string title, string text)
	{
		Show(title, string.Empty, text, string.Empty, null);
	}

    public void Show(string title, string subTitle, string text)
    {
        Show(title, subTitle, text, string.Empty, null);
    }

    public void Show(string title, string subTitle, string text, string iconSN, UIAtlas iconAtlas)
	{
		// A missing title label or an empty title fades the tooltip out instead of showing it.
		if (null == titleLabel || string.IsNullOrEmpty(title))
		{
			targetAlpha		= 0.0f;
			return;
		}
		
		targetAlpha					= 1.0f;
		titleLabel.text             = title;
        subTitleLabel.text          = subTitle;
		textLabel.text				= text;

        // Returns before any positioning, so the labels update but the position stays where it
        // was.
        if (null == iconSprite)
        {
            Debug.Log("<Error> UISprite of the icon on tooltip is missing!");
            return;
        }

        if (string.IsNullOrEmpty(iconSN))
        {// 如果没有设置图标，就不显示之
            iconSprite.enabled      = false;
        }
        else
        {
            iconSprite.atlas        = iconAtlas;
            iconSprite.spriteName   = iconSN;

            iconSprite.alpha        = 0.0f;
            iconSprite.enabled      = true;
            iconSprite.MakePixelPerfect();
        }
		
		if (null != bgSprite)
            bgSprite.alpha          = 0.0f;
		
		// Starts from the current touch position in screen pixels, so UICamera.currentTouch must
		// be set when Show is called.
		cachedPosition				= new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 0.0f);

        // ---------------------------------
        if (null != bgSprite)
        {
            // Background size is the text's printed size times the label scale, plus the sprite
            // borders and 4; OnUpdate also uses it for the slide-in offset.
            tampSize                = textLabel.cachedTransform.localScale;
            cachedSize              = textLabel.printedSize;
            cachedSize.x           *= tampSize.x;
            cachedSize.y           *= tampSize.y;
            cachedSize.x           += bgSprite.border.x + bgSprite.border.z + 4.0f;
            cachedSize.y           += bgSprite.border.y + bgSprite.border.w + 4.0f;
            cachedSize.z            = 1.0f;

            bgSprite.cachedTransform.localScale = cachedSize;
        }

		if (null != uiCamera)
		{// 如果存在摄像机，则根据视口位置设置世界坐标
			// Converts the pixel position to viewport coordinates clamped to 0..1.
			cachedPosition.x		= Mathf.Clamp01(cachedPosition.x / Screen.width);
			cachedPosition.y		= Mathf.Clamp01(cachedPosition.y / Screen.height);
			
            float scaleToArea       = uiCamera.orthographicSize / _CachedTransform.parent.lossyScale.y;
            float halfScreenV       = Screen.height * 0.5f / scaleToArea;

			// Converts the tooltip size into a viewport fraction, then keeps x far enough left and
			// y high enough that the box fits on screen.
			Vector2	offsetAtPoint	= new Vector2(halfScreenV * cachedSize.x / Screen.width, halfScreenV * cachedSize.y / Screen.height);
			cachedPosition.x		= Mathf.Min(cachedPosition.x, 1.0f - offsetAtPoint.x);
			cachedPosition.y		= Mathf.Max(cachedPosition.y, offsetAtPoint.y);
			
			_CachedTransform.position	= uiCamera.ViewportToWorldPoint(cachedPosition);
			
			// Reads back the resulting local position so it can be rounded to whole units.
			cachedPosition			= _CachedTransform.localPosition;
			
			// UI元素永远要对齐到像素，不然显示会莫名抖动
			cachedPosition.x		= Mathf.Round(cachedPosition.x);
			cachedPosition.y		= Mathf.Round(cachedPosition.y);
			
			_CachedTransform.localPosition	= cachedPosition;
		}
		else
		{// 否则直接根据鼠标点击位置设置坐标
			// Without a camera it clamps in pixels and then moves the origin to the screen center,
			// e.g. on 1280x720 a touch at (1200, 100) with size (200, 150) becomes (1080, 150),
			// then (440, -210).
			if (cachedPosition.x + cachedSize.x > Screen.width)
			{
				cachedPosition.x	= Screen.width - cachedSize.x;
			}
			
			if (cachedPosition.y - cachedSize.y < 0.0f)
			{
				cachedPosition.y	= cachedSize.y;
			}
			
			cachedPosition.x       -= Screen.width * 0.5f;
			cachedPosition.y       -= Screen.height * 0.5f;
		}

        // Applies the current fade state at once, so new content matches whatever alpha the
        // tooltip already has.
        SetAlpha(currentAlpha * currentAlpha);
	}
}
