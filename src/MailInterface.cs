/*
 * Mail list page. It fills a scrolling grid with MailGridItem cells from MailManager's list, loads
 * more mails when the grid reaches its end, and enables or greys a claim-all button. Showing the
 * page requests the list and rebuilds the grid; events raised elsewhere refresh the list, the
 * new-mail marker and the button. currentMails is the list the cells index into, so it is replaced
 * whenever the grid's count changes. Claim-all gathers the money mails that can be claimed, sends
 * one request, and on reply removes the returned IDs and rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Game.Extension;
using Game.Context.Mail;
using Game.Data;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Context.Item;
using Game.Context;
using Game.Extension.Utils;


public class MailInterface : InterfacePage
{
    /// <summary>
    /// 信件列表
    /// </summary>
    public UIGridEx mailGrid;
    public UIScrollViewEx scrollView;
    /// <summary>
    /// 信件分类的标签列表
    /// </summary>
    public UITabItem[] categoryTabs;
    /// <summary>
    /// 信件已经更新的标记
    /// </summary>
    public GameObject mailNewObject;

    public UISprite receiveAllRewardsSprite;

    public BoxCollider receiveAllRewardsCollider;

    //当前的信件列表
    private List<MailItem> currentMails;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // The prefab must carry a MailGridItem component, since OnFillGridItem fetches it with
        // GetComponent.
        mailGrid._GridItemPrefab = "GUI/Widget/MailGridItem";
        mailGrid._OnFillGridItem = OnFillGridItem;
        mailGrid._OnEndOfGridItem = OnEndOfGridItem;

        RegisterEventHandler("Refresh.MailList", RefreshMailList);
        RegisterEventHandler("Refresh.MailNew", RefreshMailNew);
        // MailGridItem dispatches this event after claiming a single mail.
        RegisterEventHandler("Refresh.ReceiveButton", RefreshReceiveButton);
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // The count and reset arguments are ignored here; the first load always recreates the
        // grid.
        MailManager._Get.RequestMailList((count, reset) =>
        {
            UpdateMailList(true);
            UpdateReceiveRewardButton();
        });
    }

    private void OnFillGridItem(UIGridItem item)
    {
        MailGridItem mailGridItem = item.GetComponent<MailGridItem>();
        MailItem mailItem = currentMails[item.index];
        mailGridItem.SetMailContent(mailItem);
    }

    private void OnEndOfGridItem(int val)
    {
        // Called when the grid scrolls to its end. A reply with no new mails changes nothing;
        // reset recreates the grid, and otherwise the existing cells stay and the grid grows by
        // count.
        MailManager._Get.RequestMailList(
            (count, reset) =>
            {
                if (count > 0)
                {
                    UpdateMailList(reset);
                    this.UpdateReceiveRewardButton();
                    if (!reset)
                    {
                        mailGrid.Extends(count);
                    }
                }
            });
    }

    private void UpdateReceiveRewardButton()
    {
        bool contains = MailManager._Get.ContainsMails();
        // With no mails the button turns gray and its collider is disabled, so it cannot be
        // tapped.
        receiveAllRewardsSprite.color = contains ? Color.white : Color.gray;
        receiveAllRewardsCollider.enabled = contains;
    }

    //更新信件列表，并且重新刷新格子
    private void UpdateMailList(bool reCreate = true)
    {
        currentMails = MailManager._Get.GetMailList();
        if (reCreate)
        {
            mailGrid.Create(scrollView, currentMails.Count);
        }
    }

    private void RefreshMailNew(HashParameters parameters)
    {
        bool ret = parameters.Get<bool>("value");
        NGUITools.SetActiveSelf(mailNewObject, ret);
    }

    private void RefreshReceiveButton(HashParameters parameters)
    {
        UpdateReceiveRewardButton();
    }

    //刷新格子显示的信件内容
    private void RefreshMailList(HashParameters parameters)
    {
        currentMails = MailManager._Get.GetMailList();
        // Unlike UpdateMailList, this redraws the existing grid with the new count instead of
        // calling Create.
        mailGrid.RefreshGridItems(currentMails.Count);
    }

    private void OnGetAllRewards()
    {
        ArrayList mailIDList = new ArrayList();
        string desc = string.Empty;
        for (int i = 0; i < currentMails.Count; i++)
        {
            // Only MONEY mails take part in claim-all; the rest are skipped.
            if (currentMails[i].itemType != MAIL_ITEM_TYPE.MONEY)
            {
                continue;
            }
            if (!MailManager._Get.CanMailRewardBeReceived(true, currentMails[i], out desc))
            {
                continue;
            }
            mailIDList.Add(currentMails[i].ID);
        }

        // If nothing can be claimed, a notice box is shown and no request is sent.
        if (mailIDList.Count > 0)
        {
            DataCommunicationManager._Get.SendGetMailItem(
                HashParameters.Build(
                "mailIDList", mailIDList,
                "onSuccess", new Action<Hashtable>(ReceiveRewardItems)));
        }
        else
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
                Localization.Localize("UI_MAIL_NOTIFY"), MESSAGE_BOX_TYPE.OK);
        }
    }

    private void ReceiveRewardItems(Hashtable message)
    {
        // A null reply skips the removals but still rebuilds the list and button. The removed IDs
        // are read from data.MailIDList, each as a uint.
        if (null != message)
        {
            Hashtable rewardTable = HashParameters.Get<Hashtable>(message, "data");
            ArrayList MailIDList = HashParameters.Get<ArrayList>(rewardTable,
                "MailIDList");
            if (null != MailIDList)
            {
                for (int i = 0; i < MailIDList.Count; i++)
                {
                    MailManager._Get.RemoveMail(HashParameters.Get<uint>(MailIDList, i));
                }
            }
        }

        // The grid is recreated because removals shrink the list the cells index into.
        UpdateMailList();
        UpdateReceiveRewardButton();
    }
}
