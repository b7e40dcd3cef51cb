/// <summary>
/// Chat channel message. After the header come one byte of account length, a big-endian int
/// channelId and the account bytes. An account of 3 bytes gives a body of 1 + 4 + 3 = 8, a length
/// of 12 and a returned size of 12. The whole account array is written, so accountLength must equal
/// account.Length, and be at most 255 since it is sent as a byte, for decoding to read the account
/// back.
/// </summary>
public class Protocol_Chat_Channel : Protocol
{
    public byte[] account;
    public int channelId;
    public int accountLength;

    public Protocol_Chat_Channel()
    {

    }

    public override void EncodeToBuffer(ref byte[] buf, ref int size, int startIndex)
    {
        PackBuffer msgBuffer = new PackBuffer(ref buf, size, startIndex + NetManager.NetProtocolHeadLength);
        msgBuffer.PackByte((byte)accountLength);
        msgBuffer.PackInt(channelId);
        msgBuffer.PackByteArray(ref account);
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
        channelId = msgBuffer.UnPackInt();

        account = new byte[accountLength];
        account = msgBuffer.UnPackByteArray((short)accountLength);
        int msgSize = msgBuffer.GetSize();
        length = (ushort)(msgSize + NetManager.NetProtocolHeadLength);
        int protocolSize = NetManager.NetProtocolHeadLength;
        base.DecodeToBuffer(ref buf, 0, protocolSize);
    }
}
