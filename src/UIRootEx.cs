using UnityEngine;

// Extends UIRoot.

[ExecuteInEditMode]
[AddComponentMenu("NGUI Extension/RootEx")]
public class UIRootEx : UIRoot
{
	// Standard width and height
	public int standardWidth = 960;
	public int standardHeight = 640;

	/// <summary>
	/// Keeps the full design width visible: screens taller than the design ratio get more height,
	/// e.g. 960x640 design on a 960x720 screen gives 720.
	/// </summary>
	public override int activeHeight
	{
		get
		{
			float wScale = (float)Screen.height / (float)Screen.width;
			float hScale = (float)standardHeight / (float)standardWidth;
			
			int height = 0;
			
			if (wScale <= hScale)
			{
				height = standardHeight;
			}
			else
			{
				height = (int)((float)standardWidth / (float)Screen.width * Screen.height);
			}
			
			// Lower limit of 2 keeps the height from being zero on a degenerate screen size.
			return Mathf.Max(2, height);
		}
	}
	
	/// <summary>
	/// Gets the scale ratio.
	/// </summary>
	/// <value>The scale ratio.</value>
	public float scaleRatio
	{
		get
		{
			// Screen pixels per virtual unit, e.g. a 1280x960 screen with 720 virtual height gives
			// about 1.33.
			return (float)Screen.height / activeHeight;
		}
	}
}
