/*
 * Picks the stretch direction of a UI root page to match the screen and re-runs the choice on
 * every screen resize, then enables the page's anchors so they run once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InterfaceAutoAdapter : MonoExtension
{
	public AdaptStrategy strategy;
	
	private UIStretchEx uiStretch;
	private UIStretchEx uiStretchBackground;
	private UIRootEx uiRoot;
	private UICamera rootUICamera;
	
	private bool adaptDirty = false;
	
	public void DoAdapt() 
	{
		// References are resolved here as well as in OnStart, since DoAdapt can be called before
		// OnStart has run.
		uiRoot = null != uiRoot ? uiRoot : _CachedTransform.GetComponent<UIRootEx>();
		rootUICamera = null != rootUICamera ? rootUICamera : GetComponent<InterfacePage>()._RootUICamera;
		uiStretch = null != uiStretch ? uiStretch : GetComponent<InterfacePage>()._RootStretch;
		
		AdaptStrategy __adaptStrategy = GlobalConfigs._AdaptStrategy;
		
		if(__adaptStrategy == AdaptStrategy.KeepPixelAccuracy)
		{
			Rect viewPort = rootUICamera.cachedCamera.pixelRect;
			float viewPortRatio = viewPort.width / viewPort.height;
			float standradRatio = (float)uiRoot.standardWidth / (float)uiRoot.standardHeight;
			
			// A screen as wide as or wider than the standard size stretches vertically: 1920x1080
			// (1.78) against 1280x720 (1.78) picks Vertical, while 1024x768 (1.33) picks
			// Horizontal.
			if(viewPortRatio >= standradRatio)
			{
				uiStretch.style = UIStretchEx.Style.Vertical;
			}
			else
			{
				uiStretch.style = UIStretchEx.Style.Horizontal;
			}
		}
		else
		{
			uiStretch.style = UIStretchEx.Style.Horizontal;
		}
		
		uiStretch.enabled = true;
		
		// Under FillScreen anchor processing is put off to the next OnUpdate.
		adaptDirty = true;
		
		// KeepPixelAccuracy的分辨率可以力求和原始資源保持同樣的比例
		if(__adaptStrategy == AdaptStrategy.KeepPixelAccuracy)
		{
			adaptDirty = false;
			ProcessAnchors();
		}
	}
	
	void ProcessAnchors()
	{
		UIAnchor[] anchors = _CachedGameObject.GetComponentsInChildren<UIAnchor>(true);
		for (int i = 0; i < anchors.Length; i++) 
		{
			anchors[i].enabled = true;

			// Anchors under a TipsContent parent are enabled but keep their own runOnlyOnce
			// setting.
			if(anchors[i].transform.parent != null && anchors[i].transform.parent.name == "TipsContent" ) continue;
			anchors[i].runOnlyOnce = true;
		}
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		// Unsubscribed in OnDestroy so the static event no longer calls into a destroyed
		// component.
		UICamera.onScreenResize += ScreenSizeChanged;
		
		uiRoot = _CachedTransform.GetComponent<UIRootEx>();
		rootUICamera = GetComponent<InterfacePage>()._RootUICamera;
		uiStretch = GetComponent<InterfacePage>()._RootStretch;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
		
		if(adaptDirty)
		{
			adaptDirty = false;
			ProcessAnchors();
		}
	}
	
	void OnDestroy()
	{
		UICamera.onScreenResize -= ScreenSizeChanged;
	}
	
	void ScreenSizeChanged()
	{
		DoAdapt();
	}
}
