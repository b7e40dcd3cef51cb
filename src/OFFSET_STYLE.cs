/// <summary>
/// 偏移标志
/// </summary>
public enum OFFSET_STYLE
{
	/// <summary>
	/// Values 0, 1 and 2 match the Vector3 component indices for x, y and z.
	/// </summary>
	LOCAL_X = 0, 
	LOCAL_Y = 1, 
	LOCAL_Z = 2, 
}
