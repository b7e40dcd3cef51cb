/// <summary>
/// 普通攻击槽
/// </summary>
public enum NORMAL_SLOT
{
	/// <summary>
	/// Slots are zero-based, so SLOT_n holds n-1, and MAX is the count, 4.
	/// </summary>
	SLOT_1					= 0,	// 槽1
	SLOT_2					= 1,	// 槽2
	SLOT_3					= 2,	// 槽3
	SLOT_4					= 3,	// 槽4
	MAX						= 4,	// 上限
}
