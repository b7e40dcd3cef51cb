/*
 * Shows one mail in the mail list. It picks an icon and a description for the reward the mail
 * carries, and shows a countdown of the mail's remaining life, which a repeating timer redraws.
 * SetMailContent stores the mail, restarts the timer (the first countdown is drawn at once) and
 * fills the sprite and labels. A redraw that finds no time left removes the mail through
 * MailManager. OnGetReward checks the mail can be claimed and sends a claim for its ID.
 * ReceiveRewardItem then merges the reply into the user's equipment, heroes, experience and VIP,
 * removes the mail and raises the UI events that show the rewards.
 */
using UnityEngine;
using System;
using System.Collections;
using Game.Extension.Time;
using Game.Context.Mail;
using Game.Extension;
using Game.Data;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Context.DataCommunication;

public class MailGridItem : MonoExtension
{
    public UISprite mailItemSprite;
    public UILabel mailTitleLabel;
    public UILabel mailDescLabel;
    public UILabel remainingTimeLabel;

    /// <summary>
    /// Set by SetMailContent and read by every other method, so SetMailContent must run before the
    /// timer, the refresh or the reward methods are used.
    /// </summary>
    private MailItem mailItem;
    //时间事件，每隔一段时间刷新邮件的剩余时间
    private TimeEvent mailDestroyEvent;
    /// <summary>
    /// Seconds between countdown redraws, also the divisor for the timer's loop count.
    /// </summary>
    private float updateInterval = 5f;
    protected override void OnRelease()
    {
        base.OnRelease();
        // The timer is unregistered before mailItem is cleared; otherwise a later tick would call
        // RefreshMailDestroyTime with a null mailItem.
        TimeEventController.UnregisterTimeEvent(mailDestroyEvent);
        mailItem = null;
    }

    /// <summary>
    /// 设置邮件列表的邮件格子
    /// </summary>
    public void SetMailContent(MailItem mail)
    {
        // Must be assigned first, because InitMailDestroyEvent and the FRAGMENT branch read this
        // field rather than the argument.
        this.mailItem = mail;
        //初始化邮件时间销毁事件
        InitMailDestroyEvent();
        SetMailItemSprite(mail);
    }

