/*
 * Queues encoded messages and writes them to the TcpClient, at most one per update. SendMessage
 * encodes a Protocol at index 0 of a pooled buffer and appends it to the wait list. OnUpdate sends
 * the oldest buffer when the client is connected. Init must precede SendMessage, and Reset
 * supplies the client.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using Game.Extension;

/// <summary>
/// Message sender.
/// </summary>
public class Sender : MonoExtension
{
    private TcpClient tcpClient;
    private NetMessageBufQueue sendQueue;

    public Sender()
    {

    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        this.sendQueue = new NetMessageBufQueue();
        this.sendQueue.Init();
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
        if(null != tcpClient && tcpClient.Connected)
        {
            NetMessageBuf buf = null;
            if (sendQueue.GetNextBuf(out buf))
            {
                bool exceptionCatched = false;
                try
                {
                    var stream = tcpClient.GetStream();
                    stream.Write(buf.datas, 0, buf.length);
                }
                catch (System.Exception ex)
                {
                    exceptionCatched = true;
                    Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                }

                if (!exceptionCatched)
                {
                    sendQueue.RecycleBuf(buf);
                }
                else
                {
                    // A failed write puts the buffer back at the end of the wait list, so it is
                    // retried after the messages queued behind it.
                    sendQueue.InsertWaitList(buf);
                }
            }
        }
    }

    /// <summary>
    /// Sends the message.
    /// </summary>
    /// <param name="protocol">Protocol.</param>
    public void SendMessage(Protocol protocol)
    {
        if (null != protocol)
        {
            NetMessageBuf buf = sendQueue.CreateBuf();
            buf.id = protocol.id;
            // Capacity passed to EncodeToBuffer, the same size NetMessageBuf.Init allocates. On
            // return, size holds the encoded length including the header.
            int size = 10086;
            protocol.EncodeToBuffer(ref buf.datas, ref size, 0);
            buf.length = size;
            sendQueue.InsertWaitList(buf);
        }
    }
}
