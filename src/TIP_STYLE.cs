/// <summary>
/// Picks a normal or a bubble tip, as 0 or 1.
/// </summary>
public enum TIP_STYLE {
	NORMAL = 0,
	BUBBLE = 1,
}
