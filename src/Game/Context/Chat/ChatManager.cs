/*
 * Runs the chat connection on a dedicated TCP instance registered with NetManager at init and
 * released on delete. Login data supplies the server address and mute time. Outgoing text goes
 * through a GM command check, a mute check and a banned-word check before its fields are encoded
 * as UTF-8 into a protocol and sent. Incoming messages 1001, 1002 and 1003 are decoded, formatted
 * with localized templates and pushed into ChatMessageQueue. Channel changes are also broadcast as
 * "Refresh.Channel" events. Open connects to whatever address ReadChatInfo last set.
 */
namespace Game.Context.Chat {
    public class ChatManager : Game.Extension.BaseManager<Game.Context.Chat.ChatManager> {
        /// <summary>
        /// False before OnInit has created the instance.
        /// </summary>
        public bool _IsConnected { get { return null != chatInstance && chatInstance.IsConnected(); } }
        public int _CurrentChannel { get { return currentChannel; } }
        private const string chatTcpName = "_ChatTcpInstance";
        private TcpInstance chatInstance;
        public ChatMessageQueue _ChatMessageQueue;
        public System.Action<string> _OnChatFailed;
        /// <summary>
        /// Chat is refused while the user's client time is below this value.
        /// </summary>
        public uint _NoSpeakTime;
        /// <summary>
        /// Updated only by the server's channel switch and login replies, not by SendSwitchChannel.
        /// </summary>
        private int currentChannel;
        public ChatManager() {}
        /// <summary>
        /// The queue is created before handlers are registered, so a message arriving right after
        /// registration has somewhere to go.
        /// </summary>
        protected override bool OnInit() {
            _ChatMessageQueue = new ChatMessageQueue();
            _ChatMessageQueue.InitQueue(Constant._Max_ChatMessageSaved);
            chatInstance = GlobalMonoSingleton<NetManager>._Get.RegisterTcpInstance(chatTcpName);
            RegisterEventHandle();
            return base.OnInit();
        }
        protected override void OnDelete() {
            // Handlers come off before the instance is deleted, so no callback reaches a released
            // instance.
            UnRegisterEventHandle();
            GlobalMonoSingleton<NetManager>._Get.DeleteTcpInstance(chatInstance);
        }
        public bool IsChatDisabled() {
            return GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._ClientTime < _NoSpeakTime;
        }
        /// <summary>
        /// If the "chat" block is missing, it logs and keeps the previous address and mute time.
        /// </summary>
        public void ReadChatInfo(System.Collections.Hashtable messageData) {
            System.Collections.Hashtable chatInfo = HashParameters.Get<System.Collections.Hashtable>(messageData, "chat", null);
            if (chatInfo == null) {
                UnityEngine.Debug.Log("#Chat server info is not set!");
                return;
            }
            string ip = HashParameters.Get<string>(chatInfo, "ip", string.Empty);
            int port = HashParameters.Get<int>(chatInfo, "port", 0);
            UnityEngine.Debug.Log("#Chat address: IP " + ip + " Port " + port);
            chatInstance.SetIPPort(ip, port);
            _NoSpeakTime = HashParameters.Get<uint>(chatInfo, "NoSpeakTime", 0u);
        }
        public void GetMessage(int index,System.Action<ChatMessageItem> onGetMessage) {
            _ChatMessageQueue.GetMessage(index, onGetMessage);
        }
        public void SendChatMessage(string chatMessage) {
            if (chatMessage.Contains("@gm")) {
                Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGMCommand(HashParameters.Build(new object[] { "command", chatMessage }));
                return;
            }
            if (IsChatDisabled()) {
                Game.Extension.Utils.GeneralUtils.Invoke<string>(_OnChatFailed, Localization.Localize("UI_CHAT_CHATDISABLED"), false);
                return;
            }
            if (Game.Extension.TSingleton<Game.Data.DataManager>._Get.IsBanWords(chatMessage)) {
                Game.Extension.Utils.GeneralUtils.Invoke<string>(_OnChatFailed, Localization.Localize("UI_CHAT_CHAT_BANWORDS"), false);
                return;
            }
            var userData = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData;
            Protocol_Chat_Message protocol = new Protocol_Chat_Message();
            protocol.id = 1001;
            protocol.account = Game.Extension.Utils.GeneralUtils.StringToUtf8Bytes(userData.account);
            // Lengths are UTF-8 byte counts, not character counts: two characters of three bytes
            // each give 6.
            protocol.accountLength = protocol.account.Length;
            // Falls back to the account when the role name is null or empty.
            protocol.name = Game.Extension.Utils.GeneralUtils.StringToUtf8Bytes(string.IsNullOrEmpty(userData.roleName) ? userData.account : userData.roleName);
            protocol.nameLength = protocol.name.Length;
            protocol.message = Game.Extension.Utils.GeneralUtils.StringToUtf8Bytes(chatMessage);
            protocol.messageLength = protocol.message.Length;
            chatInstance.SendMessage(protocol);
        }
        /// <summary>
        /// The channel is not changed locally; currentChannel follows the server's 1002 reply.
        /// </summary>
        public void SendSwitchChannel(int channelId) {
            Protocol_Chat_Channel protocol = new Protocol_Chat_Channel();
            protocol.id = 1002;
            protocol.account = Game.Extension.Utils.GeneralUtils.StringToUtf8Bytes(GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData.account);
            protocol.accountLength = protocol.account.Length;
            protocol.channelId = channelId;
            chatInstance.SendMessage(protocol);
        }
        /// <summary>
        /// The one-argument form uses the same text as both the displayed and the plain content.
        /// </summary>
        public void AddChatMessage(string chatMessage) {
            _ChatMessageQueue.AddMessage(chatMessage, chatMessage);
        }
        public void AddChatMessage(string chatMessage,string pureContent) {
            _ChatMessageQueue.AddMessage(chatMessage, pureContent);
        }
        private void RegisterEventHandle() {
            chatInstance.RegisterConnectEventHandler(ConnectHandler);
            chatInstance.RegisterDisconnectEventHandler(DisconnecHandler);
            // 1001 chat message, 1002 channel switch, 1003 chat login.
            chatInstance.RegisterMessageEventHandler(1001, ReceiveChatMessage);
            chatInstance.RegisterMessageEventHandler(1002, ReceiveSwitchChannel);
            chatInstance.RegisterMessageEventHandler(1003, ReceiveChatLogin);
        }
        private void UnRegisterEventHandle() {
            chatInstance.UnRegisterConnectEventHandler(ConnectHandler);
            chatInstance.UnRegisterDisconnectEventHandler(DisconnecHandler);
            chatInstance.UnRegisterMessageEventHandler(1001, ReceiveChatMessage);
            chatInstance.UnRegisterMessageEventHandler(1002, ReceiveSwitchChannel);
            chatInstance.UnRegisterMessageEventHandler(1003, ReceiveChatLogin);
        }
        /// <summary>
        /// Only when not connected: the instance is reset, then an asynchronous connect starts, and
        /// its result is logged by ConnectHandler.
        /// </summary>
        public void Open() {
            if (!chatInstance.IsConnected()) {
                chatInstance.Reset();
                chatInstance.AsyncConnect();
            }
        }
        public void Close() {
            chatInstance.Disconnect();
        }
        private void ConnectHandler(Connector.NET_CONNECTED_RESULT result) {
            UnityEngine.Debug.Log("# Chat connect completed. Result " + result);
        }
        private void DisconnecHandler() {
            UnityEngine.Debug.Log("# Disconnect chat.");
        }
        private void ReceiveChatMessage(ref byte[] datas,int length) {
            Protocol_Chat_Message protocol = new Protocol_Chat_Message();
            protocol.DecodeToBuffer(ref datas, 0, length);
            string name = Game.Extension.Utils.GeneralUtils.Utf8BytesToString(protocol.name);
            string message = Game.Extension.Utils.GeneralUtils.Utf8BytesToString(protocol.message);
            string account = Game.Extension.Utils.GeneralUtils.Utf8BytesToString(protocol.account);
            UnityEngine.Debug.Log("# Chat Name:" + name + ", Message:" + message);
            // The full template gets account, name and message, while the plain template gets only
            // name and message.
            AddChatMessage(string.Format(Localization.Localize("UI_CHAT_NORMAL"), account, name, message), string.Format(Localization.Localize("UI_CHAT_NORMAL_P"), name, message));
        }
        private void ReceiveSwitchChannel(ref byte[] datas,int length) {
            Protocol_Chat_Channel protocol = new Protocol_Chat_Channel();
            protocol.DecodeToBuffer(ref datas, 0, length);
            string account = Game.Extension.Utils.GeneralUtils.Utf8BytesToString(protocol.account);
            int channelId = protocol.channelId;
            currentChannel = channelId;
            // The notice line is stored with empty plain content.
            AddChatMessage(string.Format(Localization.Localize("UI_CHAT_CHANNEL_SWITCHED"), channelId), string.Empty);
            InterfaceManager.DispatchEvent("Refresh.Channel", HashParameters.Build(new object[] { "channel", channelId }));
            UnityEngine.Debug.Log("# Switch channel: " + channelId + ", Account:" + account);
        }
        /// <summary>
        /// Sets the channel and raises the refresh event but adds no chat line.
        /// </summary>
        private void ReceiveChatLogin(ref byte[] datas,int length) {
            Protocal_Chat_Login protocol = new Protocal_Chat_Login();
            protocol.DecodeToBuffer(ref datas, 0, length);
            currentChannel = protocol.channelId;
            InterfaceManager.DispatchEvent("Refresh.Channel", HashParameters.Build(new object[] { "channel", currentChannel }));
            UnityEngine.Debug.Log("# Chat login, channel is: " + currentChannel);
        }
    }
}
