/// <summary>
/// Data holder for one chat entry: its message type, a formatted text and a plain text.
/// </summary>
public class ChatMessageItem : Game.Extension.Base {
    public MessageTypes messageType;
    public string message;
    public string pureMessage;
    public ChatMessageItem() {}
}
