/*
 * Manages one TCP connection. Init adds Sender, Receiver and Connector components to this
 * GameObject and gives the receiver and connector one shared event dispatcher, so connect,
 * disconnect and message callbacks registered here all go through it. The order of calls is Init,
 * SetIPPort, Reset, then a connect call, because Reset creates the TcpClient the three components
 * use. Most public methods just forward to these components.
 */
using System;
using System.Net.Sockets;
using Game.Context;
using Game.Extension.Utils;
using UnityEngine;

/// <summary>
/// 用于管理TcpClient和TCP的连接，<para/>
/// 创建Tcp客户端切版本发生变化都需要创建新的TcpInstance
/// </summary>
public class TcpInstance : MonoExtension
{
    private TcpClient tcpClient;
    private Sender sender;
    private Receiver receiver;
    private Connector connector;

    private NetEventDispatcher eventDispatcher;

    public string _Name { get; private set; }

    /// <summary>
    /// 初始化, 仅初始化管理实例, <para/>
    /// 初始化后需要设置连接地址和端口, 然后调用Reset才能进行Tcp通讯
    /// </summary>
    public void Init(string name)
    {
        _Name = name;

        eventDispatcher = new NetEventDispatcher();
        eventDispatcher.Init();

        sender = UnityUtils.AddComponent<Sender>(_CachedGameObject, false);
        sender.Init();

        receiver = UnityUtils.AddComponent<Receiver>(_CachedGameObject, false);
        receiver.Init(eventDispatcher);

        connector = UnityUtils.AddComponent<Connector>(_CachedGameObject, false);
        connector.Init(eventDispatcher);
    }

    /// <summary>
    /// 设置连接地址和端口
    /// </summary>
    public void SetIPPort(string ip, int port)
    {
        // Relies on Init having run, since the connector is created there.
        connector.SetIPPort(ip, port);
    }

    /// <summary>
    /// 重置Tcp通讯
    /// </summary>
    public void Reset()
    {
        // Each Reset builds a new TcpClient and hands that same client to all three components, so
        // they always work on one shared client.
        tcpClient = new TcpClient();
        sender.Reset(tcpClient);
        receiver.Reset(tcpClient);
        connector.Reset(tcpClient);
    }

    /// <summary>
    /// 进行异步连接
    /// </summary>
    public void AsyncConnect()
    {
        connector.AsyncConnect();
    }

    /// <summary>
    /// 同步进行连接
    /// </summary>
    /// <returns></returns>
    public Connector.NET_CONNECTED_RESULT SyncConnect()
    {
        return connector.SyncConnect();
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    public void Disconnect()
    {
        connector.Disconnect();
    }

    /// <summary>
    /// 发送消息协议
    /// </summary>
    /// <param name="protocol"></param>
    public void SendMessage(Protocol protocol)
    {
        sender.SendMessage(protocol);
    }

    /// <summary>
    /// 注册连接事件的监听函数
    /// </summary>
    public void RegisterConnectEventHandler(Action<Connector.NET_CONNECTED_RESULT> handler)
    {
        // These are plain delegate operations: adding a handler twice makes it run twice, and
        // removing one that was never added does nothing.
        eventDispatcher.connectHandler += handler;
    }

    /// <summary>
    /// 注销连接事件的监听函数
    /// </summary>
    public void UnRegisterConnectEventHandler(Action<Connector.NET_CONNECTED_RESULT> handler)
    {
        eventDispatcher.connectHandler -= handler;
    }

    /// <summary>
    /// 注册断开事件的监听函数
    /// </summary>
    public void RegisterDisconnectEventHandler(Action handler)
    {
        eventDispatcher.disconnectHandler += handler;
    }

    /// <summary>
    /// 注销断开事件的监听函数
    /// </summary>
    public void UnRegisterDisconnectEventHandler(Action handler)
    {
        eventDispatcher.disconnectHandler -= handler;
    }

    /// <summary>
    /// 注册消息事件的监听函数
    /// </summary>
    public void RegisterMessageEventHandler(ushort id, NetMessageEvent.MessageEventHandler handler)
    {
        // Handlers are kept by message id in the dispatcher that the receiver also uses.
        eventDispatcher.RegisterMessageEvent(id, handler);
    }

    /// <summary>
    /// 注销消息事件的监听函数
    /// </summary>
    public void UnRegisterMessageEventHandler(ushort id, NetMessageEvent.MessageEventHandler handler)
    {
        eventDispatcher.UnRegisterMessageEvent(id, handler);
    }

    /// <summary>
    /// 是否已连接
    /// </summary>
    public bool IsConnected() { return null != connector && connector.isConnected; }

    protected override void OnRelease()
    {
        // On release the tcpClient field is passed by reference to GeneralUtils.Destroy.
        GeneralUtils.Destroy(ref tcpClient);
    }
}
