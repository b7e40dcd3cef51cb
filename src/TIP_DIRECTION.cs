/// <summary>
/// Directions run from 0 to 3, with BOTTOM_RIGHT as 4.
/// </summary>
public enum TIP_DIRECTION {
	LEFT = 0,
	RIGHT = 1,
	TOP = 2,
	BOTTOM = 3,
	
	BOTTOM_RIGHT = 4,
}
