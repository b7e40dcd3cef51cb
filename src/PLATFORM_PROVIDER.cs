/// <summary>
/// 渠道标识
/// </summary>
public enum PLATFORM_PROVIDER
{
	/// <summary>
	/// INTERNAL is 0, so it is the value when no channel is set.
	/// </summary>
	INTERNAL		= 0,	// 内部
	FGwan			= 1,	// 官网
	_91_Android		= 2,	// 91安卓
	_91_IOS			= 3,	// 91_IOS
	UC_Android		= 4,	// UC安卓
	UC_IOS			= 5,	// UC_IOS
	DC_Android		= 6,	// 当乐安卓
	PPS_Android		= 7,	// PPS安卓
	Oppo_Android	= 8,	// Oppo安卓
	MIgame_Android	= 9,	// 咪咕安卓
	_360_Android	= 10,	// 360安卓
}
