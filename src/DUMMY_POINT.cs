//挂接点
public enum DUMMY_POINT
{
    /// <summary>
    /// CENTER is the zero value, so an unset dummy point reads as CENTER.
    /// </summary>
    CENTER,
    TOP,
    BOTTOM,
    LEFT_HAND,
    RIGHT_HAND,
    WEAPON1,
    WEAPON2,
}
