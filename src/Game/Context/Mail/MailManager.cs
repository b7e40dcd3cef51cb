/*
 * Caches the player's mailbox on the client, fetches it from the server page by page, and keeps a
 * per-currency total of the money carried by loaded mails. ReadFlags takes the server's dirty flag
 * and marks the list stale. RequestMailList then pulls the next page, starting after lastID, and
 * ReadMailInfo turns the page's parallel arrays into MailItem objects that it appends to
 * mailItems. RemoveMail drops one item and lowers the money totals, which CanMailRewardBeReceived
 * reads to check currency caps when all mail is claimed at once. Changes to the list raise refresh
 * events for the interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Context.Friend;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;

namespace Game.Context.Mail
{
    public sealed class MailManager : BaseManager<MailManager>
    {
        /// <summary>
        /// Set from the server's MailDirty flag. While it is set, ContainsMails reports mail even
        /// when none is loaded.
        /// </summary>
        bool mailDirty;
        /// <summary>
        /// True once the server has reported the last page. False means RequestMailList still has
        /// pages to fetch.
        /// </summary>
        bool requestOver;
        List<MailItem> mailItems;
        /// <summary>
        /// ID of the last mail in the most recent page. It is sent as startID so the next request
        /// continues after it, and it is reset to 0 when the server asks for a reset.
        /// </summary>
        uint lastID;
        /// <summary>
        /// Keeps RequestMailList to one request in flight. Both server callbacks clear it.
        /// </summary>
        bool isRequesting;
        /// <summary>
        /// Sum of param2 per money type over all loaded MONEY mails. ReadMailInfo and RemoveMail
        /// keep it in step with mailItems.
        /// </summary>
        Dictionary<byte, uint> mailMoneyCount;

        protected override bool OnInit()
        {
            mailDirty = false;
            requestOver = true;
            isRequesting = false;
            mailItems = new List<MailItem>();
            mailMoneyCount = new Dictionary<byte, uint>();
            return base.OnInit();
        }


        public void ReadFlags(Hashtable messageData)
        {
            if (null == messageData)
            {
                return;
            }
            
            mailDirty = HashParameters.Get<byte>(messageData, "MailDirty") > 0 ? true : false;
            // A false dirty flag leaves requestOver as it was, so a fetch that is already pending
            // stays pending.
            if (mailDirty)
            {
                if (requestOver != false)
                {
                    requestOver = false;
                }
            }
            
            InterfaceManager.DispatchEvent("Refresh.MailNew", HashParameters.Build(
                "value", ContainsMails()));
        }

        public List<MailItem> GetMailList()
        {
            return mailItems;
        }

        /// <summary>
        /// Returns true while mail may exist on the server but is not loaded yet, so the new-mail
        /// marker shows before the list is fetched.
        /// </summary>
        public bool ContainsMails()
        {
            if (mailDirty || !requestOver)
            {
                return true;
            }
            return mailItems.Count > 0;
        }

        /// <summary>
        /// With oneKey, the cap is checked against all loaded mail of the same currency combined;
        /// otherwise it is checked against this mail's amount alone. Example: holding 90 friend
        /// points with loaded mails worth 15 in total, a one-key claim gives 105, which is refused
        /// if the cap is 100. Mail types other than money and heroes are always allowed, and notify
        /// stays empty whenever the claim is allowed.
        /// </summary>
        public bool CanMailRewardBeReceived(bool oneKey, MailItem mail, out string notify)
        {
            bool can = true;
            notify = string.Empty;
            UserData userData = FriendManager._Get.userData;
            if (mail.itemType == MAIL_ITEM_TYPE.MONEY)
            {
                MONEY_TYPE type = (MONEY_TYPE)mail.param1;
                uint m = userData.GetMoney(type);
                uint total = oneKey ? (m + GetMoneyCount((byte)type)) : (m + mail.param2);
                switch (type)
                {
                    case MONEY_TYPE.MT_FRIEND:
                        if (total > Constant._Max_FriendPoint)
                        {
                            can = false;
                            notify = Localization.Localize("MSG_ERROR_FULL_FRIENDSHIP");
                        }
                        break;
                    case MONEY_TYPE.MT_RAIDSKEY:
                        if (total > Constant._Max_RaidsKey)
                        {
                            can = false;
                            notify = Localization.Localize("MSG_ERROR_FULL_KEY");
                        }
                        break;
                }
            }
            else if (mail.itemType == MAIL_ITEM_TYPE.SPECIFYHERO || mail.itemType == MAIL_ITEM_TYPE.RANDHERO)
            {
                // Hero mails are refused once the hero bag is full, whether or not oneKey is set.
                if (userData._MyHeros._Count >= userData._MaxHerosCount)
                {
                    can = false;
                    notify = Localization.Localize("MSG_ERROR_FULL_BAG");
                }
            }

            return can;
        }

        public void RemoveMail(uint mailID)
        {
            // Find returns null when no item has that ID, and the overload below ignores null.
            MailItem mail = mailItems.Find(delegate(MailItem mailItem)
            {
                return mailItem.ID == mailID;
            });
            RemoveMail(mail);
        }

        public void RemoveMail(MailItem mailItem)
        {
            if (null == mailItem)
            {
                return;
            }
            if (mailItem.itemType == MAIL_ITEM_TYPE.MONEY)
            {
                // Takes this mail's amount out of the running total so later one-key checks no
                // longer count it.
                AddMoneyCount((byte)mailItem.param1, -(int)mailItem.param2);
            }
            mailItems.Remove(mailItem);
                
            InterfaceManager.DispatchEvent("Refresh.MailList");
            InterfaceManager.DispatchEvent("Refresh.MailNew", HashParameters.Build(
                "value", ContainsMails()));
        }

        /// <summary>
        /// A call made while a request is in flight returns at once, and its requestEnd is never
        /// invoked. The callback receives the number of mails read and whether the list was reset.
        /// </summary>
        public void RequestMailList(Action<int, bool> requestEnd)
        {
            if (isRequesting)
            {
                return;
            }
            isRequesting = true;
            if (requestOver == false)
            {
                TSingleton<DataCommunication.DataCommunicationManager>._Get.SendGetMailList(HashParameters.Build(
                    "startID", lastID, "index", 0,
                    "onSuccess", new Action<Hashtable>(delegate(Hashtable message)
                    {
                        Hashtable data = HashParameters.Get<Hashtable>(message, "data");
                        // Cleared before requestEnd runs, which may ask for the next page.
                        isRequesting = false;
                        if (data != null)
                        {
                            // When the server sets Reset, the old list, the money totals and
                            // lastID are discarded before the page is read, so the page starts a
                            // fresh list.
                            bool add = HashParameters.Get<bool>(data, "Reset");
                            if (add)
                            {
                                GeneralUtils.Destroy(ref mailItems);
                                mailItems = new List<MailItem>();
                                mailMoneyCount.Clear();
                                lastID = 0;
                            }
                            int count = ReadMailInfo(data);

                            // requestEnd runs only when the reply holds data. A reply without
                            // data, or a failed request, clears isRequesting without calling it.
                            GeneralUtils.Invoke<int, bool>(ref requestEnd, count, add, true);
                        }
                        return;
                    }),
                    "onFailed", new Action<Hashtable>(delegate
                    {
                        isRequesting = false;
                        return;
                    })
                ));
            }
            else
            {
                // When every page is already loaded, no request is sent and requestEnd gets a
                // count of 0 and no reset.
                isRequesting = false;

                GeneralUtils.Invoke<int, bool>(ref requestEnd, 0, false, true);
            }
        }

        /// <summary>
        /// The page arrives as parallel arrays under MailList, with one mail per index across all
        /// of them. Returns the number of IDs read, or 0 when MailList or its MailID array is
        /// absent.
        /// </summary>
        public int ReadMailInfo(Hashtable mailData)
        {
            Hashtable regionData = HashParameters.Get<Hashtable>(mailData, "MailList");
            if (null == regionData)
            {
                return 0;
            }
            
            // Over is read before the MailID check and defaults to true, so a page without it ends
            // paging.
            requestOver = HashParameters.Get<bool>(mailData, "Over", true);
            
            ArrayList labelStrList = HashParameters.Get<ArrayList>(regionData, "MailID");
            
            if (null == labelStrList)
            {
                return 0;
            }

            int count = labelStrList.Count;
            
            ArrayList mailDestroyTime = HashParameters.Get<ArrayList>(regionData, "DestroyTime");
            ArrayList mailFromList = HashParameters.Get<ArrayList>(regionData, "From");
            ArrayList mailItemTypeList = HashParameters.Get<ArrayList>(regionData, "ItemType");
            ArrayList mailParam1List = HashParameters.Get<ArrayList>(regionData, "Param1");
            ArrayList mailParam2List = HashParameters.Get<ArrayList>(regionData, "Param2");
            ArrayList mailParam3List = HashParameters.Get<ArrayList>(regionData, "Param3");
            
            if (labelStrList.Count > 0)
            {
                // The last ID of the page becomes the starting point for the next request. An
                // empty page keeps the previous lastID.
                lastID = HashParameters.Get(labelStrList, labelStrList.Count - 1, lastID);
            }
            for (int i = 0; i < labelStrList.Count; i++)
            {
                MailItem mailItem = new MailItem();
                mailItem.ID = HashParameters.Get<uint>(labelStrList, i);
                mailItem.remainingTime = HashParameters.Get<uint>(mailDestroyTime, i);
                mailItem.fromAccount = HashParameters.Get(mailFromList, i, string.Empty);
                mailItem.itemType = (MAIL_ITEM_TYPE)HashParameters.Get<byte>(mailItemTypeList, i);
                mailItem.param1 = HashParameters.Get<uint>(mailParam1List, i);
                mailItem.param2 = HashParameters.Get<uint>(mailParam2List, i);
                mailItem.param3 = HashParameters.Get<uint>(mailParam3List, i);
                
                // Turns the server's destroy time into time left against the client clock. For
                // example, a destroy time of 5000 with a client time of 4000 leaves 1000.
                mailItem.remainingTime -= FriendManager._Get.userData._ClientTime;
                if (mailItem.itemType == MAIL_ITEM_TYPE.MONEY)
                {
                    AddMoneyCount((byte)mailItem.param1, (int)mailItem.param2);
                }
                mailItems.Add(mailItem);
            }

            return count;
        }

        uint GetMoneyCount(byte moneyType)
        {
            if (!mailMoneyCount.ContainsKey(moneyType))
            {
                return 0;
            }
            return mailMoneyCount[moneyType];
        }

        void AddMoneyCount(byte moneyType, int count)
        {
            if (!mailMoneyCount.ContainsKey(moneyType))
            {
                mailMoneyCount.Add(moneyType, 0);
            }
            uint m = mailMoneyCount[moneyType];
            // A negative count cast to uint wraps, and the unchecked addition wraps back, so
            // adding -5 to 20 yields 15.
            mailMoneyCount[moneyType] = m + (uint)count;
        }
    }
}
