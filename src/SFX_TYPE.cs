/// <summary>
/// Sound effect channels of AudioManager; channel 0 is the common one the other callers pass.
/// </summary>
public enum SFX_TYPE
{
	FEMALE = 1,
}
