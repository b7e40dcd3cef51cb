using System;
using System.Collections;
using System.Collections.Generic;
using Game.Context.Chat;
using Game.Context.DataCommunication;
using Game.Context.Notify;
using Game.Extension;
using Game.Extension.Utils;

/// <summary>
/// The notices of the server the player logged in to (Game.Context.Notify): asked for once the
/// manager starts, kept by key, and shown in the chat or as a message text as their show type
/// says. ForceReinitialize on each login drops the previous server's notices.
/// </summary>
public sealed class NotifyManager : GlobalMonoSingleton<NotifyManager>
{
    private List<NotifyInfo> notifies = new List<NotifyInfo>();

    protected override void OnStart()
    {
        base.OnStart();
        TSingleton<DataCommunicationManager>._Get.SendGetNotify(HashParameters.Build(
            "onSuccess", new Action<Hashtable>(ReceiveNotify)));
    }

    protected override void OnDelete()
    {
        for (int i = 0; i < notifies.Count; i++)
        {
            notifies[i].Dispose();
        }
        notifies.Clear();
        base.OnDelete();
    }

    /// <summary>
    /// The reply's "NotifyList" holds one table per notice, keyed by the NotifyInfo field names.
    /// Notices no longer valid, and keys already shown, are skipped.
    /// </summary>
    private void ReceiveNotify(Hashtable message)
    {
        Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
        ArrayList list = HashParameters.Get<ArrayList>(data, "NotifyList", null);
        if (null == list) return;

        for (int i = 0; i < list.Count; i++)
        {
            Hashtable entry = HashParameters.Get<Hashtable>(list, i, null);
            if (null == entry) continue;

            NotifyInfo info = new NotifyInfo();
            info.notifyId = HashParameters.Get(entry, "notifyId", 0);
            info.type = (NOTIFY_SYSTEM_SUBEVENT)HashParameters.Get(entry, "type", 0);
            info.content = HashParameters.Get(entry, "content", string.Empty);
            info.showType = (NOTIFY_SHOW_TYPE)HashParameters.Get(entry, "showType", 0);
            info.showCounter = HashParameters.Get(entry, "showCounter", 1);
            info.showTimeSecond = HashParameters.Get(entry, "showTimeSecond", 0);
            info.key = HashParameters.Get(entry, "key", string.Empty);
            info.startTime = HashParameters.Get(entry, "startTime", 0);
            info.isValid = HashParameters.Get(entry, "isValid", true);

            if (!info.isValid || string.IsNullOrEmpty(info.content) || Contains(info.key))
            {
                info.Dispose();
                continue;
            }
            notifies.Add(info);
            Show(info);
        }
    }

    private bool Contains(string key)
    {
        if (string.IsNullOrEmpty(key)) return false;
        for (int i = 0; i < notifies.Count; i++)
        {
            if (notifies[i].key == key) return true;
        }
        return false;
    }

    private void Show(NotifyInfo info)
    {
        if ((info.showType & NOTIFY_SHOW_TYPE.NOTIFY_SHOW_CHAT) != 0)
        {
            TSingleton<ChatManager>._Get.AddChatMessage(info.content);
        }
        if ((info.showType & (NOTIFY_SHOW_TYPE.NOTIFY_SHOW_RUN | NOTIFY_SHOW_TYPE.NOTIFY_SHOW_POP)) != 0
            && InterfaceManager.IsInterfaceLoaded<MessageInterface>())
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageText(info.content);
        }
    }
}
