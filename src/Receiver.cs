/*
 * Reads bytes from the connected TcpClient on each update and cuts them into messages using each
 * header's length. Every complete message is handed to NetEventDispatcher by id. Bytes of an
 * unfinished message stay at the front of receiveDatas until later reads complete it. Init and
 * Reset supply the dispatcher and client, and nothing is read while the client is null or
 * disconnected.
 */
using System.Net.Sockets;
using UnityEngine;
using Game.Extension.Utils;

/// <summary>
/// Recevier
/// </summary>
public class Receiver : MonoExtension
{
    private TcpClient tcpClient;
    private NetEventDispatcher eventDispatcher;
    /// <summary>
    /// Count of buffered bytes not yet dispatched. Between updates these bytes always start at
    /// index 0 of receiveDatas.
    /// </summary>
    private int receivedBytes = 0;
    /// <summary>
    /// Reused only to parse each header's id and length.
    /// </summary>
    private Protocol protocol = new Protocol();
    private byte[] receiveDatas = new byte[4096];
    /// <summary>
    /// Each message is copied here starting at index 0, so handlers see the header at 0 and the
    /// body at 4. The same array is reused for every message.
    /// </summary>
    private byte[] messageDatas = new byte[4096];

    public Receiver()
    {

    }

    /// <summary>
    /// Init the specified eventDispatcher.
    /// </summary>
    /// <param name="eventDispatcher">Event dispatcher.</param>
    public void Init(NetEventDispatcher eventDispatcher)
    {
        this.eventDispatcher = eventDispatcher;
    }

    /// <summary>
    /// Reset the specified tcpClient.
    /// </summary>
    /// <param name="tcpClient">Tcp client.</param>
    public void Reset(TcpClient tcpClient)
    {
        this.tcpClient = tcpClient;
    }

    protected override void OnUpdate()
    {
        if(null == tcpClient || !tcpClient.Connected)
        {
            return;
        }

        try
        {
            NetworkStream stream = tcpClient.GetStream();
            if (stream.DataAvailable)
            {
                try
                {
                    // Reads only into the free tail of the buffer, after the bytes kept from
                    // earlier updates.
                    int nameLength = receiveDatas.Length - receivedBytes;
                    int bytes = stream.Read(receiveDatas, receivedBytes, nameLength);
                    receivedBytes += bytes;

                    uint beginPoint = 0;
                    while (receivedBytes >= NetManager.NetProtocolHeadLength)
                    {
                        // The header is parsed at the current offset. The message length it gives
                        // includes those four header bytes.
                        protocol.DecodeToBuffer(ref receiveDatas, (int)beginPoint, (int)(beginPoint + NetManager.NetProtocolHeadLength));     

                        int messageLength = protocol.length;
                        // A length below the header size or above either 4096-byte buffer cannot
                        // be framed. All buffered bytes are dropped, and reading restarts from an
                        // empty buffer.
                        if (messageLength < NetManager.NetProtocolHeadLength
                            || messageLength > receiveDatas.Length
                            || messageLength > messageDatas.Length)
                        {
                            Debug.LogError("Invalid net message length:" + messageLength + ", id:" + protocol.id);
                            beginPoint = 0;
                            receivedBytes = 0;
                            break;
                        }

                        // Partial message: stop and wait for more bytes.
                        if (receivedBytes < messageLength)
                        {
                            break;
                        }
                        GeneralUtils.Copy(receiveDatas, beginPoint, messageDatas, (uint)(0), (uint)(messageLength));
                        try
                        {
                            // A throwing handler is logged and skipped, so the remaining buffered
                            // messages are still dispatched.
                            eventDispatcher.DoMessageEvent(protocol.id, ref messageDatas, messageLength);
                        }
                        catch(System.Exception ex)
                        {
                            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                        }
                        // Example: 10 bytes buffered with a first message of length 6 leave
                        // beginPoint at 6 and 4 bytes, enough for the next header. If that header
                        // says 8, the loop stops and the 4 bytes are moved to the front.
                        beginPoint = beginPoint + protocol.length;
                        receivedBytes -= protocol.length;
                    }
                    if (beginPoint > 0 && receivedBytes > 0)
                    {
                        System.Array.Copy(receiveDatas, (int)beginPoint, receiveDatas, 0, receivedBytes);
                    }
                }
                catch(System.Exception ex)
                {
                    Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                }  
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }    
    }
}
