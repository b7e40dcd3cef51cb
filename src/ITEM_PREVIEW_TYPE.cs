/// <summary>
/// Preview kinds for hero and equipment. MAX equals 2, the count.
/// </summary>
public enum ITEM_PREVIEW_TYPE
{
    HERO,
    EQUIPMENT,
    MAX
}
