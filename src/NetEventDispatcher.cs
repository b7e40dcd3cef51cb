/*
 * Routes network events to listeners. Connect results and disconnects go to two public delegates,
 * and each incoming message goes to the NetMessageEvent registered under its ushort id. Init must
 * run before any register, unregister or message dispatch, since it creates the id table. Receiver
 * calls DoMessageEvent, and Connector calls the connect and disconnect methods.
 */
using System;
using System.Collections.Generic;
using Game.Extension;
using Game.Extension.Utils;

public class NetEventDispatcher : Base
{
    private Dictionary<ushort, NetMessageEvent> messageEventSet;
    public Action<Connector.NET_CONNECTED_RESULT> connectHandler;
    public Action disconnectHandler;

    public NetEventDispatcher()
    {

    }

    public void Init()
    {
        messageEventSet = new Dictionary<ushort, NetMessageEvent>();
    }

    public void DoMessageEvent(ushort id, ref byte[] datas, int length)
    {
        NetMessageEvent messageEvent = null;
        // Messages whose id has never been registered are logged and dropped.
        if(GetNetMessageEvent(id, out messageEvent))
        {
            messageEvent.Dispatch(ref datas, length);
        }
        else
        {
            UnityEngine.Debug.LogError("Can NOT find NetMessageEvent with id:" + id);
        }

    }

    public void DoConnectEvent(Connector.NET_CONNECTED_RESULT result)
    {
        GeneralUtils.Invoke(ref connectHandler, result);
    }

    public void DoDisconnectEvent()
    {
        GeneralUtils.Invoke(ref disconnectHandler);
    }

    public void RegisterMessageEvent(ushort id, NetMessageEvent.MessageEventHandler handler)
    {
        NetMessageEvent messageEvent = null;
        // There is one NetMessageEvent per id, created on first registration. Later handlers for
        // the same id are combined onto it, so one message reaches all of them.
        if(!messageEventSet.ContainsKey(id))
        {
            messageEvent = new NetMessageEvent();
            messageEventSet.Add(id, messageEvent);
        }
        else
        {
            messageEvent = messageEventSet[id];
        }
        messageEvent._MessageEventListener += handler;
    }

    public void UnRegisterMessageEvent(ushort id, NetMessageEvent.MessageEventHandler handler)
    {
        NetMessageEvent messageEvent = null;
        // Unregistering leaves the id's entry in place even when no handlers remain. Dispatch then
        // finds a null handler and does nothing, and the id is no longer logged as unknown.
        if(GetNetMessageEvent(id, out messageEvent))
        {
            messageEvent._MessageEventListener -= handler;
        }
    }

    private bool GetNetMessageEvent(ushort id, out NetMessageEvent result)
    {
        result = null;
        return messageEventSet.TryGetValue(id, out result);
    }
}
