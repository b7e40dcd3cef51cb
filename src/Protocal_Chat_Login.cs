/// <summary>
/// Chat login message whose decoded body is one big-endian int, channelId, after the 4-byte header.
/// Encoding packs no body, so size comes out as 0, length as 4 and the returned size as 4. Decoding
/// reads channelId from startIndex+4 and then reads the header from index 0, which sets id and
/// length from the wire bytes.
/// </summary>
public class Protocal_Chat_Login : Protocol
{
    public int channelId;

    public Protocal_Chat_Login()
    {

    }

    public override void EncodeToBuffer(ref byte[] buf, ref int size, int startIndex)
    {
        PackBuffer msgBuffer = new PackBuffer(ref buf, size, startIndex + NetManager.NetProtocolHeadLength);
        size = msgBuffer.GetSize();
        length = (ushort)(size + NetManager.NetProtocolHeadLength);
        int protocolSize = NetManager.NetProtocolHeadLength;
        size = size + protocolSize;
        base.EncodeToBuffer(ref buf, ref protocolSize, 0);
    }

    public override void DecodeToBuffer(ref byte[] buf, int startIndex, int tailIndex)
    {
        UnpackBuffer msgBuffer = new UnpackBuffer(ref buf, startIndex + NetManager.NetProtocolHeadLength, tailIndex);
        channelId = msgBuffer.UnPackInt();
        int msgSize = msgBuffer.GetSize();
        length = (ushort)(msgSize + NetManager.NetProtocolHeadLength);
        int protocolSize = NetManager.NetProtocolHeadLength;
        base.DecodeToBuffer(ref buf, 0, protocolSize);
    }
}
