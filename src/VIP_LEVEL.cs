/// <summary>
/// VIP档位
/// </summary>
public enum VIP_LEVEL
{
	ADVANCED	= 0,
	EXTREME		= 1,
    EXTREMEEX   = 2,
	/// <summary>
	/// MAX is 3, one past EXTREMEEX; valid tiers are 0 to 2.
	/// </summary>
	MAX			= 3,
}
