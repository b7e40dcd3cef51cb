/*
 * Writes values into a caller-owned byte array, advancing a cursor from a start index. Multi-byte
 * integers go out in network byte order, so PackShort(0x0102) writes 0x01 and then 0x02. The
 * capacity given to set bounds PackByte, PackShort and PackInt through asserts. GetSize reports
 * the bytes written since the start. Protocol and its subclasses use this class to build message
 * headers and bodies.
 */
using System.Net;
using System.Text;
using Game.Extension;
using Game.Extension.Utils;

public class PackBuffer : Base
{
    private byte[] buffer;
    private int position;
    private int bufferSize;
    private int tailPostion;
    private int startPosition;
    public PackBuffer()
    {
        this.buffer = null;
        this.position = 0;
        this.bufferSize = 0;
        this.tailPostion = 0;
        this.startPosition = 0;
    }

    public PackBuffer(ref byte[] buf, int bufSize, int startIndex)
    {
        this.set(ref buf, bufSize, startIndex);
    }

    public void set(ref byte[] buf, int bufSize, int startIndex)
    {
        this.buffer = buf;
        this.bufferSize = bufSize;
        this.startPosition = startIndex;
        this.position = startIndex;
        // The writable range is from startIndex up to, but not including, startIndex + bufSize.
        this.tailPostion = position + bufferSize;
    }

    public void PackByte(byte val)
    {
        int seed = tailPostion - position;
        GeneralUtils.Assert(seed > 0);
        buffer[position++] = val;
    }

    public void PackShort(short val)
    {
        int seed = tailPostion - position;
        // HostToNetworkOrder makes the value big-endian, so GetBytes yields the bytes in wire
        // order on any platform.
        short nVal = IPAddress.HostToNetworkOrder(val);
        byte[] bytes = System.BitConverter.GetBytes(nVal);
        int length = bytes.GetLength(0);
        GeneralUtils.Assert(seed >= length);
        for (int i = 0; i < bytes.GetLength(0); i++)
        {
            buffer[position++] = bytes[i];
        }
    }

    public void PackInt(int val)
    {
        int seed = tailPostion - position;
        int nVal = IPAddress.HostToNetworkOrder(val);
        byte[] bytes = System.BitConverter.GetBytes(nVal);
        int length = bytes.GetLength(0);
        GeneralUtils.Assert(seed >= length);

        for (int i = 0; i < bytes.GetLength(0); i++)
        {
            buffer[position++] = bytes[i];
        }
    }

    public void PackString(string str)
    {
        // The layout is a two-byte big-endian length followed by the Encoding.Default bytes,
        // matching UnPackString.
        byte[] bytes = Encoding.Default.GetBytes(str);
        short length = (short)bytes.GetLength(0);
        PackShort(length);

        for (int i = 0; i < length; i++)
        {
            buffer[position++] = bytes[i];
        }
    }

    /// <summary>
    /// Writes the raw bytes with no length prefix. The reader must learn the length elsewhere, as
    /// the chat protocols do by sending it in a separate byte.
    /// </summary>
    public void PackByteArray(ref byte[] byArray)
    {
        short length = (short)byArray.GetLength(0);
        for (int i = 0; i < length; i++)
        {
            buffer[position++] = byArray[i];
        }
    }
    public int GetCurrentPosition()
    {
        return position;
    }
    public int GetSize()
    {
        return position - startPosition;
    }
    /// <summary>
    /// Moves the cursor without writing. A negative offset moves it back.
    /// </summary>
    public void SetPointOffset(int offset)
    {
        position += offset;
    }
}