    private void SetMailItemSprite(MailItem mail)
    {
        // The title is the same localized text for every mail; only the icon and description
        // depend on the item type.
        GameLayerInterface.SetLabelText(mailTitleLabel, Localization.Localize("UI_MAIL_TITLE1"));

        // An item type with no case here leaves the sprite and description label as they were.
        switch (mail.itemType)
        {
            case MAIL_ITEM_TYPE.MONEY:
                // For MONEY mails param1 holds the currency kind and param2 the amount, which
                // fills {0} in each description.
                MONEY_TYPE moneyType = (MONEY_TYPE)mail.param1;
                switch (moneyType)
                {
                    case MONEY_TYPE.MT_SLIVER:
                        Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "jinbi1");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_COIN"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_GOLD:
                        Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "zuanshi1");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_DIAMOND"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_JUNIOR_CARD:
                        Interface.ChangeSprite(mailItemSprite, "ShopAtlas", "shengjika1");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_LVCARD1"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_MEDIUM_CARD:
                        Interface.ChangeSprite(mailItemSprite, "ShopAtlas", "shengjika2");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_LVCARD2"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_SENIOR_CARD:
                        Interface.ChangeSprite(mailItemSprite, "ShopAtlas", "shengjika3");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_LVCARD3"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_RAIDSKEY:
                        Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "yaoshi1");
                        GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_RAIDKEY"), mail.param2));
                        break;
                    case MONEY_TYPE.MT_FRIEND:
                        Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "xinxing");
                        // A friend-point mail with a sender uses a format with the sender as {0}
                        // and the amount as {1}; without a sender it uses the system text with
                        // only the amount.
                        if (!string.IsNullOrEmpty(mail.fromAccount))
                        {
                            GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_FRIENDPOINT_DESC"), mail.fromAccount, mail.param2));
                        }
                        else
                        {
                            GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_FRIENDPOINT"), mail.param2));
                        }
                        break;
                }
                break;
            case MAIL_ITEM_TYPE.SPECIFYHERO:
                // param1 is the actor id looked up in the data tables; the description receives
                // that actor's quality and name.
                ActorData actordata = DataManager._Get.GetActorData(mail.param1);
                Interface.ChangeSprite(mailItemSprite, actordata.RoleUIAtlas, actordata.RoleUISprite);
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_SPEHERO"), actordata.RoleQuality, actordata.RoleName));
                break;
            case MAIL_ITEM_TYPE.SPECIFYEQUIPMENT:
                EquipData equipdata = DataManager._Get.GetEquipData(mail.param1);
                Interface.ChangeSprite(mailItemSprite, equipdata.atlasName, equipdata.spriteName);
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_SPEEQUIP"), equipdata.quality, equipdata.name));
                break;
            case MAIL_ITEM_TYPE.RANDHERO:
                Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "wujiang");
                // Both bounds equal show one number, otherwise a range: param1 = 3, param2 = 5
                // gives "3~5"; 4 and 4 give "4".
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_RANDHERO"), mail.param1 == mail.param2 ? mail.param1.ToString() : mail.param1.ToString() + "~" + mail.param2.ToString()));
                break;
            case MAIL_ITEM_TYPE.RANDEQUIPMENT:
                Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "zhuangbei");
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_RANDEQUIP"), mail.param1 == mail.param2 ? mail.param1.ToString() : mail.param1.ToString() + "~" + mail.param2.ToString()));
                break;
            case MAIL_ITEM_TYPE.RANDSUITE:
                Interface.ChangeSprite(mailItemSprite, "CommonAtlas", "zhuangbei");
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_RANDSUITE"), mail.param1 == mail.param2 ? mail.param1.ToString() : mail.param1.ToString() + "~" + mail.param2.ToString()));
                break;
            case MAIL_ITEM_TYPE.FRAGMENT:
                // The fragment kind sits in the high bits of param2: shifting right by 15 drops
                // the low 15 bits, so param2 = 32769 gives 1.
                uint fragParam = mailItem.param2;
                FRAGMENT_TYPE type = (FRAGMENT_TYPE)(fragParam >> 15);
                // Only EQUIPMENT uses the equipment table; any other fragment kind is drawn as a
                // hero fragment. Both texts show param1, the id used for the lookup.
                if (type == FRAGMENT_TYPE.EQUIPMENT)
                {
                    EquipData equip = DataManager._Get.GetEquipData(mail.param1);
                    Interface.ChangeSprite(mailItemSprite, equip.atlasName, equip.spriteName);
                    GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_EQUIPFRAGMENT"), mailItem.param1));
                }
                else
                {
                    ActorData actordate = DataManager._Get.GetActorData(mail.param1);
                    Interface.ChangeSprite(mailItemSprite, actordate.RoleUIAtlas, actordate.RoleUISprite);
                    GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_HEROFRAGMENT"), mailItem.param1));
                }
                break;
            case MAIL_ITEM_TYPE.EXPSOLUTION:
                Interface.ChangeSprite(mailItemSprite, "ShopAtlas", "yaoshui1");
                GameLayerInterface.SetLabelText(mailDescLabel, string.Format(Localization.Localize("UI_MAIL_SYS_EXPSOLUTION"), mailItem.param1));
                break;
            case MAIL_ITEM_TYPE.VIP:
                string content = string.Empty;
                int mallItemId = 0;
                // param1 read as a VIP level chooses both the text and the shop entry whose atlas
                // and sprite give the icon; param2 fills the text.
                VIP_LEVEL vipLevel = (VIP_LEVEL)(int)mailItem.param1;
                switch (vipLevel)
                {
                    case VIP_LEVEL.ADVANCED:
                        mallItemId = 15;
                        content = string.Format(Localization.Localize("UI_MAIL_VIP_ADVANCED"), mailItem.param2);
                        break;
                    case VIP_LEVEL.EXTREME:
                        content = string.Format(Localization.Localize("UI_MAIL_VIP_EXTREME"), mailItem.param2);
                        mallItemId = 16;
                        break;
                }
                ShopData shopData = DataManager._Get.GetShopData(mallItemId);
                Interface.ChangeSprite(mailItemSprite, shopData.atlasName, shopData.spriteName);
                GameLayerInterface.SetLabelText(mailDescLabel, content);
                break;
        }
    }

    /// <summary>
    /// 初始化邮件在客户端删除的事件
    /// </summary>
    private void InitMailDestroyEvent()
    {
        // Clearing any earlier timer first keeps one countdown per grid item when SetMailContent
        // is called again for another mail.
        TimeEventController.UnregisterTimeEvent(mailDestroyEvent);
        // Draws the countdown at once; if the time has already run out, this call removes the
        // mail.
        RefreshMailDestroyTime(null);

        // An expired mail gets no timer, since the call above has already removed it.
        if (mailItem.remainingTime <= 0)
        {
            return;
        }

        // The first tick has just been drawn, and the timer fires once more than its loop count.
        // With 12 seconds left and a 5-second interval this gives ceil(2.4) - 1 = 2 loops: ticks at
        // 5, 10 and 15 seconds.
        int loop = Mathf.CeilToInt(mailItem.remainingTime / updateInterval) - 1;
        mailDestroyEvent = new TimeEvent(updateInterval, RefreshMailDestroyTime, null, loop);
        TimeEventController.RegisterTimeEvent(mailDestroyEvent);
    }

    /// <summary>
    /// 刷新邮件剩余的时间
    /// 在邮件格子中显示和判断
    /// </summary>
    private void RefreshMailDestroyTime(object parameter)
    {
        // This method never changes remainingTime; each tick shows whatever value the MailItem
        // holds at that moment.
        if (mailItem.remainingTime > 0)
        {
            TimeSpan timespan = TimeSpan.FromSeconds(mailItem.remainingTime);
            // Shows the two largest units: 90061 seconds gives 1 day 1 hour (DH), 3700 gives 1
            // hour 1 minute (HM), 125 gives 2 minutes 5 seconds (MS).
            if (timespan.Days > 0)
            {
                GameLayerInterface.SetLabelText(remainingTimeLabel, string.Format(Localization.Localize("UI_MAIL_TIME_DH"), timespan.Days, timespan.Hours));
            }
            else if (timespan.Hours > 0)
            {
                GameLayerInterface.SetLabelText(remainingTimeLabel, string.Format(Localization.Localize("UI_MAIL_TIME_HM"), timespan.Hours, timespan.Minutes));
            }
            else
            {
                GameLayerInterface.SetLabelText(remainingTimeLabel, string.Format(Localization.Localize("UI_MAIL_TIME_MS"), timespan.Minutes, timespan.Seconds));
            }
        }
        else
        {
            // At zero or below, the mail is removed from the manager instead of a time being
            // shown.
            MailManager._Get.RemoveMail(mailItem);
        }
    }

    /// <summary>
    /// 发送收取奖励的请求
    /// </summary>
    private void OnGetReward()
    {
        string desc;
        // When the manager refuses, its out text is shown in an OK box and no request is sent.
        if (!MailManager._Get.CanMailRewardBeReceived(false, mailItem, out desc))
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(desc, MESSAGE_BOX_TYPE.OK);
            return;
        }

        // The request takes a list of IDs, the same shape the claim-all in MailInterface sends,
        // here with one entry.
        ArrayList mailIDList = new ArrayList();
        mailIDList.Add(mailItem.ID);

        // ReceiveRewardItem is passed as the success callback, so the mail is removed only after
        // the server accepts the claim.
        DataCommunicationManager._Get.SendGetMailItem(
            HashParameters.Build(
            "mailIDList", mailIDList,
            "onSuccess", new Action<Hashtable>(ReceiveRewardItem)));
    }

    private void ReceiveRewardItem(Hashtable message)
    {
        // A reply without "data" ends here: the mail stays and no reward is shown.
        Hashtable rewardTable = HashParameters.Get<Hashtable>(message, "data", null);
        if (rewardTable == null)
        {
            return;
        }

        UserData userData = FriendManager._Get.userData;
        // Each reader takes its own part from the same reward table.
        userData._MyEquipments.ReadOneEquipmentInfo(rewardTable);
        userData.ReadOneHeroInfo(rewardTable);
        userData.ReadExpInfo(rewardTable);

        // The VIP icon is refreshed only when ReadVIPInfo returns true.
        if (userData.ReadVIPInfo(rewardTable))
        {
            InterfaceManager.DispatchEvent("Refresh.VIPIcon");
        }

        // Copies the mail's params into the table passed to the reward display; Hashtable.Add
        // throws if the reply already has either key.
        rewardTable.Add("param1", mailItem.param1);
        rewardTable.Add("param2", mailItem.param2);

        // 收取成功，移除邮件
        MailManager._Get.RemoveMail(mailItem);
        // Refresh.ReceiveButton lets the mail page recheck its claim-all button now that a mail is
        // gone.
        InterfaceManager.ShowInterface<RewardInterface>(true);
        InterfaceManager.DispatchEvent("Refresh.ReceiveButton");
        // The reward table, now carrying param1 and param2, is passed as the event's content.
        InterfaceManager.DispatchEvent("Activate.Reward",
                HashParameters.Build(
                    "content", rewardTable));
    }
}
