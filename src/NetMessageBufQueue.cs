/*
 * Pools outgoing message buffers for Sender. CreateBuf reuses a pooled NetMessageBuf or makes a
 * new one, and the filled buffer goes on a FIFO wait list. GetNextBuf takes from the front of that
 * list, and sent buffers are cleared and returned to the pool. NetMessageEvent holds the handlers
 * for one message id, with add and remove synchronized on the instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Extension;
using Game.Extension.Utils;


public class NetMessageBuf : Base
{
    public byte[] datas;
    public int length;
    public int id;

    public NetMessageBuf()
    {

    }

    public void Init()
    {
        // Always allocates a fresh array, so a recycled buffer never reuses its old bytes. Sender
        // passes the same 10086 as the encoding capacity.
        this.datas = new byte[10086];
    }

    public void Clear()
    {
        this.datas = null;
        this.length = 0;
        this.id = 0;
    }
    
    protected override void DisposeUnmanaged()
    {
        Clear();
    }
}

public class NetMessageBufQueue : Base
{
    private List<NetMessageBuf> recycleList;
    private List<NetMessageBuf> waitList;

    public NetMessageBufQueue()
    {

    }

    public void Init()
    {
        this.recycleList = new List<NetMessageBuf>();
        this.waitList = new List<NetMessageBuf>();
    }

    public NetMessageBuf CreateBuf()
    {
        NetMessageBuf buf = null;
        if(recycleList.Count > 0)
        {
            // The pool hands out its oldest entry first.
            buf = recycleList[0];
            recycleList.RemoveAt(0);
        }
        else
        {
            buf = new NetMessageBuf();
        }
        // Init runs for reused buffers too, replacing the array that Clear set to null.
        buf.Init();
        return buf;
    }

    public bool GetNextBuf(out NetMessageBuf buf)
    {
        bool result = false;
        buf = null;
        if (waitList.Count > 0)
        {
            buf = waitList[0];
            waitList.RemoveAt(0);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Moves every waiting buffer to the pool unsent and without clearing it.
    /// </summary>
    public void RecycleBuf()
    {
        for(int i = 0; i < waitList.Count; i++)
        {
            recycleList.Add(waitList[i]);
        }
        waitList.Clear();
        waitList.TrimExcess();
    }

    public void RecycleBuf(NetMessageBuf buf)
    {
        buf.Clear();
        recycleList.Add(buf);
    }
    public void InsertWaitList(NetMessageBuf buf)
    {
        waitList.Add(buf);
    }

    protected override void DisposeUnmanaged()
    {
        GeneralUtils.Destroy(ref recycleList);
        GeneralUtils.Destroy(ref waitList);
    }
}


public class NetMessageEvent : Base
{
    public delegate void MessageEventHandler(ref byte[] datas, int length);
    public event MessageEventHandler _MessageEventListener
    {
        // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls do
        // not lose handlers.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            eventHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            eventHandler -= value;
        }
    }

    public MessageEventHandler eventHandler;

    public NetMessageEvent()
    {

    }

    public void Dispatch(ref byte[] datas, int length)
    {
        if(null != eventHandler)
        {
            // Handlers get the buffer by ref, so a handler that assigns datas changes the array
            // seen by the handlers after it.
            eventHandler(ref datas, length);
        }
    }
}
