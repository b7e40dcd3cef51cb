/*
 * Reads values from a byte array between a start index and a tail index, advancing a cursor.
 * Integers are read as big-endian, the counterpart of PackBuffer, so bytes 0x00 0x0C decode to 12.
 * UnPackString reads a two-byte length followed by Encoding.Default bytes, and UnPackByteArray
 * reads a given count of raw bytes. The chat protocols and Receiver use this class to parse
 * headers and bodies.
 */
using System;
using System.Net;
using System.Text;
using Game.Extension;
using Game.Extension.Utils;

public class UnpackBuffer : Base
{
    private byte[] buffer;
    private int position;
    private int bufferSize;
    private int tailPosition;
    private int startPosition;

    public UnpackBuffer()
    {
        this.buffer = null;
        this.position = 0;
        this.bufferSize = 0;
        this.tailPosition = 0;
        this.startPosition = 0;
    }

    public UnpackBuffer(ref byte[] buf, int startIndex, int tailIndex)
    {
        this.set(ref buf, startIndex, tailIndex);
    }

    public void set(ref byte[] buf, int startIndex, int tailIndex)
    {
        this.buffer = buf;
        // The readable range runs from startIndex up to, but not including, tailIndex. Receiver
        // passes offset and offset+4 to read just one header.
        this.bufferSize = tailIndex - startIndex;
        this.startPosition = startIndex;
        this.position = startIndex;
        this.tailPosition = tailIndex;
    }

    public byte UnPackByte()
    {
        GeneralUtils.Assert(position < tailPosition);
        return buffer[position++];
    }

    public short UnPackShort()
    {
        GeneralUtils.Assert(position < tailPosition);
        // BitConverter reads in machine order, and NetworkToHostOrder then converts from
        // big-endian.
        short serNet = BitConverter.ToInt16(buffer, position);
        short val = IPAddress.NetworkToHostOrder(serNet);
        position += 2;
        return val;
    }

    public int UnPackInt()
    {
        GeneralUtils.Assert(position < tailPosition);
        int serNet = BitConverter.ToInt32(buffer, position);
        int val = IPAddress.NetworkToHostOrder(serNet);
        position += 4;
        return val;
    }

    public string UnPackString()
    {
        GeneralUtils.Assert(position < tailPosition);
        short length = UnPackShort();
        GeneralUtils.Assert(position + length <= tailPosition);
        byte[] bytes = new byte[length];
        for (int i = 0; i < length; i++)
        {
            bytes[i] = buffer[position + i];
        }
        position += length;

        string str = Encoding.Default.GetString(bytes);
        return str;
    }

    public byte[] UnPackByteArray(short length)
    {
        GeneralUtils.Assert(position + length <= tailPosition);
        byte[] byteArray = new byte[length];
        for (int i = 0; i < length; i++)
        {
            byteArray[i] = buffer[position + i];
        }
        position += length;
        return byteArray;
    }

    public int GetCurrentPosition()
    {
        return position;
    }
    public int GetSize()
    {
        // Bytes consumed since the start index, which the protocols use as the body size.
        return position - startPosition;
    }
    public void SetPointOffset(int offset)
    {
        position += offset;
    }
}
