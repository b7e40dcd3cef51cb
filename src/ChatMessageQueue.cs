/*
 * Keeps a capped queue of chat items in the list itself, backed by a pool of spare ChatMessageItem
 * objects that InitQueue fills. AddMessage takes a spare from the pool, first evicting the oldest
 * item once the cap is reached. GetMessage returns an item to the pool before handing it to a
 * callback. InitQueue must run before AddMessage.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Game.Data;


public class ChatMessageQueue : List<ChatMessageItem>
{
    public enum SortTypes
    {
        Message,
    }

    private int maxQueuedMessage;
    /// <summary>
    /// Spare items. Each object moves between this pool and the queue, so after one InitQueue the
    /// two hold maxQueuedMessage items together.
    /// </summary>
    private List<ChatMessageItem> cachedMessages = new List<ChatMessageItem>();

    // Constructor
    public ChatMessageQueue()
    {
    }

    // initialize with ChatMessageItem cache
    public void InitQueue(int inMaxQueuedMessage)
    {
        this.maxQueuedMessage = inMaxQueuedMessage;

        for (int i = 0; i < this.maxQueuedMessage; i++)
        {
            this.cachedMessages.Add(new ChatMessageItem());
        }
    }

    public void GetMessage(int index, Action<ChatMessageItem> onGetMessage)
    {
        Game.Extension.Utils.GeneralUtils.Assert((index < this.Count));
        Game.Extension.Utils.GeneralUtils.Assert(null != onGetMessage);

        ChatMessageItem chatItem = this[index];

        this.RemoveMessage(chatItem);

        // The item is already back in the pool here, so a later AddMessage can overwrite its text.
        onGetMessage(chatItem);
    }


    public void AddMessage(string message, string pureMessage)
    {
        if (this.Count >= this.maxQueuedMessage)
        {
            // Example: with a cap of 3 and three live items, index 0 goes to the end of the pool;
            // if the pool was empty, that same object is reused below.
            ChatMessageItem chatItem = this[0];
            this.RemoveMessage(chatItem);
        }

        ChatMessageItem newItem = this.AddMessage(this.cachedMessages[0]);
        newItem.message = message;
        newItem.pureMessage = pureMessage;

        InterfaceManager.DispatchEvent("Add.Chat", HashParameters.Build("chat", newItem));
    }

    public void SortByMessageType(SortTypes sortType)
    {
        switch (sortType)
        {
            case SortTypes.Message:
                {
                    // sort chat by message type
                    this.Sort(ChatMessageQueue.SortByMessageType);
                }
                break;
        }
    }


    private ChatMessageItem AddMessage(ChatMessageItem messageItem)
    {
        this.cachedMessages.Remove(messageItem);
        this.Add(messageItem);

        return messageItem;
    }

    private void RemoveMessage(ChatMessageItem messageItem)
    {
        this.Remove(messageItem);

        this.cachedMessages.Add(messageItem);
    }

    private static int SortByMessageType(ChatMessageItem item1, ChatMessageItem item2)
    {
        if (item1.messageType < item2.messageType)
        {
            return (-1);
        }
        else if (item1.messageType > item2.messageType)
        {
            return (1);
        }

        return (0);
    }
}
