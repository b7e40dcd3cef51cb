public enum PVP_BONUS_TYPE
{
	ATTACK			= 0,	// 攻击
	DEFENCE			= 1,	// 防御
	HP				= 2,	// 生命
	/// <summary>
	/// NONE is 3, not 0, so a zeroed bonus means ATTACK.
	/// </summary>
	NONE			= 3,	// 无
}
