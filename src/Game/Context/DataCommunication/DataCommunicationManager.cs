/*
 * Builds request tables for game actions, sends them to the server through NetManager, and turns
 * the replies into callbacks and updates to shared player state. Every public Send method copies
 * values out of a HashParameters into a Hashtable and passes it to DoRequest, which registers the
 * caller's onSuccess and onFailed for the message id, sends the message, and recycles the
 * parameters. DoResponse gets the reply, moves error payloads aside, and either dispatches success
 * and then applies money, missions, flags, hero and fragment data, or maps the error code to
 * ignoring it, a message box, a plain failure, or a jump back to title or lobby. RecordLogicAction
 * and SendBuyGoods wrap the callbacks inside the parameters, so they must run before DoRequest
 * reads them. SendLoginPlatform skips the network and feeds a locally built reply straight into
 * DoResponse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Data;
using Game.Context.Mail;
using Game.Context.Activity;
using Game.Context.Friend;
using Game.Context.Mission;
using Game.Extension;
using Game.Extension.Utils;
using Game.Net.HTTP;

namespace Game.Context.DataCommunication
{
    /// <summary>
    /// Singleton manager, reached through the BaseManager base, that owns every client-to-server
    /// request and the shared reply handling for them.
    /// </summary>
    public sealed class DataCommunicationManager : Game.Extension.BaseManager<DataCommunicationManager>
    {
        #region 成员变量
        /// <summary>
        /// Callbacks of the most recent request; DoRequest and SendLoginPlatform overwrite both
        /// fields on every call, and InvokeSuccess and InvokeFailed use them only when
        /// HttpMessageHandlers does not handle the reply itself.
        /// </summary>
        private Action<Hashtable> successCallback;
        private Action<Hashtable> failedCallback;
        #endregion

        #region 功能函数
        /// <summary>
        /// Common send path for every request. The parameters are recycled at the end, so callers
        /// must not read them afterwards, and any wrapping of onSuccess or onFailed must already be
        /// in place when this runs.
        /// </summary>
        protected void DoRequest(int msgId, Hashtable request, HashParameters parameters)
        {
            // The caller's account is only a fallback: when platform user data exists its user id
            // replaces it.
            string platformAccount = parameters.Get<string>("PlatformAccount", string.Empty);
            if (FriendManager._Get.userData._PlatformUserData != null)
            {
                platformAccount = FriendManager._Get.userData._PlatformUserData._UserId;
            }
            // The modal flag is read from the request table, not the parameters; it defaults to
            // true, and SendGetNotify is the one sender here that puts false into the request.
            bool modal = HashParameters.Get<bool>(request, "modal", true);

            string msg = Game.Net.HTTP.HttpMessageAssembly.CreateCGMessage(platformAccount, msgId, request);
            // The callbacks are taken out of the parameters before Recycle below, since the
            // delegates are still needed after the parameters are returned.
            this.successCallback = parameters.Get<Action<Hashtable>>("onSuccess", null);
            this.failedCallback = parameters.Get<Action<Hashtable>>("onFailed", null);
            // Registers the handlers under msgId so DoResponse can find them with GetHandlers once
            // the reply arrives.
            HttpMessageHandlers.SetHandler(msgId, modal, this.successCallback, this.failedCallback);
            NetManager._Get.Request(msgId, msg, DoResponse, modal);

            HashParameters.Recycle(parameters);
        }

        /// <summary>
        /// Reply handler for every request and for the local login reply. A successful body runs
        /// the success callbacks first and then ProcessGlobalMessage, so callbacks see UserData
        /// before this reply's money, missions and fragments are applied. An error body is decoded
        /// and routed by its errorno. Anything that escapes to this method's try block is logged
        /// and not rethrown.
        /// </summary>
        private void DoResponse(int msgID, string message, string error)
        {
            try
            {
                HttpMessageHandlers.Handlers handlers = null;
                HttpMessageHandlers.GetHandlers(msgID, out handlers);
                GeneralUtils.Assert(null != handlers);

                // error是message这样的结构
                if (message.Contains("errorno"))
                {
                    // A body carrying "errorno" is treated as an error even though it came in as
                    // the message, so the success branch below is skipped and the error branch
                    // handles it.
                    error = message;
                    message = null;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    // MiniJSON returns an object; the cast gives null if the top level of the body
                    // is not a JSON object.
                    Hashtable jsonDecodedMessage = MiniJSON.jsonDecode(message) as Hashtable;
                    int backMsgID = HashParameters.Get<int>(jsonDecodedMessage, "msg", 0);
                    // The "msg" field of the reply must echo the id of the request; a missing
                    // field reads as 0.
                    GeneralUtils.Assert(backMsgID == msgID);
                    InvokeSuccess(msgID, jsonDecodedMessage);
                    ProcessGlobalMessage(jsonDecodedMessage);
                }

                if (!string.IsNullOrEmpty(error))
                {
                    Hashtable errorObject = MiniJSON.jsonDecode(error) as Hashtable;
                    if (null != errorObject)
                    {
                        // A missing "errorno" reads as 0 and is cast to HTTP_MSG_ERROR like any
                        // other code.
                        HTTP_MSG_ERROR msgError = (HTTP_MSG_ERROR)HashParameters.Get<int>(errorObject, "errorno", 0);
                        // Ignored codes only write a log line: no message box is shown and no
                        // failure callback runs.
                        if (IsErrorMsgIgnored(msgError))
                        {
                            Debug.Log("#Error " + msgError.ToString() + " occurs, but is ignored!");
                        }
                        else if (IsErrorShowMessageBox(msgError))
                        {
                            // The localized text is looked up by the enum name of the error and
                            // wrapped in red color markup, e.g. "[ff0000]" + text + "[-]".
                            string content = "[ff0000]" + Localization.Localize(msgError.ToString()) + "[-]";
                            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(
                                content,
                                MESSAGE_BOX_TYPE.OK,
                                (Func<bool, bool>)delegate(bool result) {
                                    // The failure callback is delayed until the player closes the
                                    // box; the delegate returns true after calling it.
                                    InvokeFailed(msgID, errorObject);
                                    return true;
                                });
                        }
                        else
                        {
                            InvokeFailed(msgID, errorObject);
                        }

                        // These two checks run after whichever branch above was taken, so for an
                        // error that shows a box the navigation can happen before the player
                        // closes it.
                        if (msgError == HTTP_MSG_ERROR.MSG_ERROR_LOGIN_NEED)
                        {
                            Debug.LogError("<MSG_ERROR_LOGIN_NEED>: Command.ReturnToTitle");
                            InterfaceManager.DispatchEvent("Command.ReturnToTitle", null);
                        }
                        // Asks the server to leave battle and moves to the lobby only after that
                        // request succeeds. SendLeaveBattle goes through DoRequest, which replaces
                        // both callback fields with the leave-battle ones.
                        if (msgError == HTTP_MSG_ERROR.MSG_ERROR_STATE)
                        {
                            SendLeaveBattle(HashParameters.Build("onSuccess", (Action<Hashtable>)delegate(Hashtable message1) {
                                Debug.LogError("<MSG_ERROR_STATE>: Command.ReturnToLobby");
                                InterfaceManager.DispatchEvent("Command.ReturnToLobby", null);
                            }));
                        }
                    }
                    else
                    {
                        // Reached when the error text is not a JSON object; the decode yields null
                        // again, so the failure callbacks get a null table.
                        InvokeFailed(msgID, MiniJSON.jsonDecode(error) as Hashtable);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions here are logged and swallowed, so no callback runs for a reply that
                // failed partway, and the caller is not told.
                Debug.LogError("#Exception catched!");
                if (null != e)
                {
                    Debug.LogError("#Exception catched: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// HttpMessageHandlers gets the first chance; the stored successCallback is called only
        /// when DispatchSuccess reports the message was not dispatched.
        /// </summary>
        private void InvokeSuccess(int msgID, Hashtable message)
        {
            if (!HttpMessageHandlers.DispatchSuccess(msgID, message))
            {
                GeneralUtils.Invoke(successCallback, message, false);
            }
        }

        /// <summary>
        /// Same fallback order as InvokeSuccess, using DispatchFailed and the stored
        /// failedCallback.
        /// </summary>
        private void InvokeFailed(int msgID, Hashtable message)
        {
            if (!HttpMessageHandlers.DispatchFailed(msgID, message))
            {
                GeneralUtils.Invoke(failedCallback, message, false);
            }
        }

        /// <summary>
        /// Makes the CoreContext recorder log the action with succeed true or false when the reply
        /// arrives, before the caller's own callbacks run. It must be called before DoRequest,
        /// which takes the callbacks out of the parameters.
        /// </summary>
        private void RecordLogicAction(HashParameters parameters, LOGIC_ACTION action)
        {
            Inject(
                parameters,
                delegate(Hashtable message) {
                    TSingleton<CoreContext>._Get._Recorder.Record(HashParameters.Build("action", action, "succeed", true)); },
                delegate(Hashtable message) {
                    TSingleton<CoreContext>._Get._Recorder.Record(HashParameters.Build("action", action, "succeed", false)); });
        }

        /// <summary>
        /// Replaces onSuccess and onFailed in the parameters with delegates that call the injected
        /// action first and the caller's original second. A null injected action leaves that entry
        /// as it was.
        /// </summary>
        private void Inject(HashParameters parameters, Action<Hashtable> onSuccess, Action<Hashtable> onFailed)
        {
            // The originals are captured here, before the entries are overwritten, so the new
            // delegates can still call them.
            Action<Hashtable> originOnSuccess = parameters.Get<Action<Hashtable>>("onSuccess", null);
            Action<Hashtable> originOnFailed = parameters.Get<Action<Hashtable>>("onFailed", null);
            if (null != onSuccess)
            {
                parameters["onSuccess"] = (Action<Hashtable>)(delegate(Hashtable message) {
                    GeneralUtils.Invoke(ref onSuccess, message, true);
                    GeneralUtils.Invoke(ref originOnSuccess, message, true);
                });
            }
            if (null != onFailed)
            {
                parameters["onFailed"] = (Action<Hashtable>)(delegate(Hashtable message) {
                    GeneralUtils.Invoke(ref onFailed, message, true);
                    GeneralUtils.Invoke(ref originOnFailed, message, true);
                });
            }
        }

        /// <summary>
        /// Only MSG_ERROR_NEWGUID is ignored; every other code goes on to the message box check.
        /// </summary>
        private bool IsErrorMsgIgnored(HTTP_MSG_ERROR msgError)
        {
            switch (msgError)
            {
                case HTTP_MSG_ERROR.MSG_ERROR_NEWGUID:
                    {
                        return true;
                    }
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// The four CD key errors return false and go straight to the failure callback without a
        /// box, so the caller can show its own feedback; every other code shows a box.
        /// </summary>
        private bool IsErrorShowMessageBox(HTTP_MSG_ERROR msgError)
        {
            switch (msgError)
            {
                case HTTP_MSG_ERROR.MSG_ERROR_CDKEY:
                    {
                        return false;
                    }
                case HTTP_MSG_ERROR.MSG_ERROR_CDKEY_BATCH:
                    {
                        return false;
                    }
                case HTTP_MSG_ERROR.MSG_ERROR_CDKEY_NOORUSED:
                    {
                        return false;
                    }
                case HTTP_MSG_ERROR.MSG_ERROR_CDKEY_PORS:
                    {
                        return false;
                    }
                default:
                    break;
            }
            return true;
        }

        #region 请求协议
        public void SendGetActivityReward(HashParameters parameters)
        {
            //通知领取某个活动的奖励
            Hashtable request = new Hashtable();
            // The ID is read with no default, unlike most reads in this class.
            request.Add("ID", parameters.Get<uint>("ID"));
            DoRequest(MessageIDDefine.TCPT_GETACTIVITYREWARD_CG, request, parameters);
        }

        public void SendGetNewPlayerPresent(HashParameters parameters)
        {
            //请求领取新手奖励
            Hashtable request = new Hashtable();
            request.Add("CDKey", parameters.Get<string>("CDKey", string.Empty));
            DoRequest(MessageIDDefine.TCPT_GETNEWPLAYER_PRESENT, request, parameters);
        }

        public void SendCardLevelUp(HashParameters parameters)
        {
            //请求角色升级
            Hashtable request = new Hashtable();
            request.Add("heroUID", parameters.Get<uint>("heroUniqueID"));
            DoRequest(MessageIDDefine.TCPT_CARDLEVELUP_CG, request, parameters);
        }

        public void SendDiscardActor(HashParameters parameters)
        {
            //请求卖掉自己的 英雄卡， 装备不在这里卖
            Hashtable request = new Hashtable();
            // Hero cards are sent with itemType 0 and equipment with itemType 1 in
            // SendDiscardInventory; both use dealType 1 and the same message id.
            request.Add("itemUID", parameters.Get<uint>("heroUniqueID", 0));
            request.Add("itemType", (byte)0);
            request.Add("dealType", (byte)1);
            DoRequest(MessageIDDefine.TCPT_DEALITEM_CG, request, parameters);
        }

        public void SendComposeActor(HashParameters parameters)
        {
            //英雄卡合成， 会消耗材料
            Hashtable request = new Hashtable();
            request.Add("heroAUniqueID", parameters.Get<uint>("heroAUniqueID"));
            request.Add("heroBUniqueID", parameters.Get<uint>("heroBUniqueID"));
            // The recorder hook is installed before DoRequest takes the callbacks from the
            // parameters; SendEnhanceActor and SendEnterPVP follow the same order.
            RecordLogicAction(parameters, LOGIC_ACTION.SYNTHESIS);
            DoRequest(MessageIDDefine.TCPT_HEROSYNTHESIS_CG, request, parameters);
        }

        public void SendEnhanceActor(HashParameters parameters)
        {
            //英雄卡强化， 不消耗
            Hashtable request = new Hashtable();
            request.Add("heroAUniqueID", parameters.Get<uint>("heroAUniqueID"));
            request.Add("heroBUniqueID", parameters.Get<uint>("heroBUniqueID"));
            RecordLogicAction(parameters, LOGIC_ACTION.ENHANCE);
            DoRequest(MessageIDDefine.TCPT_HEROENHANCE_CG, request, parameters);
        }

        public void SendExpandHero(HashParameters parameters)
        {
            // The value 1 becomes expandType in SendExpandLimit, which builds and sends the
            // request.
            parameters.Add("param", 1);
            SendExpandLimit(parameters);
        }

        public void SendGetRandomOneShotItem(HashParameters parameters)
        {
            //查询战斗中随机奖励的那个道具
            Hashtable request = new Hashtable();
            request.Add("param", parameters.Get<byte>("param", 0));
            DoRequest(MessageIDDefine.TCPT_GETBATTLEREWARD_CG, request, parameters);
        }

        public void SendEnterBattle(HashParameters parameters)
        {
            //进入战斗，记录关卡ID等信息
            Hashtable request = new Hashtable();
            request.Add("stage", parameters.Get<uint>("stage"));
            // The one-shot items held in CoreContext are sent as "param" when entering any battle
            // or challenge.
            request.Add("param", TSingleton<CoreContext>._Get._OneShotItems);
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_ENTERBATTLE_CG, request, parameters);
        }

        public void SendEnterBoss(HashParameters parameters)
        {
            //进入战斗，记录关卡ID等信息
            Hashtable request = new Hashtable();
            request.Add("param", TSingleton<CoreContext>._Get._OneShotItems);
            // ENTERCHALLENGE is shared: challengeType 1 is sent here, 0 by SendEnterEndless, and 2
            // or 3 by SendEnterPVP, depending on the PvP mode.
            request.Add("challengeType", (byte)1);
            DoRequest(MessageIDDefine.TCPT_ENTERCHALLENGE_CG, request, parameters);
        }

        public void SendEnterEndless(HashParameters parameters)
        {
            //进入无限挑战战斗（打败无双神剑）
            Hashtable request = new Hashtable();
            request.Add("param", TSingleton<CoreContext>._Get._OneShotItems);
            request.Add("challengeType", (byte)0);
            DoRequest(MessageIDDefine.TCPT_ENTERCHALLENGE_CG, request, parameters);
        }

        public void SendGameOver(HashParameters parameters)
        {
            //通关发送这个信息
            Hashtable request = new Hashtable();

            // This default stays in place for any game mode without a case below, which sends
            // ENTEROVER with an empty request.
            int msgID = MessageIDDefine.TCPT_ENTEROVER_CG;

            switch (TSingleton<CoreContext>._Get._GameMode)
            {
                case GAME_MODE.DUNGEON:
                    {
                        msgID = (int)MessageIDDefine.TCPT_ENTEROVER_CG;
                        // The end reason enum is narrowed to a byte for the request.
                        byte levelEndReason = (byte)parameters.Get<LEVEL_END_REASON>("levelEndReason");
                        int gainExp = parameters.Get<int>("gainExp", 0);
                        int gainSilver = parameters.Get<int>("gainSilver", 0);
                        request.Add("reason", levelEndReason);  //对应stageResult轮5种情况
                        request.Add("gainExp", gainExp);  //将提升的经验
                        request.Add("gainSilver", gainSilver);
                        break;
                    }
                case GAME_MODE.BOSS:
                    {
                        // Boss results reuse the challenge-over message, with round, silver and
                        // win fixed at 0, 0 and false, and only the score taken from the caller.
                        msgID = MessageIDDefine.TCPT_CHALLENGEOVER_CG;
                        request.Add("gainPoint", parameters.Get<int>("gainScore", 0));
                        request.Add("round", 0);
                        request.Add("gainSilver", 0);
                        request.Add("bWing", false);
                        request.Add("challengeType", (byte)1);
                        break;
                    }
                case GAME_MODE.ENDLESS:
                    {
                        msgID = MessageIDDefine.TCPT_CHALLENGEOVER_CG;
                        request.Add("gainPoint", parameters.Get<int>("gainScore", 0));
                        // A missing endlessRound is sent as round 1, unlike the boss case, which
                        // always sends 0.
                        request.Add("round", parameters.Get<int>("endlessRound", 1));
                        request.Add("gainSilver", parameters.Get<int>("gainSilver", 0));
                        request.Add("bWing", false);
                        request.Add("challengeType", (byte)0);
                        break;
                    }
            }

            DoRequest(msgID, request, parameters);
        }

        public void SendLeaveBattle(HashParameters parameters)
        {
            // No payload is needed; DoResponse also calls this when the server answers with
            // MSG_ERROR_STATE.
            DoRequest(MessageIDDefine.TCPT_LEAVEBATTLE_CG, new Hashtable(), parameters);
        }

        public void SendEnterPVP(HashParameters parameters)
        {
            //通知server开始pvp了
            Hashtable request = new Hashtable();
            request.Add("param", TSingleton<CoreContext>._Get._OneShotItems);
            request.Add("matchType", (byte)parameters.Get<PVP_MODE>("pvpMode", PVP_MODE.NEWPLAYER));
            // NEWPLAYER mode maps to challengeType 2 and every other PvP mode to 3; SendEndPVP
            // uses the same mapping, so start and end match.
            request.Add("challengeType", parameters.Get<PVP_MODE>("pvpMode", PVP_MODE.NEWPLAYER) == PVP_MODE.NEWPLAYER ? (byte)2 : (byte)3);
            // 这里统一在收到返回后才记录， 因为录像传进去的状态可能不会影响录像记录
            RecordLogicAction(parameters, LOGIC_ACTION.PVP);
            DoRequest(MessageIDDefine.TCPT_ENTERCHALLENGE_CG, request, parameters);
        }

        public void SendEndPVP(HashParameters parameters)
        {
            //pvp结束，通知server来登记
            Hashtable request = new Hashtable();

            // Read with no default, so the caller is expected to supply the end reason.
            LEVEL_END_REASON pvpEndReason = parameters.Get<LEVEL_END_REASON>("pvpEndReason");
            bool bWing = true;
            // Only LEVEL_FAILED counts as a loss. Every other end reason is sent as a win.
            if ((int)pvpEndReason == (int)LEVEL_END_REASON.LEVEL_FAILED)
                bWing = false;

            request.Add("bWing", bWing);
            request.Add("gainPoint", parameters.Get<int>("gainScore", 0));
            // Round and silver are always 0 for PvP; only the win flag, score and challenge type
            // vary.
            request.Add("challengeType", parameters.Get<PVP_MODE>("pvpMode", PVP_MODE.NEWPLAYER) == PVP_MODE.NEWPLAYER ? (byte)2 : (byte)3);
            request.Add("round", 0);
            request.Add("gainSilver", 0);
            DoRequest(MessageIDDefine.TCPT_CHALLENGEOVER_CG, request, parameters);
        }

        #region 黑市
        public void SendRequestBlackMarketGoods(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // An empty request asks the server for the current black market stock.
            DoRequest(MessageIDDefine.TCPT_CHECKBLACKMARKET_CG, request, parameters);
        }

        public void SendBuyBlackMarketGoods(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // The goods list is passed through as given; a missing list is sent as null.
            request.Add("goodsIDList", parameters.Get<ArrayList>("goods", null));
            request.Add("shopType", (byte)TCPShopTypeDefine.TYPE_BLACKMARKET);
            // Purchases share SendBuyGoods, which adds the money update and the common shop
            // message id.
            SendBuyGoods(request, parameters);
        }
        #endregion

        #region 每日任务
        public void SendReceiveDailyDao(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Takes no arguments; only the message id tells the server what is wanted.
            DoRequest(MessageIDDefine.TCPT_GETTASKKNIFE_CG, request, parameters);
        }
        #endregion

        #region 悬赏任务
        public void SendRequestBountyMission(HashParameters parameters)
        {
            // 查询悬赏任务
            Hashtable request = new Hashtable();
            request.Add("TaskType", parameters.Get<int>("taskType", 0));
            request.Add("OperateType", parameters.Get<byte>("bountyType", 0));
            DoRequest(MessageIDDefine.TCPT_GETBOUNTYTASK_CG, request, parameters);
        }

        public void SendCompleteBountyMission(HashParameters parameters)
        {
            // 完成奖励领取
            Hashtable request = new Hashtable();
            ArrayList taskIDList = new ArrayList();
            // int.MaxValue marks a missing value so the assert can catch it; the id is then cast
            // to a byte, so a value above 255 would wrap, e.g. 300 becomes 44.
            int taskID = parameters.Get<int>("taskType", int.MaxValue);
            GeneralUtils.Assert(taskID != int.MaxValue);
            taskIDList.Add((byte)taskID);
            request.Add("taskIDList", taskIDList);
            // Although it is a bounty reward, the request uses TYPE_DAILYREWARD as its task type.
            request.Add("taskType", (byte)TCPGetTaskTypeDefine.TYPE_DAILYREWARD);
            DoRequest(MessageIDDefine.TCPT_GETTASKREWARD_CG, request, parameters);
        }
        #endregion

        #region 商店
        public void SendBuyItem(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            ArrayList goodsIDList = new ArrayList();
            // The single item id is put in a one-element list, the same shape the black market
            // uses for several goods.
            goodsIDList.Add(parameters.Get<int>("itemID", 0));
            request.Add("goodsIDList", goodsIDList);
            request.Add("shopType", (byte)TCPShopTypeDefine.TYPE_ITEM);
            SendBuyGoods(request, parameters);
        }

        public void SendExchangeItem(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // The request key is "ItemPieceID", while the parameter is read as "fragmentID".
            request.Add("ItemPieceID", parameters.Get<uint>("fragmentID", 0));
            DoRequest(MessageIDDefine.TCPT_ITEMPIECEEXCHANGEITEM_CG, request, parameters);
        }

        /// <summary>
        /// Common path for every shop purchase. An onSuccess callback must be present, and it is
        /// wrapped so the caller's callback runs first and the money array from the reply is
        /// applied after it.
        /// </summary>
        private void SendBuyGoods(Hashtable paramTable, HashParameters parameters)
        {
            Action<Hashtable> onSuccess = parameters.Get<Action<Hashtable>>("onSuccess", null);
            GeneralUtils.Assert(null != onSuccess);
            parameters["onSuccess"] = (Action<Hashtable>)delegate(Hashtable message) {
                GeneralUtils.Invoke(ref onSuccess, message, true);
                ProcessMoneyArray(message);
            };
            DoRequest(MessageIDDefine.TCPT_MONEYSHOP_CG, paramTable, parameters);
        }

        // 把数据包里的服务器返还的 玩家钱币数据 读取到本地来
        private void ProcessMoneyArray(Hashtable message)
        {
            // A reply without a data table, or without a Money array inside it, leaves local money
            // untouched.
            Hashtable jsonData = HashParameters.Get<Hashtable>(message, TCPOutPacket.PARAM_DATA, null);
            if (null == jsonData)
                return;

            ArrayList moneyArray = HashParameters.Get<ArrayList>(jsonData, "Money", null);
            if (null == moneyArray)
                return;

            // The array is positional: index i holds the amount for MONEY_TYPE i, so it must have
            // exactly MT_MAX entries.
            GeneralUtils.Assert(moneyArray.Count == (int)MONEY_TYPE.MT_MAX);

            UserData userData = FriendManager._Get.userData;
            for (int index = 0; index < moneyArray.Count; ++index)
                userData.SetMoney((MONEY_TYPE)index, HashParameters.Get<uint>(moneyArray, index, userData.GetMoney((MONEY_TYPE)index)));
        }
        #endregion

        #region 好友
        public void SendAskPlayerInfo(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Every friend request below names the other player under "desplayer", taken from the
            // caller's "account" and sent as an empty string when missing.
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            // 是否是添加好友动作, 1 表示是添加好友
            request.Add("param", parameters.Get<int>("param", 0));
            DoRequest(MessageIDDefine.TCPT_ASKPLAYERINFO_CG, request, parameters);
        }

        public void SendGiveFriendshipPoint(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_GIVEFRIENDSHIPPOINT_CG, request, parameters);
        }

        public void SendAddGameFriend(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_ADDGAMEFRIEND_CG, request, parameters);
        }

        public void SendRequestGameFriend(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_GAMEFRIENDREQUEST_CG, request, parameters);
        }

        public void SendDeleteGameFriendRequest(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_DELETEFRIENDREQUEST_CG, request, parameters);
        }

        public void SendDeleteGameFriend(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            request.Add("desplayer", parameters.Get<string>("account", string.Empty));
            DoRequest(MessageIDDefine.TCPT_DELETEGAMEFRIEND_CG, request, parameters);
        }
        #endregion

        #region GM
        public void SendGMCommand(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // The command string is forwarded as is with no default.
            request.Add("command", parameters.Get<string>("command"));
            DoRequest(MessageIDDefine.TCPT_GMCOMMAND_REQ, request, parameters);
        }
        #endregion

        public void SendGameLogin(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Unlike DoRequest, this dereferences _PlatformUserData without a null check, so
            // platform user data must exist before a game login.
            request.Add("appId", FriendManager._Get.userData.appId);
            request.Add("phone", parameters.Get<int>("phone", 0));
            // The provider enum is narrowed to a byte, defaulting to INTERNAL, the same as in
            // SendLoginPlatform.
            request.Add("plat", (byte)parameters.Get<PLATFORM_PROVIDER>("plat", PLATFORM_PROVIDER.INTERNAL));
            request.Add("token", FriendManager._Get.userData._PlatformUserData._Token);
            DoRequest(MessageIDDefine.TCPT_GAMELOGIN_CG, request, parameters);
        }

        //新手流程
        public void SendGameNewPlayer(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // The chosen player name is the only field; a missing name is sent as an empty string.
            request.Add("name", parameters.Get<string>("name", string.Empty));
            DoRequest(MessageIDDefine.TCPT_NEWPLAYERINFO_CG, request, parameters);
        }

        //宝箱
        public void SendGetBoxItem(HashParameters parameters)
        {
            // Takes no arguments; the reply is handled only by the callbacks and the shared
            // processing in DoResponse.
            DoRequest(MessageIDDefine.TCPT_TREASUREBOX_CG, new Hashtable(), parameters);
        }

        // 查询当月用户的充值情况
        public void SendPayRefresh(HashParameters parameters)
        {
            DoRequest(MessageIDDefine.TCPT_MONTHCARDSTATE_CG, new Hashtable(), parameters);
        }

        public void SendGetNotify(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Putting "modal" false in the request is what makes DoRequest send this poll as
            // non-modal; the key is also sent to the server inside the request.
            request.Add("modal", false);
            DoRequest(MessageIDDefine.TCPT_NOTIFY_CG, request, parameters);
        }

        //获取玩家信息
        public void SendGetInfo(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Generic info query; SendGetMailList reuses it by filling infoType, param and param1
            // before calling it.
            request.Add("infoType", parameters.Get<int>("infoType", 0));

            //DataCommunicationInfoType.EQUIPMENT_DATUM的时候为物品ID或指针
            request.Add("param", parameters.Get<int>("param", 0));

            //DataCommunicationInfoType.MESSAGE_BOX的时候为Index
            //DataCommunicationInfoType.EQUIPMENT_DATUM的时候表示是否是批量的，默认是0为单体，1为多个
            request.Add("param1", parameters.Get<int>("param1", 0));

            DoRequest(MessageIDDefine.TCPT_INFO_CG, request, parameters);
        }

        public void SendGetHeroInfo(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            request.Add("page", parameters.Get<int>("page", 0));
            // Page and sort type are passed through so the server returns one page of heroes in
            // the requested order.
            request.Add("sortType", parameters.Get<byte>("sortType", 0));

            DoRequest(MessageIDDefine.TCPT_GETHEROINFO_CG, request, parameters);
        }

        public void SendGetEquipmentInfo(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // The last item uid the client already holds is sent as srcUID, defaulting to 0.
            request.Add("srcUID", parameters.Get<uint>("lastItemUID", 0));
            DoRequest(MessageIDDefine.TCPT_GETEQUIPINFO_CG, request, parameters);
        }

        public void SendExpandLimit(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // SendExpandEquipment, SendExpandHero and SendAddTeam call this after putting 0, 1 and
            // 3 into "param".
            request.Add("expandType", parameters.Get<int>("param", 0));  // 0 为装备， 1为英雄卡, 2为自由队伍
            DoRequest(MessageIDDefine.TCPT_EXPANDLIMIT_CG, request, parameters);
        }

        /// <summary>
        /// Applies the state every reply can carry, after the success callbacks have run. A reply
        /// without a data table skips all five steps. Missing keys in each step keep the current
        /// values.
        /// </summary>
        private void ProcessGlobalMessage(Hashtable message)
        {
            int msgID = HashParameters.Get<int>(message, TCPOutPacket.PARAM_MSG, 0);
            Hashtable messageData = HashParameters.Get<Hashtable>(message, TCPOutPacket.PARAM_DATA, null);

            if (null == messageData)
                return;

            // Money comes first, so the mission, flag, hero and fragment steps run with this
            // reply's currency already stored.
            ProcessMoney(msgID, messageData);
            ProcessMissionStatus(msgID, messageData);    // 这个事件会在几批包回复里被作为分发事件而递归,需要注意这个位置
            ProcessGlobalFlags(msgID, messageData);
            ProcessHero(msgID, messageData);
            ProcessFragments(msgID, messageData);
        }

        private void ProcessGlobalFlags(int msgID, Hashtable messageData)
        {
            // Mail and activity managers each pick their own flags out of the same data table.
            TSingleton<MailManager>._Get.ReadFlags(messageData);
            TSingleton<ActivityManager>._Get.ReadFlags(messageData);
        }

        private void ProcessFragments(int msgID, Hashtable messageData)
        {
            FriendManager._Get.userData._MyFragments.ReadFragments(messageData);
        }

        private void ProcessHero(int msgID, Hashtable messageData)
        {
            // Hero data is read only from tutorial-complete replies; every other message id
            // returns here.
            if (msgID != (int)MessageIDDefine.TCPT_NEWPLAYERGUIDECOMPELETE_CG)
                return;
            UserData userData = FriendManager._Get.userData;
            userData.ReadOneHeroInfo(messageData);
        }

        private void ProcessMoney(int msgID, Hashtable messageData)
        {
            UserData userData = FriendManager._Get.userData;
            // Each currency uses its current amount as the default, so only keys in the reply
            // change; a reply holding only CurGold 50 sets gold to 50 and leaves the other twelve
            // amounts as they were.
            userData.SetMoney(MONEY_TYPE.MT_SLIVER, HashParameters.Get<uint>(messageData, "CurSilver", userData.GetMoney(MONEY_TYPE.MT_SLIVER)));
            userData.SetMoney(MONEY_TYPE.MT_GOLD, HashParameters.Get<uint>(messageData, "CurGold", userData.GetMoney(MONEY_TYPE.MT_GOLD)));
            userData.SetMoney(MONEY_TYPE.MT_RAIDSKEY, HashParameters.Get<uint>(messageData, "CurRaidKey", userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY)));
            userData.SetMoney(MONEY_TYPE.MT_HONOR, HashParameters.Get<uint>(messageData, "CurHonor", userData.GetMoney(MONEY_TYPE.MT_HONOR)));
            userData.SetMoney(MONEY_TYPE.MT_FRIEND, HashParameters.Get<uint>(messageData, "CurFriend", userData.GetMoney(MONEY_TYPE.MT_FRIEND)));
            userData.SetMoney(MONEY_TYPE.MT_WORLDBOSS, HashParameters.Get<uint>(messageData, "CurMoney_WorldBoss", userData.GetMoney(MONEY_TYPE.MT_WORLDBOSS)));
            userData.SetMoney(MONEY_TYPE.MT_SURVIVE, HashParameters.Get<uint>(messageData, "CurMoney_Survive", userData.GetMoney(MONEY_TYPE.MT_SURVIVE)));
            userData.SetMoney(MONEY_TYPE.MT_NEW, HashParameters.Get<uint>(messageData, "CurMoney_New", userData.GetMoney(MONEY_TYPE.MT_NEW)));
            userData.SetMoney(MONEY_TYPE.MT_MASTERS, HashParameters.Get<uint>(messageData, "CurMoney_Master", userData.GetMoney(MONEY_TYPE.MT_MASTERS)));
            userData.SetMoney(MONEY_TYPE.MT_JUNIOR_CARD, HashParameters.Get<uint>(messageData, "CurLevelCard1", userData.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD)));
            userData.SetMoney(MONEY_TYPE.MT_MEDIUM_CARD, HashParameters.Get<uint>(messageData, "CurLevelCard2", userData.GetMoney(MONEY_TYPE.MT_MEDIUM_CARD)));
            userData.SetMoney(MONEY_TYPE.MT_SENIOR_CARD, HashParameters.Get<uint>(messageData, "CurLevelCard3", userData.GetMoney(MONEY_TYPE.MT_SENIOR_CARD)));
            userData.SetMoney(MONEY_TYPE.MT_DAO, HashParameters.Get<uint>(messageData, "CurKnife", userData.GetMoney(MONEY_TYPE.MT_DAO)));
        }

        private void ProcessMissionStatus(int msgID, Hashtable messageData)
        {
            // Info replies are skipped, so mission status is never updated from TCPT_INFO_CG
            // responses.
            bool shouldSkip = (msgID == MessageIDDefine.TCPT_INFO_CG);
            if (shouldSkip)
                return;

            // Missions are updated only when the reply carries the general task list.
            Hashtable taskList = HashParameters.Get<Hashtable>(messageData, TCPOutPacket.PARAM_GENERAL_TASK_LIST, null);
            if (null != taskList)
                TSingleton<MissionManager>._Get.UpdateMissionsStatus(taskList);
        }
        #endregion

        #region 背包

        public void SendEquipInventory(HashParameters parameters)
        {
            //请求装备物品
            Hashtable request = new Hashtable();
            // Ties one equipment uid to the target hero uid; both default to 0 when not given.
            request.Add("heroUniqueID", parameters.Get<uint>("equipTarget", 0));
            request.Add("equipmentUniqueID", parameters.Get<uint>("equipUniqueID", 0));
            DoRequest(MessageIDDefine.TCPT_EQUIPITEM_CG, request, parameters);
        }

        public void SendDiscardInventory(HashParameters parameters)
        {
            //抛弃物品
            Hashtable request = new Hashtable();
            request.Add("itemUID", parameters.Get<uint>("equipUniqueID", 0));
            // itemType 1 marks equipment, unlike hero cards, which use itemType 0.
            request.Add("itemType", (byte)1);
            request.Add("dealType", (byte)1);
            DoRequest(MessageIDDefine.TCPT_DEALITEM_CG, request, parameters);
        }
        
        public void SendExpandEquipment(HashParameters parameters)
        {
            // The value 0 becomes expandType in SendExpandLimit.
            parameters.Add("param", 0);
            SendExpandLimit(parameters);
        }

        #endregion

        #region 邮箱

        public void SendGetMailList(HashParameters parameters)
        {
            // Mail lists are fetched through the generic info request with infoType MESSAGE_BOX;
            // startID becomes param and index becomes param1.
            parameters.Add("infoType", DataCommunicationInfoType.MESSAGE_BOX);
            // The uint start id is cast to int, so ids above int.MaxValue would turn negative.
            parameters.Add("param", (int)parameters.Get<uint>("startID", 0));
            parameters.Add("param1", parameters.Get<int>("index", 0));
            SendGetInfo(parameters);
        }

        public void SendGetMailItem(HashParameters parameters)
        {
            //获取指定邮件的物品
            Hashtable request = new Hashtable();
            // The list of mail ids is passed through as given; a missing list is sent as null.
            request.Add("mailIDList", parameters.Get<ArrayList>("mailIDList", null));
            DoRequest(MessageIDDefine.TCPT_GETMAILITEM_CG, request, parameters);
        }
        #endregion

        #region 登陆

        /// <summary>
        /// Nothing is sent: a reply-shaped table with msg -1 is built from the caller's login data,
        /// handlers are registered under -1, and DoResponse is called directly, so success
        /// callbacks and ProcessGlobalMessage run at once on this table. These parameters are not
        /// recycled, unlike in DoRequest.
        /// </summary>
        public void SendLoginPlatform(HashParameters parameters)
        {
            Hashtable loginMsg = new Hashtable();
            Hashtable loginData = new Hashtable();
            loginData.Add("plat", (byte)parameters.Get<PLATFORM_PROVIDER>("plat", PLATFORM_PROVIDER.INTERNAL));

            string platformAccount = parameters.Get<string>("PlatformAccount", string.Empty);
            string userName = parameters.Get<string>("name", string.Empty);
            loginData.Add("appId", parameters.Get<string>("appId", string.Empty));
            loginData.Add("token", parameters.Get<string>("token", string.Empty));
            loginData.Add("PlatformAccount", platformAccount);
            // The profile image is a fixed path under the asset root returned by AppManager.
            loginData.Add("profile_image_url", AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang02.png");
            loginData.Add("Name", userName);

            // -1 matches the id passed to SetHandler and DoResponse below, so the echo assert in
            // DoResponse holds.
            loginMsg.Add("msg", -1);
            loginMsg.Add("data", loginData);

            this.successCallback = parameters.Get<Action<Hashtable>>("onSuccess", null);
            this.failedCallback = parameters.Get<Action<Hashtable>>("onFailed", null);
            HttpMessageHandlers.SetHandler(-1, true, this.successCallback, this.failedCallback);

            DoResponse(-1, MiniJSON.jsonEncode(loginMsg), string.Empty);
        }

        
        #endregion

        #region 每日签到
        public void SendGetLoginReward(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // A missing step is sent as the login reward type.
            request.Add("getStep", parameters.Get<byte>("step", (byte)CGRewardTypeDefine.TYPE_LOGIN));
            DoRequest(MessageIDDefine.TCPT_GETAWARD_CG, request, parameters);
        }

        public void SendResign(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // The day to sign again, defaulting to 0.
            request.Add("signDay", parameters.Get<int>("day", 0));
            DoRequest(MessageIDDefine.TCPT_SIGNAWARD_CG, request, parameters);
        }
        #endregion

        #region 天梯
        public void SendGetRankRewards(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // The rank type is read with no default and narrowed to a byte.
            request.Add("rankType", (byte)parameters.Get<RANK_TYPE>("rankType"));
            DoRequest(MessageIDDefine.TCPT_GETRANKREWARD_CG, request, parameters);
        }
        #endregion

        #region 新手任务
        public void SendGetMissionRewards(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            List<int> missionIDs = parameters.Get<List<int>>("missionIDs", null);
            // A null or empty list only logs and returns: nothing is sent, no callback runs, and
            // the parameters are not recycled.
            if (null == missionIDs || missionIDs.Count <= 0)
            {
                UnityEngine.Debug.Log("#No missions is set!");
                return;
            }

            ArrayList taskIDList = new ArrayList();
            // Ids are added as ints, while SendCompleteBountyMission puts a byte into its list.
            taskIDList.AddRange(missionIDs);
            request.Add("taskIDList", taskIDList);
            request.Add("taskType", (byte)TCPGetTaskTypeDefine.TYPE_DAILYTASK);

            DoRequest(MessageIDDefine.TCPT_GETTASKREWARD_CG, request, parameters);
        }
        #endregion

        #region 组织队伍

        public void SendChangeTeamMember(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // Slot values are read with no default; the hero uid and team id default to 0.
            byte slotA = parameters.Get<byte>("slotA");
            byte slotB = parameters.Get<byte>("slotB");
            uint heroID = parameters.Get<uint>("heroUniqueID", 0);

            request.Add("heroSlotA", slotA);
            request.Add("heroSlotB", slotB);
            request.Add("heroUniqueID", heroID);
            request.Add("teamID", parameters.Get<byte>("teamID", 0));

            DoRequest(MessageIDDefine.TCPT_CHANGETEAM_CG, request, parameters);
        }

        public void SendChangeTeamName(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            request.Add("teamName", parameters.Get<string>("teamName", string.Empty));
            // A missing teamIndex is sent as -1, while SendSetTeam defaults the same key to 0.
            request.Add("teamID", parameters.Get<int>("teamIndex", -1));
            DoRequest(MessageIDDefine.TCPT_CHANGETEAMNAME_CG, request, parameters);
        }

        public void SendAddTeam(HashParameters parameters)
        {
            // The value 3 becomes expandType in SendExpandLimit.
            parameters.Add("param", 3);
            SendExpandLimit(parameters);
        }

        public void SendSetTeam(HashParameters parameters)
        {
            Hashtable request = new Hashtable();
            // Selects the active team by index.
            request.Add("teamID", parameters.Get<int>("teamIndex", 0));
            DoRequest(MessageIDDefine.TCPT_SETTEAM_CG, request, parameters);
        }

        #endregion

        #region 新手流程

        public void SendTutorialCompleted(HashParameters parameters)
        {
            Hashtable request = new Hashtable();

            // The tutorial id is read with no default and sent as a byte under "guid"; the reply
            // is a tutorial-complete message, so ProcessHero reads hero data from it.
            request.Add("guid", parameters.Get<byte>("TutorialId"));
            DoRequest(MessageIDDefine.TCPT_NEWPLAYERGUIDECOMPELETE_CG, request, parameters);
        }

        /// <summary>
        /// Public entry that reads "guid" from a reply's data table and stores it in CoreContext as
        /// the current tutorial. A missing guid reads as 0, and the data table is asserted to
        /// exist.
        /// </summary>
        public void ReceiveTutorial(Hashtable table)
        {
            Hashtable jsonData = HashParameters.Get<Hashtable>(table, TCPOutPacket.PARAM_DATA, null);
            GeneralUtils.Assert(null != jsonData);

            int guid = HashParameters.Get<int>(jsonData, "guid", 0);
            TSingleton<CoreContext>._Get.SetTutorial((TUTORIAL_ID)guid);
        }
        #endregion
    }
    #endregion
}
