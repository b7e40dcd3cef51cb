/// <summary>
/// Separates normal messages from system messages, as 0 and 1.
/// </summary>
public enum MessageTypes
{
    Normal,
    System
}
