/// <summary>
/// 排序类型
/// </summary>
public enum SORT_CHARACTER_TYPE
{
	SORTBY_LEVEL		= 0,	// 等级排序
	SORTBY_STARLEVEL	= 1,	// 星级排序
	/// <summary>
	/// MAX is 2, the number of sort modes, and is not a mode.
	/// </summary>
	MAX					= 2,	// 类型上限
}
