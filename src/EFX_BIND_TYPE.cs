/// <summary>
/// Effect binding kinds. NONE is zero, the default when nothing is assigned.
/// </summary>
public enum EFX_BIND_TYPE
{
    NONE,
    BONE,
    ACTOR,
    DUMMY,
}
