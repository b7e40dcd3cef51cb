/// <summary>
/// Chat message. After the header come three length bytes for account, name and message, then the
/// three byte arrays in that order with no separators. Each length travels as one byte, so each
/// array must be at most 255 bytes and match its length field, since the arrays are written whole.
/// Accounts of 4, names of 5 and messages of 10 bytes give a body of 3 + 19 = 22 and a length of
/// 26. Decoding reads the three lengths first, slices the arrays in the same order and then reads
/// the header from index 0.
/// </summary>
public class Protocol_Chat_Message : Protocol
{
    public byte[] account;
    public byte[] name;
    public byte[] message;
    public int accountLength;
    public int nameLength;
    public int messageLength;

    public Protocol_Chat_Message()
    {

    }

    public override void EncodeToBuffer(ref byte[] buf, ref int size, int startIndex)
    {
        PackBuffer msgBuffer = new PackBuffer(ref buf, size, startIndex + NetManager.NetProtocolHeadLength);
        msgBuffer.PackByte((byte)accountLength);
        msgBuffer.PackByte((byte)nameLength);
        msgBuffer.PackByte((byte)messageLength);

        msgBuffer.PackByteArray(ref account);
        msgBuffer.PackByteArray(ref name);
        msgBuffer.PackByteArray(ref message);
        size = msgBuffer.GetSize();
        length = (ushort)(size + NetManager.NetProtocolHeadLength);
        int protocolSize = NetManager.NetProtocolHeadLength;
        size = size + protocolSize;
        base.EncodeToBuffer(ref buf, ref protocolSize, 0);
    }

    public override void DecodeToBuffer(ref byte[] buf, int startIndex, int tailIndex)
    {
        UnpackBuffer msgBuffer = new UnpackBuffer(ref buf, startIndex + NetManager.NetProtocolHeadLength, tailIndex);
        accountLength = msgBuffer.UnPackByte();
        nameLength = msgBuffer.UnPackByte();
        messageLength = msgBuffer.UnPackByte();
        account = new byte[accountLength];
        account = msgBuffer.UnPackByteArray((short)accountLength);

        name = new byte[nameLength];
        name = msgBuffer.UnPackByteArray((short)nameLength);

        message = new byte[messageLength];
        message = msgBuffer.UnPackByteArray((short)messageLength);

        int msgSize = msgBuffer.GetSize();
        length = (ushort)(msgSize + NetManager.NetProtocolHeadLength);
        int protocolSize = NetManager.NetProtocolHeadLength;
        base.DecodeToBuffer(ref buf, 0, protocolSize);
    }
}
