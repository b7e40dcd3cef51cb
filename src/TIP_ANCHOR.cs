/// <summary>
/// Anchors are bit flags, so corners combine two sides: TOP_LEFT 5 is TOP 4 plus LEFT 1.
/// </summary>
public enum TIP_ANCHOR {
	DEFAULT = 0,
	
	LEFT = 1,
	RIGHT = 2,
	
	TOP = 4,
	BOTTOM = 8,
	
	CUSTOM = 16,
	
	TOP_LEFT = 5,
	TOP_RIGHT = 6,
	BOTTOM_LEFT = 9,
	BOTTOM_RIGHT = 10
}
