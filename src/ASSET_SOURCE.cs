/// <summary>
/// Asset source options LOCAL, ONLINE and EDITOR; LOCAL is the zero default.
/// </summary>
public enum ASSET_SOURCE
{
    LOCAL,
    ONLINE,
    EDITOR,
}
