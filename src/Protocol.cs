/*
 * Base message that handles the wire header: id and then length, each a big-endian 16-bit value,
 * four bytes that match NetManager.NetProtocolHeadLength. Subclasses write their body after the
 * header and call these methods to fill or read it. length counts header plus body.
 */
using Game.Extension;
using Game.Extension.Utils;

public class Protocol : Base
{
    public ushort id;
    public ushort length;

    public Protocol()
    {

    }

    public virtual void EncodeToBuffer(ref byte[] buf, ref int size, int startIndex)
    {
        PackBuffer packBuffer = new PackBuffer(ref buf, size, startIndex);
        packBuffer.PackShort((short)id);
        packBuffer.PackShort((short)length);
        // size returns the end position, so a header written at index 0 leaves it at 4.
        size = packBuffer.GetCurrentPosition();
    }

    public virtual void DecodeToBuffer(ref byte[] buf, int startIndex, int tailIndex)
    {
        UnpackBuffer packBuffer = new UnpackBuffer(ref buf, startIndex, tailIndex);
        this.id = (ushort)packBuffer.UnPackShort();
        this.length = (ushort)packBuffer.UnPackShort();
        int protocolSize = packBuffer.GetCurrentPosition();
    }
}
