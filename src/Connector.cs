/*
 * Opens, watches and closes one TcpClient supplied from outside, and reports results through a
 * NetEventDispatcher. Init supplies the dispatcher and Reset supplies the client, and both must
 * come first, because the connect methods use them without null checks. The asynchronous connect
 * finishes on a socket callback that only sets a flag. OnUpdate later turns that flag into a
 * success or failure event on the update loop. isConnected holds the last reported state, so
 * OnUpdate can notice a dropped link and raise one disconnect event.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Connect game server in async method.
/// </summary>
public class Connector : MonoExtension
{
    //0:  init
    //1:  connect succeed
    //2:  connect failed
    //3:  already connected
    public enum NET_CONNECTED_RESULT
    {
        UNKNOWN         = 0,
        SUCCESSED       = 1,
        FAILED          = 2,
        CONNECTED       = 3,
    };

    private string ip = "192.168.7.180";
    private int port = 10000;
    private TcpClient tcpClient = null;
    private NetEventDispatcher eventDispatcher;

    /// <summary>
    /// Set on the connect callback thread and cleared in OnUpdate. It marks that a BeginConnect has
    /// finished, whether or not it succeeded.
    /// </summary>
    public bool isConnectCompleted = false;
    /// <summary>
    /// Last state reported to listeners. Comparing it with tcpClient.Connected lets OnUpdate spot a
    /// link that dropped after a successful connect.
    /// </summary>
    public bool isConnected = false;

    protected override void OnUpdate()
    {
        if(null == tcpClient)
        {
            return;
        }

        if(isConnectCompleted)
        {
            // Cleared first, so each finished BeginConnect produces one connect event.
            isConnectCompleted = false;
            if (!tcpClient.Connected)
            {
                this.isConnected = false;
                SendConnectResult(NET_CONNECTED_RESULT.FAILED);
            }
            else
            {
                this.isConnected = true;
                SendConnectResult(NET_CONNECTED_RESULT.SUCCESSED);
            }
        }

        // Catches a connection lost outside Disconnect: the socket reports not connected while the
        // last reported state was connected. Clearing isConnected keeps the disconnect event from
        // firing again on the next update.
        if(null != tcpClient && !tcpClient.Connected && isConnected)
        {
            this.isConnected = false;
            eventDispatcher.DoDisconnectEvent();
        }
    }

    protected override void OnPause(bool isPause)
    {
        // Pausing drops the connection, and nothing here reconnects on resume.
        if (isPause)
        {
            Disconnect();
        }
    }

    protected override void OnRelease()
    {
        Disconnect();
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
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

    /// <summary>
    /// Sets the I.
    /// </summary>
    /// <param name="ip">Ip.</param>
    /// <param name="port">Port.</param>
    public void SetIPPort(string ip, int port)
    {
        this.ip = ip;
        this.port = port;
    }

    /// <summary>
    /// Connect specified ip and port in async model.
    /// </summary>
    public void AsyncConnect()
    {
        // tcpClient must already be set by Reset. A client that is already connected gets a
        // CONNECTED event at once instead of a second connect attempt.
        if (tcpClient.Connected == false)
        {
            isConnectCompleted = false;
            // The client is passed as async state, so the callback ends the same client even if
            // Reset swaps tcpClient before the connect completes.
            tcpClient.BeginConnect(ip, port, new AsyncCallback(OnAsyncConnectCompleted), tcpClient);
        }
        else
        {
            SendConnectResult(NET_CONNECTED_RESULT.CONNECTED);
        }
    }

    /// <summary>
    /// Raises the asyncConnect completed event.
    /// </summary>
    /// <param name="ar">Ar.</param>
    private void OnAsyncConnectCompleted(IAsyncResult ar)
    {
        // Runs on a thread-pool thread, not the Unity main thread, so it only records completion
        // and leaves event dispatch to OnUpdate.
        TcpClient client = (TcpClient)ar.AsyncState;
        try
        {
            // A failed connect throws here. The error is logged and the flag is still set, and
            // OnUpdate tells failure from success by checking Connected.
            client.EndConnect(ar);
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }

        Monitor.Enter(this);
        try
        {
            isConnectCompleted = true;
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
        finally 
        {
            Monitor.Exit(this);
        }
    }

    /// <summary>
    /// Connect the specified ip and port.
    /// </summary>
    public NET_CONNECTED_RESULT SyncConnect()
    {
        NET_CONNECTED_RESULT result = NET_CONNECTED_RESULT.UNKNOWN;
        // Blocks the calling thread until Connect returns or throws, and raises the connect event
        // directly rather than through OnUpdate.
        if (tcpClient.Connected == true)
        {
            result = NET_CONNECTED_RESULT.CONNECTED;
            SendConnectResult(result);
            return result;
        }

        bool exceptionCatched = false;
        try
        {
            tcpClient.Connect(ip, port);
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            exceptionCatched = true;
        }

        if (exceptionCatched)
        {
            result = NET_CONNECTED_RESULT.FAILED;
            isConnected = false;
        }
        else
        {
            result = NET_CONNECTED_RESULT.SUCCESSED;
            isConnected = true;
        }
        SendConnectResult(result);
        return result;
    }

    /// <summary>
    /// Disconnect this instance.
    /// </summary>
    public void Disconnect()
    {
        // Returns without any event when there is no client or it is not connected.
        if (null == tcpClient || tcpClient.Connected == false)
        {
            return;
        }
        
        bool exceptionCatched = false;
        try
        {
            tcpClient.Close();
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            exceptionCatched = true;
        }

        // The disconnect event is raised only after Close succeeds. isConnected is cleared before
        // it, so OnUpdate does not report the same drop a second time.
        if(!exceptionCatched)
        {
            isConnected = false;
            eventDispatcher.DoDisconnectEvent();
        }
    }

    /// <summary>
    /// Sends the connect result.
    /// </summary>
    /// <param name="result">Result.</param>
    private void SendConnectResult(NET_CONNECTED_RESULT result)
    {
        eventDispatcher.DoConnectEvent(result);
    }
}
