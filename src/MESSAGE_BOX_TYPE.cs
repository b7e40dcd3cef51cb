public enum MESSAGE_BOX_TYPE
{
	/// <summary>
	/// OKCANCEL is 0, so an unset box type gets both buttons.
	/// </summary>
	OKCANCEL				= 0,	// 确认/取消
	OK						= 1,	// 只有确认
	MAX						= 2,	// 最大类型
}
