/// <summary>
/// 飘提示框链接类型
/// </summary>
public enum NOTICE_LINK_TYPE
{
	/// <summary>
	/// SHOP is the only member and also the zero default.
	/// </summary>
	SHOP			= 0,	// 商店
}
