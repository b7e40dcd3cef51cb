/*
 * Answers the client's game requests inside the app, with no network between them. HandleRequest
 * takes a request table whose "msg" names the message. A coroutine waits about 0.2 seconds of
 * frame time, then passes the request to the handler Init registered for that id. Each handler
 * reads the request's "data", builds a reply {"msg": reply id, "data": {...}} from DataManager's
 * tables, FriendManager's user data and the fields kept here, and hands it JSON-encoded to the
 * caller's callback; a refusal carries "errorno" instead. Money is sent as new totals computed
 * from the user data, which only the GM money command writes, while mission counters, sign-in
 * bits, join counts, bounty tasks, fragments and 200 generated players live in the fields below.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Game.Data;
using Game.Context;
using Game.Context.Item;
using Game.Context.Mission;
using Game.Context.Chat;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Time;
using Game.Extension.Utils;

namespace Game.Context.DataCommunication
{
    /// <summary>
    /// There is one instance for the app, through GlobalMonoSingleton, and being a MonoBehaviour
    /// lets it run the reply delay as a coroutine. Nothing here writes its fields out, so every run
    /// starts from the initial values below.
    /// </summary>
    public sealed class OfflineDataManager : GlobalMonoSingleton<OfflineDataManager>
    {
        /// <summary>
        /// Reply handlers by request message id, filled in Init. A handler gets the request table
        /// and the caller's callback and calls that callback itself, since SimulateNetwork sends
        /// nothing after the handler returns.
        /// </summary>
        private Dictionary<int, Action<Hashtable, Action<int, string, string>>> responseHandlers;
        /// <summary>
        /// Set at the end of Init, so a second Init returns at once instead of registering every
        /// handler again and tripping the duplicate assert.
        /// </summary>
        private bool initialised;
        /// <summary>
        /// Mission progress counters. Each handler raises its counter before handing it to
        /// CompleteMissions, so the first enhance checks STRENGTHEN missions against 1. They start
        /// at 0 and no code lowers them.
        /// </summary>
        private int enhanceCount;
        private int composeCount;
        private int dungeonClearCount;
        private int dungeonEnterCount;
        private int endlessCount;
        private int bossCount;
        private int summonCount;
        private int pvpCount;
        private int pvpWinCount;
        /// <summary>
        /// The friend list the chat timer last read from FriendManager; each chat line picks its
        /// speaker from it.
        /// </summary>
        private PlayerData[] friends;
        /// <summary>
        /// The pending 2-second chat timer; RefreshRobotChat replaces it with a fresh one every
        /// time it fires.
        /// </summary>
        private TimeEvent secondsRefresh;
        /// <summary>
        /// Index into offlinePlayerList of the generated player who is a game friend from the
        /// start: 0, the first one made.
        /// </summary>
        private int loginFriendIndex;
        /// <summary>
        /// Friendship points given so far, 10 per give; divided by 10 it is the number of gives
        /// that FRIEND_POINT missions are checked against.
        /// </summary>
        private int giveFriendPoint;
        /// <summary>
        /// Delete requests counted so far, compared with Constant._Max_GameFriendsDelete in
        /// HandleMsgGetDeleteGameFriend's checks.
        /// </summary>
        private int deleteGameFriendCount;
        /// <summary>
        /// GM command handlers keyed by "target#action", the second and third words of a command
        /// joined with '#'.
        /// </summary>
        private Hashtable gmHandlers;
        /// <summary>
        /// Index ranges into offlinePlayerList that InitFriend turns into invitations
        /// (requestFriendIndex, requestFriendCount of them) and suggestions (from
        /// suggestFriendIndex to the end).
        /// </summary>
        private int requestFriendIndex = 1;
        private int requestFriendCount = 7;
        private int suggestFriendIndex = 8;
        /// <summary>
        /// Every generated player by account, for the requests that name a player by its
        /// "desplayer" account. offlinePlayerList holds the same objects in creation order, for
        /// random picks and for the index ranges above.
        /// </summary>
        private Dictionary<string, OfflinePlayerData> offlinePlayers = new Dictionary<string, OfflinePlayerData>();
        private List<OfflinePlayerData> offlinePlayerList = new List<OfflinePlayerData>();
        /// <summary>
        /// Accounts of the game friends, then of the invitations and suggestions. Each entry is a
        /// key of offlinePlayers, and the friend requests move accounts between these lists.
        /// </summary>
        private List<string> gameFriends = new List<string>();
        private List<string> gameFriendsInvitations = new List<string>();
        private List<string> gameFriendsSuggestions = new List<string>();
        /// <summary>
        /// The local player's place in the rankings. FillEndlessRank shows the player at this
        /// position, FillFriendRank puts the player's row here after the friends, and FillMyRankPos
        /// and the ranking reward use it for the single-whole ranking.
        /// </summary>
        private uint myRank = 100;
        /// <summary>
        /// The local player's ranking row; its account and name are copied from the user data each
        /// time it is sent.
        /// </summary>
        private OfflinePlayerData myData = new OfflinePlayerData();
        /// <summary>
        /// The last state sent for each mission id. CompleteMissions skips every mission listed
        /// here, so a mission goes out complete at most once, and FillTaskList reports these
        /// states.
        /// </summary>
        private Dictionary<int, MISSION_STATE> missionStates = new Dictionary<int, MISSION_STATE>();
        /// <summary>
        /// The offline player's charge and consume records (testdata: 60 diamonds charged) and the
        /// rebate tiers received, one bit per step.
        /// </summary>
        private uint rechargeNum = 60;
        /// <summary>
        /// Diamonds consumed; compared with a consume rebate's condition in
        /// HandleMsgGetActivityReward and sent with the charge records.
        /// </summary>
        private uint consumeNum;
        /// <summary>
        /// Rebate tiers already received: a tier's step bits are or-ed into rPrizeStep for charge
        /// tiers or cPrizeStep for consume tiers, and a tier whose bits are set is refused.
        /// </summary>
        private uint rPrizeStep;
        private uint cPrizeStep;
        /// <summary>
        /// CD keys already redeemed; the same key is refused the second time.
        /// </summary>
        private List<string> usedCDKeys = new List<string>();
        /// <summary>
        /// Fragment counts by (type << 15) | id; testdata: 30 Guan Yu and 20 Green Dragon Blade
        /// fragments.
        /// </summary>
        private Dictionary<uint, uint> fragmentCounts = new Dictionary<uint, uint>() { { 0x8000 | 18, 30 }, { 9, 20 } };
        /// <summary>
        /// Client time of the last daily knife claim, 0 before the first one; sent at login as
        /// LoginKnifeTime.
        /// </summary>
        private uint knifeTime;
        /// <summary>
        /// The bounty tasks by task type (BOUNTY_HUNTERS - 1).
        /// </summary>
        private uint[] bountyTaskIDs = new uint[3];
        /// <summary>
        /// Per task type, like bountyTaskIDs: the reward quality (1 after a purchase, raised by a
        /// refresh, clamped to the monster's rewards), the purchase count, the stage id, the
        /// next-day reset time and the next day's monster id.
        /// </summary>
        private uint[] bountyTaskQualities = new uint[3];
        private uint[] bountyTaskTimes = new uint[3];
        private uint[] bountyTaskStages = new uint[3];
        private uint[] bountyTaskResetTimes = new uint[3];
        private uint[] bountyTaskNextIDs = new uint[3];
        /// <summary>
        /// The challenges joined (by RANK_TYPE) on joinDay and on the day before it, and when each
        /// ranking's reward can next be claimed. testdata: the role joined each once on its first day.
        /// </summary>
        private byte[] jionRNum = new byte[] { 1, 1, 1, 1 };
        /// <summary>
        /// Joins of the day before joinDay, the counts the ranking rewards are paid for; all zero
        /// until UpdateJoinDay moves a day's counts here.
        /// </summary>
        private byte[] lastJionRNum = new byte[(int)RANK_TYPE.MAX];
        /// <summary>
        /// Per ranking, the time before which its reward is refused: the start of the day after the
        /// last claim, 0 before any claim.
        /// </summary>
        private uint[] getRPTime = new uint[(int)RANK_TYPE.MAX];
        /// <summary>
        /// The day number (GetDay of a timestamp) that jionRNum belongs to; 0 until UpdateJoinDay
        /// first runs.
        /// </summary>
        private uint joinDay;
        /// <summary>
        /// The one-shot item drawn for each SPECIAL_EVENT's next battle.
        /// </summary>
        private uint[] randomOneShotItems = new uint[(int)SPECIAL_EVENT.MAX];
        /// <summary>
        /// The server clock is the machine's (seconds since 1970). The offline role was made a day
        /// before this object, so at the first login its day-1 login reward and a make-up sign are due.
        /// </summary>
        private uint serverTime { get { return (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; } }
        /// <summary>
        /// Fixed when the object is made. The sign-in and login-reward day indexes count from its
        /// day, so the first login falls on day index 1.
        /// </summary>
        private uint newRoleDate = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - 24 * 3600;
        /// <summary>
        /// Sign-in records: bit n is day n + 1 since the role was made, as UserRecords reads them.
        /// </summary>
        private uint signData;
        /// <summary>
        /// Make-up signs bought so far, which set the next one's price (see HandleMsgResign).
        /// flStep keeps the login reward steps taken as bits 1 and 2.
        /// </summary>
        private byte reSignTimes;
        private byte flStep;
        /// <summary>
        /// The last unique id given to a reward hero or equipment. Box heroes, login rewards and
        /// CreateRewardEquipment all pre-increment this one counter, so the first reward gets 10001
        /// and no two share an id.
        /// </summary>
        private uint rewardUniqueID = 10000;
        /// <summary>
        /// The loot of the last cleared level's boxes still to be won, first entry first.
        /// </summary>
        private ArrayList boxLoot;
        /// <summary>
        /// The dungeon level entered last (the low byte of its stage) and when, for its end.
        /// </summary>
        private uint enteredLevel;
        /// <summary>
        /// Server time when the last dungeon was entered; HandleMsgEndScene sends the seconds since
        /// then as UseTime.
        /// </summary>
        private uint enterTime;

        /// <summary>
        /// Builds the handler table, then the GM commands, the chat timer, the generated players
        /// and the shortened refresh times. InitFriend reads DataManager's actor table,
        /// AppManager's asset root and FriendManager's friend list, so those must be ready when
        /// Init runs, and Init must run before the first HandleRequest.
        /// </summary>
        public void Init()
        {
            if (initialised)
                return;
            // Each message id below may appear once: a second registration fails
            // RegisterMsgHandler's assert. A request whose id has no entry reaches the error
            // branch of SimulateNetwork and gets the empty reply.
            responseHandlers = new Dictionary<int, Action<Hashtable, Action<int, string, string>>>();
            RegisterMsgHandler((int)eMSG.MSG_ENTERSCENE_REQ, HandleMsgEnterBattle);
            RegisterMsgHandler((int)eMSG.MSG_ENDSCENE_REQ, HandleMsgEndScene);
            RegisterMsgHandler((int)eMSG.MSG_TREASUREBOX_REQ, HandleMsgTreasureBox);
            RegisterMsgHandler((int)eMSG.MSG_GAMELOGIN_REQ, HandleMsgGameLogin);

            RegisterMsgHandler((int)eMSG.MSG_ENHANCE_REQ, HandleMsgEnhance);
            RegisterMsgHandler((int)eMSG.MSG_COMPOSE_REQ, HandleMsgCompose);
            RegisterMsgHandler((int)eMSG.MSG_EQUIPIENTORY_REQ, HandleMsgEquipInventory);
            RegisterMsgHandler((int)eMSG.MSG_DEALITEM_REQ, HandleMsgDealItem);
            RegisterMsgHandler((int)eMSG.MSG_HERO_CHANGETEAMMENU_REQ, HandleMsgChangeTeamMember);
            RegisterMsgHandler((int)eMSG.MSG_TEAMEXPAND_REQ, HandleMsgExpandLimit);
            RegisterMsgHandler((int)eMSG.MSG_HERO_CHANGETEAMNAME_REQ, HandleMsgChangeTeamName);
            RegisterMsgHandler((int)eMSG.MSG_SETTEAM_REQ, HandleMsgSetTeam);

            RegisterMsgHandler((int)eMSG.MSG_LEAVESCENE_REQ, HandleMsgLeaveScene);
            RegisterMsgHandler((int)eMSG.MSG_GETMISSIONREWARDS_REQ, HandleMsgGetTaskReward);
            RegisterMsgHandler((int)eMSG.MSG_SIGNIN_REQ, HandleMsgResign);
            RegisterMsgHandler((int)eMSG.MSG_GETFLREWARD_REQ, HandleMsgGetLoginReward);


            // Friend requests: add, decline, delete and request move accounts between gameFriends,
            // the invitations and the suggestions.
            RegisterMsgHandler((int)eMSG.MSG_ADDFRIEND_REQ, HandleMsgAddGameFriend);
            RegisterMsgHandler((int)eMSG.MSG_DELREQUEST_REQ, HandleMsgDeleteGameFriendRequest);
            RegisterMsgHandler((int)eMSG.MSG_GIVEFRIENDSHIP_REQ, HandleMsgGiveFriendshipPoint);
            RegisterMsgHandler((int)eMSG.MSG_DELFRIEND_REQ, HandleMsgDeleteGameFriend);
            RegisterMsgHandler((int)eMSG.MSG_REQUESTFRIEND_REQ, HandleMsgRequestGameFriend);
            // GETPLAYERINFO and GETINFO each serve several kinds of reply, chosen by a type value
            // in the request's data.
            RegisterMsgHandler((int)eMSG.MSG_GETPLAYERINFO_REQ, HandleMsgAskPlayerInfo);
            RegisterMsgHandler((int)eMSG.MSG_GETINFO_REQ, HandleMsgGetInfo);
            RegisterMsgHandler((int)eMSG.MSG_CARDLEVELUP_REQ, HandleMsgCardLevelUp);
            RegisterMsgHandler((int)eMSG.MSG_RANDOMONESHOTITEM_REQ, HandleMsgRandomOneShotItem);
            RegisterMsgHandler((int)eMSG.MSG_GETMAILREWARD_REQ, HandleMsgGetMailReward);
            RegisterMsgHandler((int)eMSG.MSG_BUYITEM_REQ, HandMsgBuyItem);
            RegisterMsgHandler((int)eMSG.MSG_GMCMD_REQ, HandleMsgGMCMD);

            RegisterMsgHandler((int)eMSG.MSG_GETHEROINFO_REQ, HandleMsgGetHeroInfo);
            RegisterMsgHandler((int)eMSG.MSG_GETEQUIPMENTINFO_REQ, HandleMsgGetEquipmentInfo);
            RegisterMsgHandler((int)eMSG.MSG_GETACTIVITYREWARD_REQ, HandleMsgGetActivityReward);
            RegisterMsgHandler((int)eMSG.MSG_GETNEWPLAYERPRESENT_REQ, HandleMsgGetNewPlayerPresent);
            RegisterMsgHandler((int)eMSG.MSG_EXCHANGEITEM_REQ, HandleMsgExchangeItem);
            RegisterMsgHandler((int)eMSG.MSG_CHECKBLACKMARKET_REQ, HandleMsgCheckBlackMarket);
            RegisterMsgHandler((int)eMSG.MSG_GETBOUNTYTASK_REQ, HandleMsgGetBountyTask);
            RegisterMsgHandler((int)eMSG.MSG_GETTASKKNIFE_REQ, HandleMsgGetTaskKnife);
            // One handler each for entering and for ending every challenge mode; both dispatch on
            // the request's challengeType.
            RegisterMsgHandler((int)eMSG.MSG_ENTERCHALLENGE_REQ, HandleMsgEnterChallenge);
            RegisterMsgHandler((int)eMSG.MSG_CHALLENGEOVER_REQ, HandleMsgEndChallenge);
            RegisterMsgHandler((int)eMSG.MSG_GETRANKREWARD_REQ, HandleMsgGetRankReward);
            RegisterMsgHandler((int)eMSG.MSG_GETNOTIFY_REQ, HandleMsgGetNotify);

            // InitFriend must run before any request that picks a generated player, since
            // FillPVPTarget, the rankings and the friend lists index offlinePlayerList.
            InitGMHandlers();
            InitChat();
            InitFriend();
            InitOfflineGlobalConstants();

            initialised = true;
        }

        /// <summary>
        /// The reply reaches responseHandler later, from the coroutine, not during this call. The
        /// callback receives the reply's message id, the reply encoded as JSON, and an empty
        /// string.
        /// </summary>
        public void HandleRequest(Hashtable request, Action<int, string, string> responseHandler)
        {
            int msgId = HashParameters.Get(request, "msg", 0);
            // A request without "msg" reads as 0, which the assert rejects; valid ids run from 1
            // to below MSG_MAX.
            GeneralUtils.Assert(0 < msgId && msgId < (int)eMSG.MSG_MAX);
            // Every request gets its own coroutine and its own delay, so several requests can be
            // waiting at once.
            StartCoroutine(SimulateNetwork(msgId, request, responseHandler));
        }

        private void InitOfflineGlobalConstants()
        {
            // These refresh intervals are overwritten with short ones: 60 for the key, survival,
            // world boss and both PVP timers and 30 for mail. The login reply adds
            // _PVPMaster_RefreshTime to the server time in seconds when it builds its event
            // records.
            Constant._Key_RefreshTime = 60;
            Constant._Survivior_RefreshTime = 60;
            Constant._WorldBoss_RefreshTime = 60;
            Constant._PVPNew_RefreshTime = 60;
            Constant._PVPMaster_RefreshTime = 60;
            Constant._Mail_RefreshTime = 30;
        }

        /// <summary>
        /// Returns false and adds nothing for a null or empty list. Otherwise each mission goes
        /// into the reply's task list as MS_COMPLETE and is recorded in missionStates through
        /// AddMissionState.
        /// </summary>
        private bool GenerateCompleteMissionData(List<Mission.Mission> completeMission, Hashtable messageData)
        {
            if (null == completeMission || 0 >= completeMission.Count) return false;
            for (int i = 0; i < completeMission.Count; ++i)
                AddMissionState(messageData, completeMission[i]._Data.ID, MISSION_STATE.MS_COMPLETE);
            return true;
        }

        /// <summary>
        /// Missions of the target whose condition1 the counter has reached, and that were never
        /// sent before, go out complete in the reply.
        /// </summary>
        private void CompleteMissions(MISSION_CONDITION target, int count, Hashtable messageData)
        {
            List<Mission.Mission> completeMission = new List<Mission.Mission>();
            // A null enumerator, when there is no mission table, leaves the list empty and the
            // reply unchanged.
            IEnumerator enumerator = DataManager._Get.GetMissionDataEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                MissionData data = (MissionData)enumerator.Current;
                // Example: the third compose calls this with SYNTHESIS and 3. A SYNTHESIS mission
                // with condition1 3 and no entry in missionStates goes out complete, one with
                // condition1 4 waits for a later compose, and one already sent in any state is
                // skipped.
                if (data.target != target || count < data.condition1 || missionStates.ContainsKey(data.ID))
                    continue;
                // InitData takes the table row by ref. The Mission object is carried to
                // GenerateCompleteMissionData only for its _Data.ID.
                Mission.Mission mission = new Mission.Mission();
                mission.InitData(ref data);
                completeMission.Add(mission);
            }
            GenerateCompleteMissionData(completeMission, messageData);
        }

        /// <summary>
        /// The money rewards of the missions go out as the new totals ("CurSilver" and the like),
        /// the keys the client's money and reward pages read.
        /// </summary>
        private void AddMissionRewards(ArrayList missionIDs, Hashtable messageData)
        {
            // A null list adds nothing. Each id is read from the list as an int and its table
            // row's reward added; rewards of the same money type add up, because AddMoney starts
            // from a total already put in the reply.
            if (null == missionIDs) return;
            for (int i = 0; i < missionIDs.Count; ++i)
            {
                MissionData data = DataManager._Get.GetMissionData(HashParameters.Get(missionIDs, i, 0));
                AddMissionReward(messageData, data.rewardType, data.param1);
            }
        }

        /// <summary>
        /// One money reward (of a mission or of a bounty mission) added to its new total.
        /// </summary>
        private void AddMissionReward(Hashtable messageData, MISSION_REWARD rewardType, uint count)
        {
            // A null key and MT_MAX stand for a reward type not listed in the switch; such a
            // reward puts nothing in the reply.
            string key = null;
            MONEY_TYPE type = MONEY_TYPE.MT_MAX;
            switch (rewardType)
            {
                case MISSION_REWARD.GOLD: key = "CurSilver"; type = MONEY_TYPE.MT_SLIVER; break;
                case MISSION_REWARD.DIAMONDS: key = "CurGold"; type = MONEY_TYPE.MT_GOLD; break;
                case MISSION_REWARD.KEY: key = "CurRaidKey"; type = MONEY_TYPE.MT_RAIDSKEY; break;
                case MISSION_REWARD.FRIEND_SHIP: key = "CurFriend"; type = MONEY_TYPE.MT_FRIEND; break;
                case MISSION_REWARD.LVCARD1: key = "CurLevelCard1"; type = MONEY_TYPE.MT_JUNIOR_CARD; break;
                case MISSION_REWARD.LVCARD2: key = "CurLevelCard2"; type = MONEY_TYPE.MT_MEDIUM_CARD; break;
                case MISSION_REWARD.LVCARD3: key = "CurLevelCard3"; type = MONEY_TYPE.MT_SENIOR_CARD; break;
                case MISSION_REWARD.KNIFE_MONEY: key = "CurKnife"; type = MONEY_TYPE.MT_DAO; break;
            }
            if (null == key) return;
            // count is added to the reply's total under key if an earlier reward already set it,
            // else to the player's present money. Example: 200 silver and two GOLD rewards of 100
            // and 50 end as CurSilver 350.
            AddMoney(messageData, key, type, (int)count);
        }

        private void GenerateRewardReceivedMissionData(ArrayList rewardReceivedMission, Hashtable messageData)
        {
            // Used when rewards are claimed: each listed id goes out as MS_REWARRED, and
            // missionStates is updated, so CompleteMissions keeps skipping it.
            if (null == rewardReceivedMission || 0 >= rewardReceivedMission.Count) return;
            for (int i = 0; i < rewardReceivedMission.Count; ++i)
                AddMissionState(messageData, HashParameters.Get(rewardReceivedMission, i, 0), MISSION_STATE.MS_REWARRED);
        }

        /// <summary>
        /// The task list goes out as columns {"TaskID": [..], "State": [..]}, the form MissionManager
        /// reads. Every state sent is also kept, so the task-list info request reports it again.
        /// </summary>
        private Hashtable GetTaskList(Hashtable messageData)
        {
            // The list is made once per reply and shared by every AddMissionState and FillTaskList
            // call on that reply, so the TaskID and State columns stay the same length.
            Hashtable taskList = HashParameters.Get(messageData, TCPOutPacket.PARAM_GENERAL_TASK_LIST, (Hashtable)null);
            if (null == taskList)
            {
                taskList = new Hashtable();
                taskList.Add("TaskID", new ArrayList());
                taskList.Add("State", new ArrayList());
                messageData.Add(TCPOutPacket.PARAM_GENERAL_TASK_LIST, taskList);
            }
            return taskList;
        }

        private void AddMissionState(Hashtable messageData, int missionId, MISSION_STATE state)
        {
            // The state is kept before it is sent. The dictionary keeps only the latest state of a
            // mission, but every call appends a new pair, so two calls for one id in one reply
            // list it twice.
            missionStates[missionId] = state;
            Hashtable taskList = GetTaskList(messageData);
            ((ArrayList)taskList["TaskID"]).Add(missionId);
            ((ArrayList)taskList["State"]).Add((byte)state);
        }

        /// <summary>
        /// Every mission of the table: the state last sent, else incomplete (the client takes an
        /// unlisted mission as received).
        /// </summary>
        private void FillTaskList(Hashtable messageData)
        {
            // Appends to whatever AddMissionState already put in this reply's list. The TASK_LIST
            // reply of HandleMsgGetInfo starts empty, so there each mission appears once, in table
            // order.
            Hashtable taskList = GetTaskList(messageData);
            IEnumerator enumerator = DataManager._Get.GetMissionDataEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                MissionData data = (MissionData)enumerator.Current;
                MISSION_STATE state;
                ((ArrayList)taskList["TaskID"]).Add(data.ID);
                ((ArrayList)taskList["State"]).Add(missionStates.TryGetValue(data.ID, out state) ? (byte)state : (byte)MISSION_STATUS.INCOMPLETE);
            }
        }
        #region Handle messages

        /// <summary>
        /// TryGetValue leaves action null for a new id. The assert catches a second registration
        /// before Dictionary.Add, which would throw on a duplicate key.
        /// </summary>
        private void RegisterMsgHandler(int msgId, Action<Hashtable, Action<int, string, string>> handler)
        {
            Action<Hashtable, Action<int, string, string>> action = null;
            // Only the presence of an entry matters here; the value found is compared with null
            // and dropped.
            responseHandlers.TryGetValue(msgId, out action);
            GeneralUtils.Assert(null == action);
            responseHandlers.Add(msgId, handler);
        }

        /// <summary>
        /// Every reply starts as {"msg": msgId, "data": {}}. Handlers fill "data"; refusals either
        /// drop it for "errorno" through SendError or add "errorno" beside it.
        /// </summary>
        private Hashtable CreateResponseMessage(int msgId)
        {
            Hashtable responseMessage = new Hashtable();
            responseMessage.Add("msg", msgId);
            responseMessage.Add("data", new Hashtable());
            return responseMessage;
        }

        private IEnumerator SimulateNetwork(int msgId, Hashtable request, Action<int, string, string> responseHandler)
        {
            // CommunicationInterface's count goes up by one for the wait and back down before the
            // handler runs, so a handler that throws still leaves the count balanced.
            InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(1);
            float elapsedTime = 0;
            // RealTime.deltaTime is summed once per frame until it reaches 0.2 seconds; at 60
            // frames a second that is about 12 frames. Each yield gives one frame back to Unity.
            while (elapsedTime < 0.2f)
            {
                elapsedTime += RealTime.deltaTime;
                yield return null;
            }
            InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(-1);

            Action<Hashtable, Action<int, string, string>> handler = null;
            responseHandlers.TryGetValue(msgId, out handler);
            // The handler runs only after the wait, so every reply arrives at least 0.2 seconds
            // after its request.
            if (null != handler)
                GeneralUtils.Invoke(handler, request, responseHandler, false);
            else
            {
                // Every request the client reads a reply of has its handler; no other gets here.
                UnityEngine.Debug.LogError("No offline handler for message " + msgId);
                GeneralUtils.Invoke(responseHandler, msgId, MiniJSON.jsonEncode(CreateResponseMessage(msgId)), string.Empty, true);
            }
        }

        private void HandleMsgEnhance(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            uint heroAUniqueID = HashParameters.Get(messageData, "heroAUniqueID", (uint)0);
            uint heroBUniqueID = HashParameters.Get(messageData, "heroBUniqueID", (uint)0);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENHANCE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            UserData userData = FriendManager._Get.userData;
            Context.Item.HeroDataBase heroInfo = userData._MyHeros.GetCharacter(heroAUniqueID);
            uint heroCurLevel = heroInfo._StrengthenLevel;
            // The cost EnhanceWindow shows: the hero's price list at its enhance level, in silver.
            EnhancePrizeData price = DataManager._Get.GetEnhancePriceData(DataManager._Get.GetEnhanceData(heroInfo._ActorData.RoleEnhanceID).costId);
            // prizeList is indexed by the current enhance level: a hero at level 2 pays
            // prizeList[2]. With 500 silver and a cost of 300 the reply carries CurSilver 200;
            // with 200 silver the MONEY_SILVER error goes out instead.
            uint cost = price.prizeList[(int)heroCurLevel];
            if (userData.GetMoney(MONEY_TYPE.MT_SLIVER) < cost)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_SILVER, responseHandler);
                return;
            }
            responseData.Add("CurSilver", userData.GetMoney(MONEY_TYPE.MT_SLIVER) - cost);
            // bSucceed is true only below _Max_EnhanceLevel. The silver total and CurSLevl, one
            // above the current level, go into the reply either way.
            bool bLevelUp = (heroCurLevel < Constant._Max_EnhanceLevel);
            responseData.Add("bSucceed", bLevelUp);
            responseData.Add("HeroUID", heroAUniqueID);
            responseData.Add("MaterialHeroUID", heroBUniqueID);
            responseData.Add("CurSLevl", heroCurLevel + 1);
            // The counter is raised first, so the n-th enhance checks STRENGTHEN missions against
            // n. heroBUniqueID, the material hero, is only echoed back.
            CompleteMissions(MISSION_CONDITION.STRENGTHEN, ++enhanceCount, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENHANCE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgCompose(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            uint heroAUniqueID = HashParameters.Get(messageData, "heroAUniqueID", (uint)0);
            uint heroBUniqueID = HashParameters.Get(messageData, "heroBUniqueID", (uint)0);
            UserData userData = FriendManager._Get.userData;
            Context.Item.HeroDataBase heroA = userData._MyHeros.GetCharacter(heroAUniqueID);
            Context.Item.HeroDataBase heroB = userData._MyHeros.GetCharacter(heroBUniqueID);
            // Both heroes must be owned. Their table ids (_ID), not their unique ids, choose the
            // recipe.
            GeneralUtils.Assert(null != heroA && null != heroB);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_COMPOSE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // A pair listed in the rechange table gives its result; any other pair gives a random
            // visible actor of the table.
            List<RechangeData> rechanges = DataManager._Get.GetRechangeData(heroA._ID);
            // FindIndex gives -1 when hero B is not the second commander of any of hero A's rows;
            // a null row list also gives -1.
            int recipe = (null == rechanges) ? -1 : rechanges.FindIndex((RechangeData data) => { return heroB._ID == data.secondCommander; });
            // The candidate list is built on every compose, even when a recipe matches. It must
            // not be empty when none matches: Random.Range(0, 0) returns 0, and indexing an empty
            // list throws.
            List<uint> actorIDs = new List<uint>();
            IEnumerator enumerator = DataManager._Get.GetActorEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                if (null != enumerator.Current && 0 != ((ActorData)enumerator.Current).visible)
                    actorIDs.Add((uint)((ActorData)enumerator.Current).RolePID);
            }
            uint heroCthoda = (-1 != recipe) ? (uint)rechanges[recipe].result1 : actorIDs[UnityEngine.Random.Range(0, actorIDs.Count)];

            responseData.Add("HeroAUniqueID", heroAUniqueID);
            responseData.Add("HeroBUniqueID", heroBUniqueID);
            // The result keeps hero A's unique id with the new table id in NewHeroID; hero B's
            // unique id is sent beside them.
            responseData.Add("NewHeroUID", heroAUniqueID);
            responseData.Add("NewHeroID", heroCthoda);
            CompleteMissions(MISSION_CONDITION.SYNTHESIS, ++composeCount, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_COMPOSE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgCardLevelUp(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            uint heroUniqueID = HashParameters.Get(messageData, "heroUID", (uint)0);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_CARDLEVELUP_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            UserData userData = FriendManager._Get.userData;
            Context.Item.HeroDataBase heroInfo = userData._MyHeros.GetCharacter(heroUniqueID);

            responseData.Add("HeroUID", heroUniqueID);

            // At LEVELMAX no HeroCurExp is sent. Below it, it is the maximum exp of the current
            // level, since newLevel - 1 is the hero's present level.
            if ((uint)LEVEL_CARD.LEVELMAX != heroInfo._Level)
            {
                // The level-up costs the cards the card table gives for the hero's star and level,
                // of the tier it names (junior, medium, senior); "LevelCard" is what remains.
                CardData cardData = DataManager._Get.GetCardData(heroInfo._ActorData.RoleQuality, (int)heroInfo._Level);
                // The enum arithmetic takes MT_JUNIOR_CARD, MT_MEDIUM_CARD and MT_SENIOR_CARD as
                // consecutive values, card type 0 being the junior tier. A short card count sends
                // MSG_ERROR_MSG and nothing else.
                uint cards = userData.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD + (int)cardData.type);
                if (cards < cardData.needNum)
                {
                    SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MSG, responseHandler);
                    return;
                }
                // Example: 12 junior cards and a needNum of 5 send LevelCard 7.
                responseData.Add("LevelCard", cards - (uint)cardData.needNum);

                uint newLevel = heroInfo._Level + 1;
                uint expMax = (uint)DataManager._Get.GetMaxExpByLevel(heroInfo._ActorData.RoleExpID, (int)newLevel - 1);
                responseData.Add("HeroCurExp", expMax);
            }

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_CARDLEVELUP_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The opponent: a generated player, as single values with its heroes in columns, the
        /// form EnemyData.ReadCharacterInfo reads.
        /// </summary>
        private void FillPVPTarget(Hashtable messageData)
        {
            // The opponent is any of the generated players, drawn anew for each match, so the same
            // one can come up again. The single-value keys and the "HeroInfo" columns go straight
            // into the challenge reply's data.
            OfflinePlayerData target = offlinePlayerList[UnityEngine.Random.Range(0, offlinePlayerList.Count)];
            messageData.Add("RoleID", target.roleID);
            messageData.Add("PlatformAccount", target.account);
            messageData.Add("Account", target.account);
            messageData.Add("Name", target.nick);
            messageData.Add("profile_image_url", target.profileImage);
            FillHeroInfo(messageData, target.equippedHeros, target.heroList);
        }

        private void FillFastRankInfo(Hashtable data, Hashtable messageData)
        {
            ArrayList infos = new ArrayList();
            // Three record rows, each from a randomly drawn generated player, so a name may appear
            // more than once.
            for (int i = 0; i < 3; ++i)
            {
                OfflinePlayerData tempData = offlinePlayerList[UnityEngine.Random.Range(0, offlinePlayerList.Count)];
                Hashtable table = new Hashtable();
                table.Add("Name", tempData.nick);
                // Record times run from 50 to 119, and hero counts from 1 to 3 (that player's
                // heroes); the upper bounds are excluded.
                table.Add("Time", UnityEngine.Random.Range((int)50, 120));
                ArrayList heroListItem = new ArrayList();
                int cur = UnityEngine.Random.Range((int)1, 4);
                // heroList[j] is read for j up to 2, so every generated player needs at least
                // three heroes; InitFriend gives each Constant._Max_TeamHerosCount of them.
                for (int j = 0; j < cur; ++j)
                    heroListItem.Add(tempData.heroList[j]._ID);
                table.Add("HeroList", heroListItem);
                infos.Add(table);
            }
            messageData.Add("RecordList", infos);
        }

        /// <summary>
        /// A draw for 1000 silver (the price RandomOneShotItem shows) of one of the advanced items
        /// for the mode's event ("param"); it goes into that mode's next battle without its price.
        /// </summary>
        private void HandleMsgRandomOneShotItem(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_RANDOMONESHOTITEM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // param is read as a byte and indexes randomOneShotItems by SPECIAL_EVENT; the assert
            // keeps it below SPECIAL_EVENT.MAX.
            int eventType = HashParameters.Get(messageData, "param", (byte)0);
            GeneralUtils.Assert(0 <= eventType && eventType < randomOneShotItems.Length);
            uint silver = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER);
            if (silver < 1000)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_SILVER, responseHandler);
                return;
            }
            List<uint> items = new List<uint>();
            // Every set bit of _Advanced_All becomes one candidate item of a single bit, each
            // equally likely. Example: a mask of 0b1010 gives the candidates 2 and 8.
            for (int bit = 0; bit < 32; ++bit)
            {
                if (0 != (BattleOneShotItem._Advanced_All & (1u << bit)))
                    items.Add(1u << bit);
            }
            // A new draw replaces an earlier draw for the same event that has not been used yet.
            // ChargeOneShotItems clears it when a battle of that event is entered.
            randomOneShotItems[eventType] = items[UnityEngine.Random.Range(0, items.Count)];
            responseData.Add("BuffType", randomOneShotItems[eventType]);
            // The draw costs silver only; the gold total is left out of the reply.
            responseData.Add("CurSilver", silver - 1000);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_RANDOMONESHOTITEM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The one-shot items taken into a battle (the request's "param" bits) cost their price in
        /// gold, except the item drawn for the mode's event and, for an extreme VIP, the auto cast.
        /// False, with the error sent, when the gold is short; else the new gold is in the reply.
        /// </summary>
        private bool ChargeOneShotItems(Hashtable messageData, SPECIAL_EVENT eventType, Hashtable responseMessage, Action<int, string, string> responseHandler)
        {
            UserData userData = FriendManager._Get.userData;
            // Example: param 0b0110 with item 0b0100 drawn for the event charges only item
            // 0b0010's price. With 50 gold and that price at 80, the error goes out and false
            // comes back.
            uint items = HashParameters.Get(messageData, "param", (uint)0);
            uint cost = 0;
            for (int bit = 0; bit < 32; ++bit)
            {
                uint item = 1u << bit;
                // Unset bits, the item drawn for this event, and the auto cast for an extreme VIP
                // cost nothing; every other taken item adds its table price.
                if (0 == (items & item) || item == randomOneShotItems[(int)eventType] || (ONE_SHOT_ITEM.AUTOCAST == (ONE_SHOT_ITEM)item && userData.IsExtremeVIP()))
                    continue;
                cost += (uint)DataManager._Get.GetOneShotItemData(item).prize;
            }
            uint gold = userData.GetMoney(MONEY_TYPE.MT_GOLD);
            if (gold < cost)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_GOLD, responseHandler);
                return false;
            }
            // CurGold is added only when something is charged, so a free entry leaves the gold out
            // of the reply.
            if (0 < cost)
                HashParameters.Get(responseMessage, "data", (Hashtable)null).Add("CurGold", gold - cost);
            // The drawn item is used up on every successful entry, whether or not the player took
            // it; a refused entry keeps it for the next try.
            randomOneShotItems[(int)eventType] = 0;
            return true;
        }

        /// <summary>
        /// Entering a challenge (challengeType 0 to 3, in RANK_TYPE order) pays its one-shot items
        /// and counts a join of the day; false, with the error sent, when the gold is short.
        /// </summary>
        private bool JoinChallenge(Hashtable request, Hashtable responseMessage, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            // challengeType indexes jionRNum directly and maps to SPECIAL_EVENT challengeType + 1:
            // endless, type 0, uses event 1, and the two PVP arenas use events 3 and 4.
            int challengeType = HashParameters.Get(messageData, "challengeType", (byte)0);
            if (!ChargeOneShotItems(messageData, (SPECIAL_EVENT)(challengeType + 1), responseMessage, responseHandler))
                return false;
            // UpdateJoinDay runs before the count, so a join on a new day goes into that day's
            // counts rather than into the day before.
            UpdateJoinDay();
            ++jionRNum[challengeType];
            return true;
        }

        /// <summary>
        /// On a new day the joins counted become the last day's, the ones the ranking rewards are
        /// for (none if no day was played in between).
        /// </summary>
        private void UpdateJoinDay()
        {
            // Example: joins counted on day D and read on D + 1 become lastJionRNum. Read first on
            // D + 2, the last day's joins are all zero. jionRNum then gets a fresh array, so
            // lastJionRNum keeps the moved counts without sharing them.
            uint today = serverTime.GetDay();
            // joinDay 0 means not yet set. The first call takes the role's creation day as the day
            // of jionRNum's first counts.
            if (0 == joinDay)
                joinDay = newRoleDate.GetDay();
            if (today == joinDay)
                return;
            // Only the day right after joinDay keeps the counts. A later day resets them, since no
            // challenge was played on the day before it.
            lastJionRNum = today == joinDay + 1 ? jionRNum : new byte[(int)RANK_TYPE.MAX];
            jionRNum = new byte[(int)RANK_TYPE.MAX];
            joinDay = today;
        }

        /// <summary>
        /// The reward of a ranking (rankType) for the last day's joins, once a day: the prizes of
        /// the table whose bounds (condition2 to condition3, 0 for no end) hold the player's rank
        /// (RANK prizes) or joins (JOIN prizes). Their coins, diamonds and honor go out as the new
        /// totals, their ids as RPID and JPID, with the rank, the joins and the next claim time.
        /// </summary>
        private void HandleMsgGetRankReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETRANKREWARD_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            int rankType = HashParameters.Get(messageData, "rankType", (byte)0);
            GeneralUtils.Assert(0 <= rankType && rankType < (int)RANK_TYPE.MAX);
            UpdateJoinDay();
            // Refused with HAVEGETPRIZE when the last day had no joins of this ranking, or when
            // today's claim is already made because now is before getRPTime.
            if (0 == lastJionRNum[rankType] || serverTime < getRPTime[rankType])
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_HAVEGETPRIZE, responseHandler);
                return;
            }

            // The player's place as FillMyRankPos tells it.
            uint rank = (int)ENDLESS_RENAME.ER_SINGLEWHOLE == rankType ? myRank : (uint)UnityEngine.Random.Range(999, 10000);
            for (int prizeType = 0; prizeType < (int)PRIZE_TYPE.MAX; ++prizeType)
            {
                // RANK prizes are matched against the place, JOIN prizes against the joins.
                // Example: with 3 joins, a JOIN prize bounded 1 to 5 is paid and one bounded 5 to
                // 0 is not; a RANK prize bounded 1000 to 0 matches every place from 1000 up.
                uint value = (int)PRIZE_TYPE.RANK == prizeType ? rank : lastJionRNum[rankType];
                ArrayList prizeIDs = new ArrayList();
                PrizeData[] prizes = DataManager._Get.GetPrizeDataFromCategory((PRIZE_TYPE)prizeType, (PRIZE_RANK_TYPE)rankType);
                for (int i = 0; null != prizes && i < prizes.Length; ++i)
                {
                    if (value < prizes[i].condition2 || (0 != prizes[i].condition3 && value > prizes[i].condition3))
                        continue;
                    prizeIDs.Add(prizes[i].id);
                    // Only the first amount of each booty list is paid. Several matching prizes
                    // add up, since AddMoney builds on a total already in the reply.
                    AddPrize(responseData, (PRIZE_REWARD)prizes[i].bootyType1, prizes[i].bootyNum1[0]);
                    AddPrize(responseData, (PRIZE_REWARD)prizes[i].bootyType2, prizes[i].bootyNum2[0]);
                }
                // The ids of the RANK prizes go out as RPID and those of the other type as JPID,
                // each list possibly empty.
                responseData.Add((int)PRIZE_TYPE.RANK == prizeType ? "RPID" : "JPID", prizeIDs);
            }
            // Claims open again at the start of the next UTC+8 day after now; see GetNextDayTime.
            getRPTime[rankType] = GetNextDayTime(serverTime);
            responseData.Add("MyPostion", rank);
            responseData.Add("LastJionRNum", lastJionRNum[rankType]);
            responseData.Add("GetRPTime", getRPTime[rankType]);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETRANKREWARD_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// A prize's coins, diamonds or honor; its heroes and equipment are not read from the reply.
        /// </summary>
        private void AddPrize(Hashtable responseData, PRIZE_REWARD type, int count)
        {
            switch (type)
            {
                case PRIZE_REWARD.COIN: AddMoney(responseData, "CurSilver", MONEY_TYPE.MT_SLIVER, count); break;
                case PRIZE_REWARD.DIAMOND: AddMoney(responseData, "CurGold", MONEY_TYPE.MT_GOLD, count); break;
                case PRIZE_REWARD.HONOR: AddMoney(responseData, "CurHonor", MONEY_TYPE.MT_HONOR, count); break;
            }
        }

        private void HandleMsgEnterBattle(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            // A request without "stage" enters stage 1.
            uint stageId = HashParameters.Get(messageData, "stage", (uint)1);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENTERSCENE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // The one-shot items are paid for first. On short gold the error has gone out and
            // nothing below runs, so no raid key is taken, no counter raised and enteredLevel
            // kept.
            if (!ChargeOneShotItems(messageData, SPECIAL_EVENT.RAIDSKEY, responseMessage, responseHandler))
                return;
            responseData.Add("SceneID", stageId);
            // get current raidskey
            uint raidsKeyCurrent = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
            raidsKeyCurrent--;
            // Each entry costs one raid key, sent as the new total.
            responseData.Add("CurRaidsKey", raidsKeyCurrent);
            // The one-shot items the player took, paid above, go back as the battle's items.
            responseData.Add("Param", HashParameters.Get(messageData, "param", (uint)0));
            CompleteMissions(MISSION_CONDITION.ENTER_DUNGEON, ++dungeonEnterCount, responseData);
            // The low byte of the stage is the level id that HandleMsgEndScene opens the next
            // level from and takes the loot of. Example: stage 0x0305 keeps level 5.
            enteredLevel = stageId & 0xff;
            enterTime = serverTime;

            OfflinePlayerData playerData = null;
            // Looks up the summoned friend by the account the client sends. Hero info is attached
            // only for a generated player; the help of anyone else (the tutorial's friend) is not
            // granted, and the reply carries just the scene and key count.
            offlinePlayers.TryGetValue(HashParameters.Get(messageData, "desplayer", string.Empty), out playerData);
            if (playerData != null)
                FillHeroInfo(responseData, playerData.equippedHeros, playerData.heroList);
            else
                responseData["Param"] = HashParameters.Get(messageData, "param", (uint)0) & ~(uint)ONE_SHOT_ITEM.FRIENDHELP;

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENTERSCENE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgEndScene(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            // gainSilver and gainExp are taken from the request as they are. A missing value reads
            // as 0 and adds nothing.
            int gainSilver = HashParameters.Get(messageData, "gainSilver", (int)0);
            int gainExp = HashParameters.Get(messageData, "gainExp", (int)0);

            // get current money
            uint moneyCurrent = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER);
            moneyCurrent += (uint)gainSilver;

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENDSCENE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            responseData.Add("CurSilver", moneyCurrent);
            responseData.Add("UseTime", serverTime - enterTime);
            UserData userData = FriendManager._Get.userData;
            ArrayList userTeamData = new ArrayList();
            // Empty slots, holding 0, are skipped. Each filled slot gets its hero's exp plus
            // gainExp; for example 40 exp and a gainExp of 25 send CurExp 65.
            for (int i = 0; i < userData._MyTeams._BattleTeam.Count; ++i)
            {
                uint heroId = userData._MyTeams._BattleTeam.GetTeamMember(i);
                if (0 < heroId)
                {
                    Context.Item.HeroDataBase heroInfo = userData._MyHeros.GetCharacter(heroId);
                    Hashtable teamItem = new Hashtable();
                    teamItem.Add("HeroUID", heroId);
                    teamItem.Add("CurExp", heroInfo._Exp + gainExp);
                    userTeamData.Add(teamItem);
                }
            }
            responseData.Add("HeroExp", userTeamData);

            LEVEL_END_REASON clear = (LEVEL_END_REASON)HashParameters.Get(messageData, "reason", (byte)(0));
            // A clear opens the next level: MaxSceneID is (theme << 8) | level id of the highest
            // open level, as the dungeon list reads it. Its loot is one entry for each box, from
            // the level's normal, senior and rare box rows.
            ushort maxSceneID = CoreContext._Get._CurrentLevelID;
            // A loss or a quit sends the current level id as MaxSceneID with no loot, and boxLoot
            // stays as it was.
            if (LEVEL_END_REASON.LEVEL_CLEAR == clear)
            {
                ++dungeonClearCount;
                // enteredLevel + 1 is the table key of the next level; a row with levelId 0 means
                // there is none, and MaxSceneID stays. Example: a next level of theme 3 and id 6
                // gives (3 << 8) | 6 = 774, sent only when above the current id.
                LevelData next = DataManager._Get.GetLevelData(enteredLevel + 1);
                if (0 != next.levelId)
                    maxSceneID = Math.Max(maxSceneID, (ushort)((next.levelTheme << 8) | (int)next.levelId));
                LevelLootData loot = DataManager._Get.GetLevelLootData(enteredLevel);
                // A new clear replaces any loot left from the clear before. HandleMsgTreasureBox
                // takes the entries in this order: normal, senior, rare.
                boxLoot = new ArrayList();
                boxLoot.Add(CreateBoxLoot(loot.normalItemId));
                boxLoot.Add(CreateBoxLoot(loot.seniorItemId));
                boxLoot.Add(CreateBoxLoot(loot.rareItemId));
                responseData.Add("LootList", boxLoot);
            }
            responseData.Add("MaxSceneID", maxSceneID);
            // dungeonClearCount rises only on a clear, so after a loss END_DUNGEON missions are
            // checked against the same count again, and any already sent are skipped.
            CompleteMissions(MISSION_CONDITION.END_DUNGEON, dungeonClearCount, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENDSCENE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// A box holds a hero of its row's hero list (heroRate percent) or else an equipment of its
        /// item list: the two lists the level's drop window shows.
        /// </summary>
        private Hashtable CreateBoxLoot(int boxId)
        {
            // Box rows are keyed by the id as a string. GeneralUtils.IsRandomInRange decides with
            // heroRate whether the box holds a hero; the list it chooses must not be empty.
            BoxLootData box = DataManager._Get.GetBoxLootData(boxId.ToString());
            bool hero = GeneralUtils.IsRandomInRange(box.heroRate);
            List<uint> ids = hero ? box.heroIdList : box.itemIdList;
            Hashtable loot = new Hashtable();
            loot.Add("LootType", (byte)(hero ? LOOT_TYPE.LT_HERO : LOOT_TYPE.LT_EQUIPMENT));
            // Param1 is stored as a uint and LootType as a byte; HandleMsgTreasureBox unboxes them
            // as exactly these types.
            loot.Add("Param1", ids[UnityEngine.Random.Range(0, ids.Count)]);
            return loot;
        }

        /// <summary>
        /// The picked box gets the first loot left, the entry the client shows as won and then
        /// drops: a hero as UniqueID/HeroID, an equipment as "EquipMent".
        /// </summary>
        private void HandleMsgTreasureBox(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_TREASUREBOX_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // Needs loot left from a clear: one clear fills three entries, and three picks use
            // them up.
            Hashtable loot = (Hashtable)boxLoot[0];
            boxLoot.RemoveAt(0);
            // Unboxing Param1 as uint matches how CreateBoxLoot stored it; a hero takes the next
            // reward unique id, and an equipment gets one inside CreateRewardEquipment.
            uint id = (uint)loot["Param1"];
            if (LOOT_TYPE.LT_HERO == (LOOT_TYPE)(byte)loot["LootType"])
            {
                responseData.Add("UniqueID", ++rewardUniqueID);
                responseData.Add("HeroID", id);
            }
            else
            {
                responseData.Add("EquipMent", CreateRewardEquipment(id));
            }
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_TREASUREBOX_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgLeaveScene(Hashtable request, Action<int, string, string> responseHandler)
        {
            // Only acknowledges the request; no state here changes when a scene is left.
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_LEAVESCENE_RES);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_LEAVESCENE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The challenges share one request: challengeType 0 is endless, 1 the boss, 2 and 3 PVP.
        /// </summary>
        private void HandleMsgEnterChallenge(Hashtable request, Action<int, string, string> responseHandler)
        {
            // A request without data or challengeType goes to endless; every type from 2 up goes
            // to PVP.
            switch (HashParameters.Get(HashParameters.Get(request, "data", (Hashtable)null), "challengeType", (byte)0))
            {
                case 0: HandleMsgEnterEndless(request, responseHandler); break;
                case 1: HandleMsgEnterBoss(request, responseHandler); break;
                default: HandleMsgEnterPVP(request, responseHandler); break;
            }
        }

        /// <summary>
        /// The end of a challenge: endless and the boss report a score, PVP a win or a loss.
        /// </summary>
        private void HandleMsgEndChallenge(Hashtable request, Action<int, string, string> responseHandler)
        {
            // Types 0 and 1 share HandleMsgEndEndless, which tells the boss from endless by the
            // type again.
            if (HashParameters.Get(HashParameters.Get(request, "data", (Hashtable)null), "challengeType", (byte)0) < 2)
                HandleMsgEndEndless(request, responseHandler);
            else
                HandleMsgEndPVP(request, responseHandler);
        }

        /// <summary>
        /// The client counts the attempt itself; the reply lets it enter, its one-shot items paid.
        /// </summary>
        private void HandleMsgEnterEndless(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENTERCHALLENGE_RES);
            // When JoinChallenge returns false it has already sent the error, so nothing else is
            // sent.
            if (!JoinChallenge(request, responseMessage, responseHandler))
                return;
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENTERCHALLENGE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The score is added to the mode's points (endless or boss) and the coins to the silver;
        /// both go out as the new totals.
        /// </summary>
        private void HandleMsgEndEndless(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            bool boss = 1 == HashParameters.Get(messageData, "challengeType", (byte)0);
            int gainPoint = HashParameters.Get(messageData, "gainPoint", (int)0);
            int gainSilver = HashParameters.Get(messageData, "gainSilver", (int)0);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_CHALLENGEOVER_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // Example: 300 survival points held and a gainPoint of 120 send CurMoney_Survive 420;
            // a boss score goes to MT_WORLDBOSS and CurMoney_WorldBoss instead.
            AddMoney(responseData, boss ? "CurMoney_WorldBoss" : "CurMoney_Survive", boss ? MONEY_TYPE.MT_WORLDBOSS : MONEY_TYPE.MT_SURVIVE, gainPoint);
            AddMoney(responseData, "CurSilver", MONEY_TYPE.MT_SLIVER, gainSilver);
            // The boss and endless keep separate counters for their END_BOSS and END_ENDLESS
            // missions.
            if (boss)
                CompleteMissions(MISSION_CONDITION.END_BOSS, ++bossCount, responseData);
            else
                CompleteMissions(MISSION_CONDITION.END_ENDLESS, ++endlessCount, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_CHALLENGEOVER_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// Offline nobody else fights the world boss, so it is never worn down: BossHP (3600 HP off
        /// its table life per unit) is 0.
        /// </summary>
        private void HandleMsgEnterBoss(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENTERCHALLENGE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            if (!JoinChallenge(request, responseMessage, responseHandler))
                return;
            responseData.Add("BossHP", (ushort)0);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENTERCHALLENGE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgEnterPVP(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ENTERCHALLENGE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            if (!JoinChallenge(request, responseMessage, responseHandler))
                return;
            FillPVPTarget(responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ENTERCHALLENGE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The score of the match's mode (challengeType 2 newcomer, 3 master): a win ("bWing")
        /// scores 10 points in the newcomer arena and 20 in the master's, a loss none.
        /// </summary>
        private void HandleMsgEndPVP(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            bool newPlayer = 2 == HashParameters.Get(messageData, "challengeType", (byte)0);
            bool win = HashParameters.Get(messageData, "bWing", false);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_CHALLENGEOVER_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // Example: a master win with 200 held sends CurMoney_Master 220; a loss sends the held
            // amount unchanged.
            AddMoney(responseData, newPlayer ? "CurMoney_New" : "CurMoney_Master", newPlayer ? MONEY_TYPE.MT_NEW : MONEY_TYPE.MT_MASTERS,
                win ? (newPlayer ? 10 : 20) : 0);
            // One counter serves both arenas and counts losses as well as wins, so a mission of
            // either arena is checked against the matches of both.
            CompleteMissions(newPlayer ? MISSION_CONDITION.END_PVP_NEW : MISSION_CONDITION.END_PVP_MASTER, ++pvpCount, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_CHALLENGEOVER_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        #endregion

        #region Chat

        private void InitChat()
        {
            // TimeEventController calls RefreshRobotChat after 2 seconds, and each call registers
            // a new event, so chat lines keep coming every 2 seconds for as long as the app runs.
            secondsRefresh = new TimeEvent(2f, RefreshRobotChat, null, 0);
            TimeEventController.RegisterTimeEvent(secondsRefresh, false);
        }

        private void RefreshRobotChat(object parameter)
        {
            UpdateChatMessages();

            secondsRefresh = new TimeEvent(2f, RefreshRobotChat, null, 0);
            TimeEventController.RegisterTimeEvent(secondsRefresh, false);
        }

        private void UpdateChatMessages()
        {
            // Read on every tick, so friends added later also speak. With no friends nothing is
            // posted.
            friends = FriendManager._Get.GetFriendList();
            if (0 >= friends.Length) return;
            UpdateSystemMessage();
            UpdateChatMessage();
            UpdateChannelChangeMessage();
        }

        private void UpdateSystemMessage()
        {
            PlayerData playerData = friends[UnityEngine.Random.Range(0, friends.Length)];
            ActorData actor = DataManager._Get.GetActorData(playerData._LatestActorID);
            SYSTEM_MESSAGE_TYPE messageType =
                (SYSTEM_MESSAGE_TYPE)UnityEngine.Random.Range((int)SYSTEM_MESSAGE_TYPE.SYNTHESIS, (int)SYSTEM_MESSAGE_TYPE.MAX);
        }

        private void UpdateChatMessage()
        {
            PlayerData playerData = friends[UnityEngine.Random.Range(0, friends.Length)];
            string charMax = Localization.Localize("UI_ROBOT_CHAT_MAX");
            // UI_ROBOT_CHAT_MAX holds the number of chat lines as text and must parse as an
            // integer, else Convert.ToInt32 throws. With "5" the line keys run from UI_ROBOT_CHAT0
            // to UI_ROBOT_CHAT4.
            Int32 max = Convert.ToInt32(charMax);
            int index = UnityEngine.Random.Range(0, max);
            string message = Localization.Localize(string.Format("UI_ROBOT_CHAT{0}", index));
            // UI_CHAT_NORMAL is a format string taking the speaker's role id, account and the
            // line, in that order.
            TSingleton<ChatManager>._Get.AddChatMessage(string.Format(Localization.Localize("UI_CHAT_NORMAL"), playerData.roleID, playerData.account, message));
        }

        private void UpdateChannelChangeMessage()
        {
        }
        #endregion

        #region Buy items

        /// <summary>
        /// Sells the first goods of goodsIDList for its price (nothing while goods 2, 3 or the day's
        /// key are free, as the client's records tell) and sends what ShopGridIem reads for its
        /// goods type, with the whole money array.
        /// </summary>
        private void HandMsgBuyItem(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            // Black market purchases share this message and go to HandleMsgBuyBlackMarketGoods
            // with the request's data.
            if (TCPShopTypeDefine.TYPE_BLACKMARKET == HashParameters.Get(messageData, "shopType", 0))
            {
                HandleMsgBuyBlackMarketGoods(messageData, responseHandler);
                return;
            }
            // Only the first id of goodsIDList is bought; a row whose id is 0 is refused below.
            ShopData goods = DataManager._Get.GetShopData(HashParameters.Get(HashParameters.Get(messageData, "goodsIDList", (ArrayList)null), 0, 0));
            UserData userData = FriendManager._Get.userData;

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_BUYITEM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);

            bool free = goods.moneyValue == 0
                || (goods.id == 2 && userData._Records.IsItemID2Free(userData))
                || (goods.id == 3 && userData._Records.IsItemID3Free(userData))
                || (goods.goodsType == SHOP_GOODS_TYPE.RAIDS_KEY && goods.condition1 == 0 && userData._Records.IsRaidsKeyFree(userData));
            // SHOP_MONEY_TYPE up to LVCARD3 has the MONEY_TYPE numbers; RMB goods are paid on the platform.
            MONEY_TYPE moneyType = (MONEY_TYPE)goods.moneyType;
            // Refused when the row's id is 0, or, unless the goods are free, when they are paid in
            // RMB or the money is short. The RMB test comes first, so the cast money type is read
            // from the user data only for non-RMB goods.
            if (0 == goods.id || (!free && (goods.moneyType == SHOP_MONEY_TYPE.RMB || userData.GetMoney(moneyType) < (uint)goods.moneyValue)))
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MSG, responseHandler);
                return;
            }

            // The money array is a fresh copy: every change goes into the reply's "Money", none
            // into the user data.
            uint[] money = GetMoneyArray(userData);
            if (!free)
                money[(int)moneyType] -= (uint)goods.moneyValue;

            switch (goods.goodsType)
            {
                case SHOP_GOODS_TYPE.RANDOM_HERO:
                    FillRandomHeros(goods, userData, responseData);
                    break;
                case SHOP_GOODS_TYPE.TUTORIAL_HERO:
                    // One of the two heroes the goods name (DataManager.IsHeroFromTutorialShop), as
                    // the one known hero the reward window shows without a shuffle.
                    responseData.Add("UniqueID", GetMaxUniqueID(userData._MyHeros.Keys) + 1);
                    responseData.Add("HeroID", 0 == UnityEngine.Random.Range(0, 2) ? goods.condition1 : goods.condition2);
                    break;
                case SHOP_GOODS_TYPE.RANDOM_EQUIPMENT:
                    FillRandomEquipment(goods, userData, responseData);
                    break;
                case SHOP_GOODS_TYPE.LVUP_CARD:
                    // condition2 is the card tier (1 to 3), condition1 the cards bought.
                    int card = (int)MONEY_TYPE.MT_JUNIOR_CARD + goods.condition2 - 1;
                    money[card] += (uint)goods.condition1;
                    responseData.Add("LevelCard", money[card]);
                    break;
                case SHOP_GOODS_TYPE.RAIDS_KEY:
                    // condition1 0 fills the keys up, once a day for free; otherwise it adds that many.
                    if (goods.condition1 == 0)
                    {
                        // Math.Max keeps a count already above _Max_RaidsKey: 2 keys with a
                        // maximum of 5 become 5, while 7 stay 7. GFKTime, the time of the free
                        // fill, goes out only when the fill was free.
                        money[(int)MONEY_TYPE.MT_RAIDSKEY] = Math.Max(money[(int)MONEY_TYPE.MT_RAIDSKEY], (uint)Constant._Max_RaidsKey);
                        if (free)
                            responseData.Add("GFKTime", userData._ClientTime);
                    }
                    else
                        money[(int)MONEY_TYPE.MT_RAIDSKEY] += (uint)goods.condition1;
                    break;
                case SHOP_GOODS_TYPE.GOLDEN_HAND:
                    money[(int)MONEY_TYPE.MT_SLIVER] += (uint)goods.condition1;
                    // The buy count rises by one. A first buy starts its period at the client's
                    // time, while later buys keep the time of the first buy.
                    responseData.Add("SilverHandNum", userData._GoldenHand._BuyCount + 1);
                    responseData.Add("SilverHandTime", 0 == userData._GoldenHand._BuyCount ? userData._ClientTime : userData._GoldenHand._FirstBuyTime);
                    responseData.Add("CurSilver", money[(int)MONEY_TYPE.MT_SLIVER]);
                    break;
            }
            responseData.Add("Money", new ArrayList(money));
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_BUYITEM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// condition1 heroes of a random quality from condition2 to condition3, as new heroes after
        /// the player's highest unique id, in the columns RewardHeroWindow reads.
        /// </summary>
        private void FillRandomHeros(ShopData goods, UserData userData, Hashtable responseData)
        {
            List<ActorData> actors = new List<ActorData>();
            // The quality bounds are inclusive: 3 to 4 pools the actors of both qualities, and the
            // pool must not be empty.
            for (int quality = goods.condition2; quality <= goods.condition3; ++quality)
                actors.AddRange(DataManager._Get.GetActorDataFromQuality(quality, int.MaxValue));
            GeneralUtils.Assert(actors.Count > 0);

            uint uniqueID = GetMaxUniqueID(userData._MyHeros.Keys);
            Hashtable heroInfo = new Hashtable();
            // At least one hero is made, even when condition1 is 0. With the highest held unique
            // id at 7 and condition1 3, the new heroes get 8, 9 and 10.
            for (int i = 0; i < Math.Max(1, goods.condition1); ++i)
            {
                AddColumnValue(heroInfo, "UniqueID", ++uniqueID);
                AddColumnValue(heroInfo, "HeroID", actors[UnityEngine.Random.Range(0, actors.Count)].RolePID);
            }
            responseData.Add("HeroInfo", heroInfo);
        }

        /// <summary>
        /// One equipment of a quality from condition2 to condition3, in the bag, after the highest
        /// unique id held.
        /// </summary>
        private void FillRandomEquipment(ShopData goods, UserData userData, Hashtable responseData)
        {
            List<EquipData> equipments = new List<EquipData>();
            for (IEnumerator enumerator = DataManager._Get.GetEquipEnumerator(); null != enumerator && enumerator.MoveNext(); )
            {
                if (null == enumerator.Current) continue;
                EquipData data = (EquipData)enumerator.Current;
                // Both quality bounds are inclusive, and null table entries are skipped.
                if (data.quality >= goods.condition2 && data.quality <= goods.condition3)
                    equipments.Add(data);
            }
            GeneralUtils.Assert(equipments.Count > 0);

            uint uniqueID = GetMaxUniqueID(userData._MyEquipments.Keys);
            Hashtable equipmentInfo = new Hashtable();
            // The unique id is one past the highest held, so with 12 the new piece gets 13; one
            // piece is made whatever condition1 holds.
            AddColumnValue(equipmentInfo, "UniqueID", uniqueID + 1);
            AddColumnValue(equipmentInfo, "EquipMentID", equipments[UnityEngine.Random.Range(0, equipments.Count)].id);
            responseData.Add("EquipMentInfo", equipmentInfo);
        }

        #endregion

        #region Other logic

        private void InitFriend()
        {
            List<string> names = new List<string>();
            // Accounts, names and nicknames are the prefix plus 0 to 199, all distinct, so they
            // can key offlinePlayers.
            for (int i = 0; i < 200; ++i)
                names.Add("projectSG" + i);

            // Each generated player gets one of these seven images at random, so images repeat
            // across players.
            string[] profileImages = new string[]
                {
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang01.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang02.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang03.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang04.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang05.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang06.png",
                    AppManager._Get.GetAssetRootUrl() + "LocalUserProfileTexture/shejiaotouxiang07.png"
                };

            List<uint> actorIDs = new List<uint>();
            IEnumerator enumerator = DataManager._Get.GetActorEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                if (null == enumerator.Current) continue;
                ActorData actorData = (ActorData)enumerator.Current;
                // Only visible actors with isActivity set become heroes of generated players. The
                // list must not be empty, since the picks below index it.
                if (0 == actorData.visible || !actorData.isActivity)
                    continue;
                actorIDs.Add(actorData.RolePID);
            }

            int count = actorIDs.Count;
            for (int i = 0; i < names.Count; ++i)
            {
                string account = names[i];
                OfflinePlayerData data = new OfflinePlayerData();
                // Role ids run from 2 to 201, apart from the RoleID 1 the login reply gives the
                // local player.
                data.roleID = (uint)(2 + i);
                data.nick = account;
                data.account = account;
                data.profileImage = profileImages[UnityEngine.Random.Range(0, profileImages.Length)];
                // The team slots hold unique ids 1 to _Max_TeamHerosCount, the ids of the heroes
                // made just below, so slot n names hero n.
                for (uint equipped = 0; equipped < Constant._Max_TeamHerosCount; ++equipped)
                    data.equippedHeros[equipped] = equipped + 1;
                for (int hero = 0; hero < Constant._Max_TeamHerosCount; ++hero)
                {
                    uint heroPid = actorIDs[UnityEngine.Random.Range(0, count)];
                    Context.Item.HeroDataBase heroItem = new Context.Item.HeroDataBase();
                    heroItem._Owner = FriendManager._Get.userData;
                    heroItem._UniqueID = (uint)(hero + 1);
                    heroItem._ID = heroPid;
                    heroItem._Exp = 5;
                    data.heroList.Add(heroItem);
                }
                // Dictionary.Add would throw on a repeated account; the numbered names keep every
                // account distinct.
                offlinePlayers.Add(data.account, data);
                offlinePlayerList.Add(data);
            }

            // Player 0 (loginFriendIndex) is a friend from the start, players 1 to 7 become
            // invitations and 8 to 199 suggestions. An account FriendManager already lists as a
            // friend is left out of both the invitations and the suggestions.
            gameFriends.Add(offlinePlayerList[loginFriendIndex].account);
            for (int i = requestFriendIndex; i < requestFriendIndex + requestFriendCount; ++i)
            {
                if (null != FriendManager._Get.FindFriend(offlinePlayerList[i].account))
                    continue;
                gameFriendsInvitations.Add(offlinePlayerList[i].account);
            }
            for (int i = suggestFriendIndex; i < offlinePlayerList.Count; ++i)
            {
                if (null != FriendManager._Get.FindFriend(offlinePlayerList[i].account))
                    continue;
                gameFriendsSuggestions.Add(offlinePlayerList[i].account);
            }
        }

        private void FillLoginFriends(Hashtable messageData)
        {
            // The player at loginFriendIndex, then every accepted request, less the deleted ones.
            for (int i = 0; i < gameFriends.Count; ++i)
                FillFriend(messageData, offlinePlayers[gameFriends[i]]);
        }

        private void FillInviteList(Hashtable messageData)
        {
            // Invitations go out as columns under FriendInviteList; with none, an empty table is
            // sent.
            Hashtable inviteList = new Hashtable();
            for (int i = 0; i < gameFriendsInvitations.Count; ++i)
            {
                OfflinePlayerData tempData = null;
                offlinePlayers.TryGetValue(gameFriendsInvitations[i], out tempData);
                FillOverviewData(inviteList, tempData);
            }
            messageData.Add("FriendInviteList", inviteList);
        }

        private void FillSuggestList(Hashtable data, Hashtable messageData)
        {
            Hashtable suggestList = new Hashtable();

            // Every remaining suggestion, in creation order, goes out each time; accounts the
            // player requested have been taken off by HandleMsgRequestGameFriend.
            for (int i = 0; i < gameFriendsSuggestions.Count; ++i)
            {
                OfflinePlayerData tempData = null;
                offlinePlayers.TryGetValue(gameFriendsSuggestions[i], out tempData);
                FillOverviewData(suggestList, tempData);
            }
            messageData.Add("FriendSuggestList", suggestList);
        }

        private void FillHeroInfo(Hashtable fillTarget, uint[] equippedHeros, List<Context.Item.HeroDataBase> heros)
        {
            ArrayList equippment = new ArrayList();
            // PlayHeroUniqueID lists the team's unique ids in slot order; for a generated player
            // they match the UniqueID column below.
            for (uint i = 0; i < equippedHeros.Length; ++i)
                equippment.Add(equippedHeros[i]);
            fillTarget.Add("PlayHeroUniqueID", equippment);
            // Heroes go out as columns, one array per key, the form ReadOwnedHerosInfo reads.
            Hashtable heroInfo = new Hashtable();
            for (int i = 0; i < heros.Count; ++i)
            {
                Context.Item.HeroDataBase tempData = heros[i];
                AddColumnValue(heroInfo, "UniqueID", tempData._UniqueID);
                AddColumnValue(heroInfo, "HeroID", tempData._ID);
                AddColumnValue(heroInfo, "CurExp", tempData._Exp);
                // Every hero of the list goes out at enhance level 0.
                AddColumnValue(heroInfo, "CurSLevl", 0);
            }
            fillTarget.Add("HeroInfo", heroInfo);
        }

        private void FillFriend(Hashtable messageData, OfflinePlayerData offline)
        {
            // FriendList is made once per reply, so several FillFriend calls on one reply append
            // rows to the same columns.
            Hashtable friends = HashParameters.Get(messageData, "FriendList", (Hashtable)null);
            if (null == friends)
            {
                friends = new Hashtable();
                messageData.Add("FriendList", friends);
            }
            FillOverviewData(friends, offline);
        }

        /// <summary>
        /// Player lists go out as columns, one array per key ({"Account": [..], "Name": [..]}),
        /// the form UserData reads; each call appends one player.
        /// </summary>
        private void FillOverviewData(Hashtable list, OfflinePlayerData offline)
        {
            AddColumnValue(list, "RoleID", offline.roleID);
            AddColumnValue(list, "PlatformAccount", offline.account);
            AddColumnValue(list, "Account", offline.account);
            AddColumnValue(list, "Name", offline.nick);
            AddColumnValue(list, "profile_image_url", offline.profileImage);
            // NearestHero and HeroLevl both come from the player's first hero.
            AddColumnValue(list, "NearestHero", offline.heroList[0]._ActorData.RolePID);
            AddColumnValue(list, "HeroLevl", offline.heroList[0]._Level);
            // LastLogin is drawn anew each time a list is sent, a random value from 0 to 259199.
            AddColumnValue(list, "LastLogin", UnityEngine.Random.Range(0, 259200));
        }

        private void AddColumnValue(Hashtable list, string key, object value)
        {
            // A column is made on its first use. Rows line up only while every call for one row
            // fills the same set of keys.
            ArrayList column = HashParameters.Get(list, key, (ArrayList)null);
            if (null == column)
            {
                column = new ArrayList();
                list.Add(key, column);
            }
            column.Add(value);
        }

        private void HandleMsgAskPlayerInfo(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            GET_PLAYERINFO getType = (GET_PLAYERINFO)HashParameters.Get(messageData, "param", (int)0);

            // Only the SHOW, HOME and PLAYHERO types get an answer. Any other param value sends no
            // response.
            switch (getType)
            {
                case GET_PLAYERINFO.PLAYERINFO_SHOW:
                    HandleMsgSearchFriend(request, responseHandler);
                    break;
                case GET_PLAYERINFO.PLAYERINFO_HOME:
                case GET_PLAYERINFO.PLAYERINFO_PLAYHERO:
                    HandleMsgViewPlayerHome(request, responseHandler);
                    break;
            }
        }

        private void HandleMsgViewPlayerHome(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            string account = HashParameters.Get(messageData, "desplayer", string.Empty);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETPLAYERINFO_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            OfflinePlayerData playerData;
            offlinePlayers.TryGetValue(account, out playerData);
            // An unknown account gets a reply with empty data and no error.
            if (null != playerData)
                FillHeroInfo(responseData, playerData.equippedHeros, playerData.heroList);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETPLAYERINFO_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgSearchFriend(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            string account = HashParameters.Get(messageData, "desplayer", string.Empty);
            OfflinePlayerData offline = null;
            offlinePlayers.TryGetValue(account, out offline);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETPLAYERINFO_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // The found player as single values, the form PlayerData.ReadBaseInfo reads.
            if (null != offline)
            {
                responseData.Add("RoleID", offline.roleID);
                responseData.Add("Account", offline.account);
                responseData.Add("Name", offline.nick);
                responseData.Add("NearestHero", offline.heroList[0]._ActorData.RolePID);
                responseData.Add("HeroLevl", offline.heroList[0]._Level);
            }
            else
                responseMessage.Add("errorno", (int)HTTP_MSG_ERROR.MSG_ERROR_NOEXIST_PLAYER);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETPLAYERINFO_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgRequestGameFriend(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            string account = HashParameters.Get(messageData, "desplayer", string.Empty);
            // A request only takes the account off the suggestions; nothing else changes, and the
            // reply is empty.
            gameFriendsSuggestions.Remove(account);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_REQUESTFRIEND_RES);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_REQUESTFRIEND_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgAddGameFriend(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_ADDFRIEND_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            string account = HashParameters.Get(messageData, "desplayer", string.Empty);
            OfflinePlayerData offline = null;
            offlinePlayers.TryGetValue(account, out offline);
            GeneralUtils.Assert(null != offline);
            // The new friend's row goes into this reply's FriendList. The account leaves the
            // invitations and joins gameFriends once, even when it is added again.
            FillFriend(responseData, offline);
            gameFriendsInvitations.Remove(account);
            if (!gameFriends.Contains(account))
                gameFriends.Add(account);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_ADDFRIEND_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgDeleteGameFriendRequest(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            string account = HashParameters.Get(messageData, "desplayer", string.Empty);
            // Declining only removes the invitation; an account not in the list changes nothing.
            gameFriendsInvitations.Remove(account);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_DELREQUEST_RES);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_DELREQUEST_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgGiveFriendshipPoint(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GIVEFRIENDSHIP_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // The friend given to, and the give time on the clock the client keeps from login.
            responseData.Add("DesPlayer", HashParameters.Get(messageData, "desplayer", string.Empty));
            responseData.Add("LastGiveTime", FriendManager._Get.userData._ClientTime);
            // Example: the third give makes giveFriendPoint 30, so FRIEND_POINT missions are
            // checked against 3.
            this.giveFriendPoint += 10;
            // FRIEND_POINT missions count the gives.
            CompleteMissions(MISSION_CONDITION.FRIEND_POINT, giveFriendPoint / 10, responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GIVEFRIENDSHIP_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgDeleteGameFriend(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_DELFRIEND_RES);
            // Once deleteGameFriendCount reaches _Max_GameFriendsDelete, every delete gets
            // GE_COPY_FRIEND and removes nothing. With a limit of 3, the fourth request is
            // refused.
            if (Constant._Max_GameFriendsDelete <= deleteGameFriendCount)
            {
                responseMessage.Add("errorno", (int)GAMEFRIEND_ERROR.GE_COPY_FRIEND);
            }
            else
                gameFriends.Remove(HashParameters.Get(messageData, "desplayer", string.Empty));
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_DELFRIEND_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);

            // The count rises after each request, refused or not, and no code here resets it.
            deleteGameFriendCount++;
        }

        #endregion

        #region For GM

        /// <summary>
        /// Word positions in a GM command split on spaces: words 1 and 2 form the handler key, and
        /// later words are the handler's own arguments.
        /// </summary>
        enum COMMAND_COLUMN : int {
            COLUMN_ATGM = 0,
            COLUMN_TARGET,
            COLUMN_ACTION
        }

        private void InitGMHandlers()
        {
            gmHandlers = new Hashtable();
            // One command is known, the key "m#m", handled by HandleGMMoneyMake.
            gmHandlers.Add("m#m", new Action<string, Hashtable, Action<int, string, string>>(HandleGMMoneyMake));
        }

        private void HandleMsgGMCMD(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            string command = HashParameters.Get(messageData, "command", string.Empty);
            // An empty command returns with no reply at all, and so does a command whose key has
            // no handler.
            if (string.IsNullOrEmpty(command))
                return;
            // Single spaces split the words, so two spaces in a row give an empty word. The
            // command needs at least three words, else the indexing below throws; "gm m m 1 500"
            // gives the key "m#m".
            string[] commands=System.Text.RegularExpressions.Regex.Split(command, " ");
            string commandAsKey=string.Format("{0}#{1}", commands[(int)COMMAND_COLUMN.COLUMN_TARGET],commands[(int)COMMAND_COLUMN.COLUMN_ACTION]);

            Action<string, Hashtable, Action<int, string, string>> gmHandler = null;
            if (gmHandlers.ContainsKey(commandAsKey))
            {
                gmHandler=(Action<string, Hashtable, Action<int, string, string>>)gmHandlers[commandAsKey];
                Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GMCMD_RES);
                GeneralUtils.Invoke(gmHandler, command, responseMessage, responseHandler, false);
            }
        }

        private void HandleGMMoneyMake(string GMString, Hashtable responseMessage, Action<int, string, string> responseHandler)
        {
            string[] commands = System.Text.RegularExpressions.Regex.Split(GMString, " ");
            // Words 3 and 4 are the MONEY_TYPE number and the new amount, and Convert throws on
            // text that is not a number. The amount replaces the money instead of adding to it:
            // "gm m m 1 500" sets money type 1 to 500, and the reply's data is empty.
            MONEY_TYPE type = (MONEY_TYPE)Convert.ToInt32(commands[3]);
            uint count=Convert.ToUInt32(commands[4]);
            FriendManager._Get.userData.SetMoney(type, count);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GMCMD_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        #endregion

        #region HandleMsgGameLogin

        private void HandleMsgGameLogin(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GAMELOGIN_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // RoleID 1 keeps the local player apart from the generated players, whose ids start at
            // 2.
            responseData.Add("RoleID", 1);
            responseData.Add("MaxSceneID", (ushort)1686);
            responseData.Add("MaxEquipMent", 30);
            responseData.Add("MaxFriend", 50);
            responseData.Add("MaxHero", 30);
            responseData.Add("CurServerTime", serverTime);
            responseData.Add("CurGuidIndex", (byte)0);

            // Event Counter
            ArrayList eventDatasRecord = new ArrayList();
            // Five event records, one per EVENT_TYPE index. Types not named below use the endless
            // maximum and the survival refresh time.
            for (int i = 0; i < 5; ++i)
            {
                Hashtable eventRecord = new Hashtable();
                int countMax = Constant._Max_Endless;
                int limitTime = Constant._Survivior_RefreshTime;
                if ((int)EVENT_TYPE.MASTERPVP == i)
                {
                    countMax = Constant._Max_PVPNew;
                    limitTime = Constant._PVPNew_RefreshTime;
                }
                else if ((int)EVENT_TYPE.MASTERSERVER == i)
                {
                    countMax = Constant._Max_PVPMaster;
                    limitTime = Constant._PVPMaster_RefreshTime;
                }
                else if ((int)EVENT_TYPE.WORLDBOSS == i)
                {
                    countMax = Constant._Max_Boss;
                    limitTime = Constant._WorldBoss_RefreshTime;
                }
                // Each record is sent with one use fewer than its maximum: a maximum of 5 gives
                // dwEventNum 4.
                eventRecord.Add("dwEventNum", countMax - 1);
                // Every record gets the PVP master refresh time after the login time as its event
                // time, whatever its type.
                eventRecord.Add("dwEventTime", serverTime + Constant._PVPMaster_RefreshTime);
                eventDatasRecord.Add(eventRecord);
            }
            responseData.Add("SpecilEvents", eventDatasRecord);

            // testdata
            Hashtable heroInfo = new Hashtable();
            ArrayList heroIDs = new ArrayList();
            ArrayList uniqueIDs = new ArrayList();
            // Two preset heroes receive unique IDs 1 and 2, in this order. The same unique IDs fill
            // the single team's slots below.
            uint[] presetHeroID = {
                162,176
            };
            for (int i = 0; i < presetHeroID.Length; i++)
            {
                uniqueIDs.Add(i + 1);
                heroIDs.Add(presetHeroID[i]);
            }
            heroInfo.Add("UniqueID", uniqueIDs);
            heroInfo.Add("HeroID", heroIDs);
            responseData.Add("HeroInfo", heroInfo);
            // The hero total: these and the visible actors that MSG_GETHEROINFO sends.
            uint heroNum = (uint)presetHeroID.Length;
            // Example: 2 preset heroes and 40 visible actors give HeroNum 42.
            IEnumerator actors = DataManager._Get.GetActorEnumerator();
            while (null != actors && actors.MoveNext())
            {
                if (null != actors.Current && 0 != ((ActorData)actors.Current).visible)
                    heroNum++;
            }
            responseData.Add("HeroNum", heroNum);
            // The bag holds every equipment that MSG_GETEQUIPMENTINFO sends but the one the first
            // hero wears.
            uint equipmentNum = 0;
            IEnumerator equipments = DataManager._Get.GetEquipEnumerator();
            while (null != equipments && equipments.MoveNext())
            {
                if (null != equipments.Current)
                    equipmentNum++;
            }
            // The bag holds one fewer than the equipment rows counted, the remaining piece being
            // the one worn.
            responseData.Add("EquipMentInBagNum", equipmentNum - 1);

            //testdata
            ArrayList teams = new ArrayList();
            Hashtable team = new Hashtable();
            ArrayList heroSlots = new ArrayList();
            team.Add("HeroSlots", heroSlots);
            teams.Add(team);
            // The single team holds the preset heroes' unique ids 1 and 2, in slot order.
            for (int i = 0; i < presetHeroID.Length; i++)
            {
                heroSlots.Add(uniqueIDs[i]);
            }
            responseData.Add("HeroTeams", teams);
            responseData.Add("TeamNum", 1);

            //Fastest
            Hashtable records = new Hashtable();
            ArrayList timeOfLost = new ArrayList();
            // One random record time from 30 to 149 per level, in level table order. Current is
            // read right after the first MoveNext, so the level table must have at least one row.
            IEnumerator enumerator = DataManager._Get.GetLevelEnumerator();
            enumerator.MoveNext();
            do
            {
                LevelData data = (LevelData)enumerator.Current;
                timeOfLost.Add(UnityEngine.Random.Range(30, 150));
            }
            while (enumerator.MoveNext());
            records.Add("Fastest", timeOfLost);
            // The sign-in month starts with the role. The first login of a day signs that day.
            uint today = serverTime.GetDay() - newRoleDate.GetDay();
            // Example: on the first login today is 1 and bit 1 is clear, so FirstLogin is true and
            // signData becomes 2, leaving day 0 open for a make-up sign. A second login on the
            // same day finds bit 1 set and sends false.
            bool firstLogin = 0 == (signData & (1U << (int)today));
            records.Add("FirstLogin", firstLogin);
            signData |= 1U << (int)today;
            // Calendar 1 is also the one GetSignReward reads for each day's reward.
            records.Add("RewardListID", 1);
            records.Add("NewRoleDate", newRoleDate);
            records.Add("StartDate", newRoleDate);
            records.Add("SignData", signData);
            records.Add("ReSignTimes", reSignTimes);
            records.Add("FLStep", flStep);
            // The daily knives and the bounty missions taken (BountyHunters.ReadBountyHunters).
            records.Add("LoginKnifeTime", knifeTime);
            records.Add("RewardTaskCurID", new ArrayList(bountyTaskIDs));
            records.Add("RewardTaskResetTime", new ArrayList(bountyTaskResetTimes));
            records.Add("RewardTaskNextDayID", new ArrayList(bountyTaskNextIDs));
            records.Add("RewardTaskLevel", new ArrayList(bountyTaskQualities));
            records.Add("RewardTaskLevelID", new ArrayList(bountyTaskStages));
            records.Add("RewardTaskTimes", new ArrayList(bountyTaskTimes));
            // The challenges joined and when their ranking rewards can be claimed (PrePVPInterface).
            UpdateJoinDay();
            records.Add("JionRNum", new ArrayList(jionRNum));
            records.Add("LastJionRNum", new ArrayList(lastJionRNum));
            records.Add("GetRPTime", new ArrayList(getRPTime));
            FillChargeConsume(records);
            responseData.Add("RoleRecord", records);
            responseData.Add("ActIDList", GetOpenedActivities());

            responseData.Add("Account", "MyAccount");
            responseData.Add("Name", "MyAccount");

            Hashtable chat = new Hashtable();
            // The chat host is the host part of the server URL; System.Uri throws when _ServerUrl
            // is not an absolute URL.
            chat.Add("ip", new System.Uri(NetManager._Get._ServerUrl).Host);
            chat.Add("port", 10000);
            responseData.Add("chat", chat);

            ArrayList money = new ArrayList();
            // Sends 13 money entries, each set to 3, and the signed day's reward on its first login.
            for (int i = 0; i < 13; ++i)
                money.Add(3);
            int count;
            string key;
            // Example: a day-1 reward of 100 silver on the first login sends 103 in the silver
            // slot; a hero or equipment day, MT_MAX, leaves all thirteen at 3. The money type must
            // fall within the thirteen entries.
            MONEY_TYPE signReward = GetSignReward((int)today, out count, out key);
            if (firstLogin && MONEY_TYPE.MT_MAX != signReward)
                money[(int)signReward] = 3 + count;
            responseData.Add("Money", money);
            // The friends and invitations as they stand now, after any adds, declines and deletes.
            FillLoginFriends(responseData);
            FillInviteList(responseData);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GAMELOGIN_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        #region HandleMsgGetInfo

        private void HandleMsgGetInfo(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETINFO_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // infoType picks one filler; a type not listed sends a reply with empty data.
            int type = HashParameters.Get(messageData, "infoType", (int)0);
            GET_INFO_TYPE getTypeValue = (GET_INFO_TYPE)type;
            switch (getTypeValue)
            {
                case GET_INFO_TYPE.TASK_LIST:
                    FillTaskList(responseData);
                    break;
                case GET_INFO_TYPE.FRIEND_LIST:
                    FillLoginFriends(responseData);
                    break;
                case GET_INFO_TYPE.FRIENDINVITE_LIST:
                    FillInviteList(responseData);
                    break;
                case GET_INFO_TYPE.RECOMMEND_FRIEND:
                    // The suggestion and ranking fillers get the request's data; FillEndlessRank
                    // reads its start position from "param".
                    FillSuggestList(messageData, responseData);
                    break;
                case GET_INFO_TYPE.RANK_ENDLESS:
                case GET_INFO_TYPE.RANK_WORLDBOSS:
                case GET_INFO_TYPE.RANK_PVPNEW:
                case GET_INFO_TYPE.RANK_PVPMASTER:
                    FillEndlessRank(messageData, responseData);
                    break;
                case GET_INFO_TYPE.RANK_ENDLESS_FRIEND:
                case GET_INFO_TYPE.RANK_WORLDBOSS_FRIEND:
                case GET_INFO_TYPE.RANK_PVPNEW_FRIEND:
                case GET_INFO_TYPE.RANK_PVPMASTER_FRIEND:
                    // All four friend rankings get the same rows.
                    FillFriendRank(responseData);
                    break;
                case GET_INFO_TYPE.RANK_MYPOS:
                    FillMyRankPos(messageData, responseData);
                    break;
                case GET_INFO_TYPE.SCENE_FASTRANK:
                    FillFastRankInfo(messageData, responseData);
                    break;
                case GET_INFO_TYPE.ITEM_PIECE:
                    // Every fragment kind held, zero counts included.
                    FillItemPieces(responseData, fragmentCounts.Keys);
                    break;
                default:
                    break;
            }
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETINFO_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        #region handle MSG_GETHEROINFO_REQ
        private void HandleMsgGetHeroInfo(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETHEROINFO_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            Hashtable heroList = new Hashtable();
            // Every visible actor is sent as a hero whose unique ID equals its RolePID, in columns
            // as ReadOwnedHerosInfo reads them.
            IEnumerator enumerator = DataManager._Get.GetActorEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                if (null == enumerator.Current) continue;
                ActorData actorData = (ActorData)enumerator.Current;
                if (0 == actorData.visible)
                    continue;
                AddColumnValue(heroList, "UniqueID", actorData.RolePID);
                AddColumnValue(heroList, "HeroID", actorData.RolePID);
                AddColumnValue(heroList, "CurExp", 5);
                AddColumnValue(heroList, "CurSLevl", 0);
            }
            responseData.Add("HeroInfo", heroList);
            // Over true marks the whole list as sent in this one reply.
            responseData.Add("Over", true);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETHEROINFO_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        #region handle MSG_GETEQUIPMENTINFO_REQ
        private void HandleMsgGetEquipmentInfo(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETEQUIPMENTINFO_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            Hashtable equipList = new Hashtable();
            IEnumerator enumerator = DataManager._Get.GetEquipEnumerator();
            // Equipment unique IDs are numbered from 1 in enumeration order. Null entries are
            // skipped and do not use up a number. Equipment 1 is worn by the first hero that
            // MSG_GETHEROINFO sends (its unique ID is its RolePID).
            uint idCount = 1;
            uint firstHeroUID = 0;
            IEnumerator actors = DataManager._Get.GetActorEnumerator();
            // The loop stops at the first visible actor. With none, firstHeroUID stays 0 and
            // equipment 1 is worn by nobody.
            while (0 == firstHeroUID && null != actors && actors.MoveNext())
            {
                if (null != actors.Current && 0 != ((ActorData)actors.Current).visible)
                    firstHeroUID = ((ActorData)actors.Current).RolePID;
            }
            while (null != enumerator && enumerator.MoveNext())
            {
                if (null == enumerator.Current) continue;
                EquipData data = (EquipData)enumerator.Current;
                // Example: the first row gets UniqueID 1 and the first visible actor's RolePID as
                // BUID; later rows get 2, 3 and so on with BUID 0.
                AddColumnValue(equipList, "BUID", 1 == idCount ? firstHeroUID : 0);
                AddColumnValue(equipList, "UniqueID", idCount++);
                AddColumnValue(equipList, "EquipMentID", data.id);
                // Each property is rolled within its status range.
                EquipStatusData status1 = DataManager._Get.GetEquipStatusData((uint)data.statusType1);
                EquipStatusData status2 = DataManager._Get.GetEquipStatusData((uint)data.statusType2);
                AddColumnValue(equipList, "Property_1", UnityEngine.Random.Range(status1.minValue, status1.maxValue + 1));
                AddColumnValue(equipList, "Property_2", UnityEngine.Random.Range(status2.minValue, status2.maxValue + 1));
            }
            responseData.Add("Over", true);
            responseData.Add("EquipMentInfo", equipList);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETEQUIPMENTINFO_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion
        #region Handle items binding

        private void HandleMsgEquipInventory(Hashtable request, Action<int, string, string> responseHandler)
        {
            // Only acknowledges the request; equipping changes no state here.
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_EQUIPIENTORY_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_EQUIPIENTORY_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgDealItem(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);

            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_DEALITEM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            uint itemUID = HashParameters.Get(messageData, "itemUID", (uint)0);
            responseData.Add("ItermUID", itemUID);
            // A hero (itemType 0) or an equipment (1) sells for the coins of its sell table row.
            UserData userData = FriendManager._Get.userData;
            // A hero (itemType 0) takes its sell id from its actor row, an equipment from its
            // equipment row. Both name a row of the equip sell table, whose prize is added to the
            // silver total.
            string sellID = 0 == HashParameters.Get(messageData, "itemType", (byte)0) ?
                userData._MyHeros.GetCharacter(itemUID)._ActorData.RoleSellID :
                DataManager._Get.GetEquipData(userData._MyEquipments.GetEquipment(itemUID)._ID).sellPrizeId;
            AddMoney(responseData, "CurSilver", MONEY_TYPE.MT_SLIVER, DataManager._Get.GetEquipSellData(sellID).prize);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_DEALITEM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgGetMailReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETMAILREWARD_RES);
            // Every claim is refused with ME_RECEIVE_ARCHIVERECORD; the empty data stays in the
            // reply.
            responseMessage.Add("errorno", (int)MAIL_ERROR.ME_RECEIVE_ARCHIVERECORD);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETMAILREWARD_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }


        private void FillEndlessRank(Hashtable data, Hashtable messageData)
        {
            ArrayList rankList = new ArrayList();

            int position = HashParameters.Get(data, "param", 1);
            int _Max_EndlessRankCount = 50;
            // Serves every world ranking (endless, boss, both PvP arenas): 50 entries, each at its
            // position, starting at the requested position. With the default of 1,
            // positions 1 to 50 are covered. The slot equal to myRank (100) shows the local
            // player's account; the others are random fake players and may repeat.
            for (int i = position; i < position + _Max_EndlessRankCount; ++i)
            {
                Hashtable info = new Hashtable();
                OfflinePlayerData tempData = null;
                // myRank is compared as a position, so the local row appears only in the page
                // whose range holds it: a start of 51 covers 51 to 100, with the local player
                // last.
                if (i == myRank)
                {
                    myData.account = FriendManager._Get.userData.account;
                    myData.nick = FriendManager._Get.userData.roleName;
                    tempData = myData;
                }
                else
                {
                    tempData = offlinePlayerList[UnityEngine.Random.Range(0, offlinePlayerList.Count)];
                }
                info.Add("Account", tempData.account);
                info.Add("Name", tempData.nick);
                // Every row has a score of 0.
                info.Add("Point", 0);
                info.Add("Postion", i);
                rankList.Add(info);
            }

            messageData.Add("PlayerList", rankList);
        }

        private void FillFriendRank(Hashtable messageData)
        {
            ArrayList rankList = new ArrayList();

            // The game friends take the first positions in their order, and the local player
            // keeps myRank.
            for (int i = 0; i <= gameFriends.Count; ++i)
            {
                Hashtable info = new Hashtable();
                // The loop runs once past the friends for the local row. With two friends the rows
                // take positions 1 and 2, then the local player at myRank.
                OfflinePlayerData tempData = (i < gameFriends.Count) ? offlinePlayers[gameFriends[i]] : myData;
                if (tempData == myData)
                {
                    myData.account = FriendManager._Get.userData.account;
                    myData.nick = FriendManager._Get.userData.roleName;
                }
                info.Add("Account", tempData.account);
                info.Add("Name", tempData.nick);
                info.Add("Point", 0);
                info.Add("Postion", (tempData == myData) ? myRank : (uint)(i + 1));
                rankList.Add(info);
            }

            messageData.Add("PlayerList", rankList);
        }

        private void FillMyRankPos(Hashtable data, Hashtable messageData)
        {
            ArrayList posList = new ArrayList();
            ArrayList percentList = new ArrayList();
            messageData.Add("MyPostion", posList);
            messageData.Add("MyPecentPos", percentList);

            for (int i = 0; i < (int)ENDLESS_RENAME.ER_MAX; ++i)
            {
                // ER_SINGLEWHOLE gets myRank, and every other ranking a random place from 999 to
                // 9999, drawn anew on each call.
                if ((int)ENDLESS_RENAME.ER_SINGLEWHOLE == i)
                {
                    posList.Add(myRank);
                }
                else
                {
                    posList.Add(UnityEngine.Random.Range(999, 10000));
                }
                // Random.Range(100, 100) returns 100, so the percent sent is always 100.
                percentList.Add(UnityEngine.Random.Range(100, 100));
            }
        }


        /// <summary>
        /// The task rewards share one request: taskType TYPE_DAILYTASK is the missions', TYPE_DAILYREWARD
        /// a bounty mission's.
        /// </summary>
        private void HandleMsgGetTaskReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            // A missing data table or taskType reads as 0.
            if (TCPGetTaskTypeDefine.TYPE_DAILYREWARD == HashParameters.Get(HashParameters.Get(request, "data", (Hashtable)null), "taskType", (byte)0))
                HandleMsgGetBountyReward(request, responseHandler);
            else
                HandleMsgGetMissionRewards(request, responseHandler);
        }

        private void HandleMsgGetMissionRewards(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETMISSIONREWARDS_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);

            // The states go first: each id goes out as received, then its money reward, then the
            // id list itself as TaskIDList, which is empty when the request had none.
            GenerateRewardReceivedMissionData(HashParameters.Get(messageData, "taskIDList", (ArrayList)null), responseData);
            AddMissionRewards(HashParameters.Get(messageData, "taskIDList", (ArrayList)null), responseData);
            responseData.Add("TaskIDList", HashParameters.Get(messageData, "taskIDList", new ArrayList()));
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETMISSIONREWARDS_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        #region Sign-in and login rewards

        /// <summary>
        /// A make-up sign of a past unsigned day (signDay counts from 0), paid with that day's
        /// reward. It costs 10 times the triangular number of the make-up count in gold, the price
        /// SignInItem shows.
        /// </summary>
        private void HandleMsgResign(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            int signDay = HashParameters.Get(messageData, "signDay", 0);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_SIGNIN_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            uint gold = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_GOLD);
            int times = reSignTimes + 1;
            // Example: with no make-up signs yet, times is 1 and the cost 10 gold; the second
            // costs 30, the third 60.
            uint cost = (uint)((1 + times) * times / 2 * 10);
            uint today = serverTime.GetDay() - newRoleDate.GetDay();
            // signDay must be a past day of this role, from 0 to today - 1, still unsigned. Today
            // itself is signed by the login, so it is refused here as well.
            if (signDay < 0 || signDay >= today || 0 != (signData & (1U << signDay)))
            {
                // Refusals add errorno beside the empty data instead of going through SendError.
                responseMessage.Add("errorno", (int)HTTP_MSG_ERROR.MSG_ERROR_HAVESIGNED);
            }
            else if (gold < cost)
            {
                responseMessage.Add("errorno", (int)HTTP_MSG_ERROR.MSG_ERROR_MSG);
            }
            else
            {
                signData |= 1U << signDay;
                ++reSignTimes;
                responseData.Add("SignData", signData);
                responseData.Add("ReSignTimes", reSignTimes);
                responseData.Add("CurGold", gold - cost);
                int count;
                string key;
                // The make-up day's reward goes out as the new total of its money; a hero or
                // equipment day gives nothing here.
                MONEY_TYPE reward = GetSignReward(signDay, out count, out key);
                if (MONEY_TYPE.MT_MAX != reward)
                    AddMoney(responseData, key, reward, count);
            }
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_SIGNIN_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The money of a sign-in day's reward (day counts from 0, in the calendar RewardListID 1)
        /// and its reply key; MT_MAX for a hero or an equipment, which no sign-in reply carries.
        /// </summary>
        private MONEY_TYPE GetSignReward(int day, out int count, out string key)
        {
            LandRewardData data = DataManager._Get.GetLandRewardData(1);
            // day indexes the calendar's rewardParam and rewardType arrays, so it must lie within
            // them; count is set even for a day that pays no money.
            count = (int)data.rewardParam[day];
            key = null;
            switch (data.rewardType[day])
            {
                case LAND_REWARD_TYPE.COIN: key = "CurSilver"; return MONEY_TYPE.MT_SLIVER;
                case LAND_REWARD_TYPE.DIAMOND: key = "CurGold"; return MONEY_TYPE.MT_GOLD;
                case LAND_REWARD_TYPE.RAIDKEY: key = "CurRaidKey"; return MONEY_TYPE.MT_RAIDSKEY;
                case LAND_REWARD_TYPE.LOWLVCARD: key = "CurLevelCard1"; return MONEY_TYPE.MT_JUNIOR_CARD;
                case LAND_REWARD_TYPE.MEDIUMLVCARD: key = "CurLevelCard2"; return MONEY_TYPE.MT_MEDIUM_CARD;
                case LAND_REWARD_TYPE.HIGHLVCARD: key = "CurLevelCard3"; return MONEY_TYPE.MT_SENIOR_CARD;
                case LAND_REWARD_TYPE.FRIENDPOINT: key = "CurFriend"; return MONEY_TYPE.MT_FRIEND;
            }
            return MONEY_TYPE.MT_MAX;
        }

        /// <summary>
        /// The new role's login rewards, bits of FLStep: step 1, the hero 18, from the role's
        /// second day; step 2, the equipment 9, from its third (the ids LoginRewards shows).
        /// </summary>
        private void HandleMsgGetLoginReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            byte step = HashParameters.Get(messageData, "getStep", (byte)0);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETFLREWARD_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            uint day = serverTime.GetDay() - newRoleDate.GetDay();
            if (0 != (flStep & step))
            {
                responseMessage.Add("errorno", (int)HTTP_MSG_ERROR.MSG_ERROR_HAVEGETFLREWARD);
            }
            else if ((1 != step && 2 != step) || day < step)
            {
                // Only steps 1 and 2 exist, and the role's day must be at least the step: on the
                // first login, day 1, step 1 can be taken, and step 2 from day 2 on.
                responseMessage.Add("errorno", (int)HTTP_MSG_ERROR.MSG_ERROR_GETFLREWARDFAIL);
            }
            else
            {
                flStep |= step;
                responseData.Add("CurStep", flStep);
                if (1 == step)
                {
                    responseData.Add("UniqueID", ++rewardUniqueID);
                    responseData.Add("HeroID", 18);
                    // GAINHERO missions are checked against the hero count including the new hero.
                    CompleteMissions(MISSION_CONDITION.GAINHERO, FriendManager._Get.userData._MyHeros.Count + 1, responseData);
                }
                else
                {
                    Hashtable equipment = new Hashtable();
                    equipment.Add("UniqueID", ++rewardUniqueID);
                    equipment.Add("EquipMentID", 9);
                    responseData.Add("EquipMent", equipment);
                }
            }
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETFLREWARD_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        #region HandleMsgChangeTeamMember

        private void HandleMsgChangeTeamMember(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_HERO_CHANGETEAMMENU_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // Echoes the hero and both slots back; nothing is checked or kept here.
            responseData.Add("HeroUniqueID", HashParameters.Get(messageData, "heroUniqueID", (uint)0));
            responseData.Add("HeroSlotA", HashParameters.Get(messageData, "heroSlotA", (byte)0));
            responseData.Add("HeroSlotB", HashParameters.Get(messageData, "heroSlotB", (byte)0));

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_HERO_CHANGETEAMMENU_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion
        #region HandleMsgChangeTeamName

        private void HandleMsgChangeTeamName(Hashtable request, Action<int, string, string> responseHandler)
        {
            // Acknowledges with empty data; the new name is not read.
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_HERO_CHANGETEAMNAME_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_HERO_CHANGETEAMNAME_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion
        #region HandleMsgExpandLimit

        /// <summary>
        /// Every expansion costs 50 gold, as the client's prompts say: the equipment and hero bags
        /// grow by 5, the teams by one.
        /// </summary>
        private void HandleMsgExpandLimit(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            LIMIT_EXPAND_TYPE expandType = (LIMIT_EXPAND_TYPE)HashParameters.Get(messageData, "expandType", 0);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_TEAMEXPAND_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            UserData userData = FriendManager._Get.userData;
            uint gold = userData.GetMoney(MONEY_TYPE.MT_GOLD);
            // The gold is checked before the type, so an unknown type with enough gold gets
            // MSG_ERROR_MSG, and with too little gets MONEY_GOLD.
            if (gold < 50)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_GOLD, responseHandler);
                return;
            }

            int curLimit = 0;
            switch (expandType)
            {
                case LIMIT_EXPAND_TYPE.EQUIPMENT:
                    // CurLimit is the bag maximum plus 5 for equipment and heroes, and the team
                    // count plus one for teams.
                    curLimit = userData._MaxEquipmentsCount + 5;
                    break;
                case LIMIT_EXPAND_TYPE.HERO:
                    curLimit = userData._MaxHerosCount + 5;
                    break;
                case LIMIT_EXPAND_TYPE.TEAM:
                    curLimit = userData._MyTeams.Count + 1;
                    break;
                default:
                    SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MSG, responseHandler);
                    return;
            }
            responseData.Add("ExpandType", (byte)expandType);
            responseData.Add("CurLimit", curLimit);
            responseData.Add("CurGold", gold - 50);

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_TEAMEXPAND_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void HandleMsgSetTeam(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_SETTEAM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // Echoes teamID, which reads as 0 when absent.
            responseData.Add("TeamID", HashParameters.Get(messageData, "teamID", 0));

            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_SETTEAM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion
        #region Activities, fragments and bounty hunters

        /// <summary>
        /// The charge and consume rebates: the tier's condition against the offline player's
        /// records, each tier once. Only currencies are sent back (the Cur* keys that every reply
        /// is read for), with the records the client re-reads from "data".
        /// </summary>
        private void HandleMsgGetActivityReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            ChargeConsumeData data = DataManager._Get.GetChargeConsumeDataByID(HashParameters.Get(messageData, "ID", (uint)0));
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETACTIVITYREWARD_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);

            bool charge = data.type == (uint)ACTIVITY_TYPE.CHARGE_REWARD;
            uint prizeStep = charge ? rPrizeStep : cPrizeStep;
            // Example: with 60 charged, a charge tier of condition 50 passes and one of 100 fails
            // with GETCCPRIZEFAIL. A row with ID 0 fails the same way.
            if (0 == data.ID || (charge ? rechargeNum : consumeNum) < data.condition)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_GETCCPRIZEFAIL, responseHandler);
                return;
            }
            // step is a bit mask; a tier whose bits are already set is refused.
            if (0 != (prizeStep & data.step))
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_HAVEGETPRIZE, responseHandler);
                return;
            }

            // The bits are kept before the rewards are built, and the updated records go back
            // through FillChargeConsume.
            if (charge)
                rPrizeStep |= data.step;
            else
                cPrizeStep |= data.step;
            // rewardTypes and param1 are parallel lists; every currency entry adds to its total,
            // so two silver entries add up.
            for (int i = 0; i < data.rewardTypes.Count; ++i)
            {
                switch ((ACTIVITY_REWARD_TYPE)data.rewardTypes[i])
                {
                    case ACTIVITY_REWARD_TYPE.COIN: AddMoney(responseData, "CurSilver", MONEY_TYPE.MT_SLIVER, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.DIAMOND: AddMoney(responseData, "CurGold", MONEY_TYPE.MT_GOLD, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.RAIDSKEY: AddMoney(responseData, "CurRaidKey", MONEY_TYPE.MT_RAIDSKEY, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.FRIEND_POINT: AddMoney(responseData, "CurFriend", MONEY_TYPE.MT_FRIEND, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.LOW_LVCARD: AddMoney(responseData, "CurLevelCard1", MONEY_TYPE.MT_JUNIOR_CARD, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.MEDIUM_LVCARD: AddMoney(responseData, "CurLevelCard2", MONEY_TYPE.MT_MEDIUM_CARD, (int)data.param1[i]); break;
                    case ACTIVITY_REWARD_TYPE.HIGH_LVCARD: AddMoney(responseData, "CurLevelCard3", MONEY_TYPE.MT_SENIOR_CARD, (int)data.param1[i]); break;
                    // Heroes and equipment are not read from this reply by the client.
                    default: break;
                }
            }
            FillChargeConsume(responseData);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETACTIVITYREWARD_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        private void FillChargeConsume(Hashtable messageData)
        {
            // The four record values, under the same keys the login records use.
            messageData.Add("RechargeNum", rechargeNum);
            messageData.Add("ConsumeNum", consumeNum);
            messageData.Add("RPrizeStep", rPrizeStep);
            messageData.Add("CPrizeStep", cPrizeStep);
        }

        /// <summary>
        /// One bit per activity of the table (bit ID - 1), as ActivityManager reads "ActIDList":
        /// offline every configured activity is open.
        /// </summary>
        private uint GetOpenedActivities()
        {
            uint flags = 0;
            ActivityData[] activities = DataManager._Get.GetActivityList();
            for (int i = 0; null != activities && i < activities.Length; ++i)
                flags |= 1u << (int)(activities[i].ID - 1);
            return flags;
        }

        /// <summary>
        /// The offline server knows no key batches: any new key is taken, once.
        /// </summary>
        private void HandleMsgGetNewPlayerPresent(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETNEWPLAYERPRESENT_RES);
            string key = HashParameters.Get(messageData, "CDKey", string.Empty);
            // Keys are compared exactly, case included. The reply has no data.
            if (usedCDKeys.Contains(key))
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_CDKEY_NOORUSED, responseHandler);
                return;
            }
            usedCDKeys.Add(key);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETNEWPLAYERPRESENT_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The offline server has no notices to send.
        /// </summary>
        private void HandleMsgGetNotify(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETNOTIFY_RES);
            HashParameters.Get(responseMessage, "data", (Hashtable)null).Add("NotifyList", new ArrayList());
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETNOTIFY_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// Fragments go out as the columns {"ID": [(type << 15) | id], "Num": [count]} that
        /// Fragments.ReadFragments reads; a count of 0 removes one.
        /// </summary>
        private void FillItemPieces(Hashtable messageData, ICollection<uint> pieceIDs)
        {
            Hashtable itemPiece = new Hashtable();
            itemPiece.Add("ID", new ArrayList());
            itemPiece.Add("Num", new ArrayList());
            foreach (uint pieceID in pieceIDs)
            {
                // A missing id reads as 0, and the columns follow the order of pieceIDs.
                uint count = 0;
                fragmentCounts.TryGetValue(pieceID, out count);
                AddColumnValue(itemPiece, "ID", pieceID);
                AddColumnValue(itemPiece, "Num", count);
            }
            messageData.Add("ItemPiece", itemPiece);
        }

        /// <summary>
        /// Trades the fragment table's count of fragments for its hero, as a new hero after the
        /// player's highest unique id, or for its equipment.
        /// </summary>
        private void HandleMsgExchangeItem(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_EXCHANGEITEM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            uint pieceID = HashParameters.Get(messageData, "ItemPieceID", (uint)0);
            FragmentItemData item = DataManager._Get.GetFragmentItemData((int)pieceID);
            uint count = 0;
            fragmentCounts.TryGetValue(pieceID, out count);
            // Refused when the fragment row is missing (id 0) or fewer fragments are held than its
            // num. Example: 30 held with a num of 20 leave 10, sent back through FillItemPieces.
            if (0 == item.id || count < (uint)item.num)
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MSG, responseHandler);
                return;
            }

            fragmentCounts[pieceID] = count - (uint)item.num;
            // The fragment type is the id's bits from 15 up, the form the fragmentCounts keys use.
            // Equipment takes a reward unique id; a hero takes the next id after the highest held.
            if (FRAGMENT_TYPE.EQUIPMENT == (FRAGMENT_TYPE)(pieceID >> 15))
            {
                responseData.Add("EquipMent", CreateRewardEquipment((uint)item.cId));
            }
            else
            {
                responseData.Add("UniqueID", GetMaxUniqueID(FriendManager._Get.userData._MyHeros.Keys) + 1);
                responseData.Add("HeroID", (uint)item.cId);
            }
            FillItemPieces(responseData, new uint[] { pieceID });
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_EXCHANGEITEM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The market sells every goods of its table until the next day.
        /// </summary>
        private void HandleMsgCheckBlackMarket(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_CHECKBLACKMARKET_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            ArrayList goods = new ArrayList();
            // Ids are read from 1 upwards until a row's ID differs from the id asked for, so a gap
            // in the table ends the list.
            for (uint id = 1; DataManager._Get.GetBlackMarketData(id).ID == id; ++id)
                goods.Add(id);
            responseData.Add("GoodsList", goods);
            // The goods stay on sale until the start of the next UTC+8 day after the client's
            // time.
            responseData.Add("BlackMarketTime", GetNextDayTime(FriendManager._Get.userData._ClientTime));
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_CHECKBLACKMARKET_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// Sells the goods of goodsIDList for their prices: heroes in the columns
        /// ReadOwnedHerosInfo reads, fragments as "ItemPiece", and the whole money array.
        /// </summary>
        private void HandleMsgBuyBlackMarketGoods(Hashtable messageData, Action<int, string, string> responseHandler)
        {
            UserData userData = FriendManager._Get.userData;
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_BUYITEM_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            ArrayList goodsIDs = HashParameters.Get(messageData, "goodsIDList", new ArrayList());

            uint[] money = GetMoneyArray(userData);
            // First pass: each goods is priced against the local money copy. A missing row or a
            // short amount refuses the whole list before any hero or fragment is given; with 100
            // gold, two goods at 60 fail on the second.
            for (int i = 0; i < goodsIDs.Count; ++i)
            {
                BlackMarketData goods = DataManager._Get.GetBlackMarketData(HashParameters.Get(goodsIDs, i, (uint)0));
                if (0 == goods.ID || money[(int)goods.moneyType] < goods.cost)
                {
                    SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MSG, responseHandler);
                    return;
                }
                money[(int)goods.moneyType] -= goods.cost;
            }

            uint uniqueID = GetMaxUniqueID(userData._MyHeros.Keys);
            Hashtable heroInfo = new Hashtable();
            List<uint> pieceIDs = new List<uint>();
            // Second pass grants: each hero takes the next unique id after the highest held,
            // fragments add param1 under the (type << 15) | id key, and knives add param1 to
            // MT_DAO in the copy.
            for (int i = 0; i < goodsIDs.Count; ++i)
            {
                BlackMarketData goods = DataManager._Get.GetBlackMarketData(HashParameters.Get(goodsIDs, i, (uint)0));
                switch (goods.goodsType)
                {
                    case SHOP_GOODS_TYPE.SPECIFIED_HERO:
                        AddColumnValue(heroInfo, "UniqueID", ++uniqueID);
                        AddColumnValue(heroInfo, "HeroID", goods.param1);
                        break;
                    // For fragments param1 is the count and param2 the actor or equipment id.
                    case SHOP_GOODS_TYPE.HERO_FRAG:
                    case SHOP_GOODS_TYPE.EQUIPMENT_FRAG:
                        {
                            FRAGMENT_TYPE type = goods.goodsType == SHOP_GOODS_TYPE.HERO_FRAG ? FRAGMENT_TYPE.HERO : FRAGMENT_TYPE.EQUIPMENT;
                            uint pieceID = FragmentDataBase.CompactUniqueID(type, goods.param2);
                            uint count = 0;
                            fragmentCounts.TryGetValue(pieceID, out count);
                            fragmentCounts[pieceID] = count + goods.param1;
                            pieceIDs.Add(pieceID);
                        }
                        break;
                    case SHOP_GOODS_TYPE.KNIFE_MONEY:
                        money[(int)MONEY_TYPE.MT_DAO] += goods.param1;
                        break;
                }
            }
            if (heroInfo.Count > 0)
                responseData.Add("HeroInfo", heroInfo);
            // Only the fragment kinds bought are sent, each with its new count.
            if (pieceIDs.Count > 0)
                FillItemPieces(responseData, pieceIDs);
            responseData.Add("Money", new ArrayList(money));
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_BUYITEM_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// Takes a bounty task (OperateType 0, for the knives) or moves on to another one of a
        /// higher quality (OperateType 1, for diamonds). A task lasts until the next day.
        /// </summary>
        private void HandleMsgGetBountyTask(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETBOUNTYTASK_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            UserData userData = FriendManager._Get.userData;
            int taskType = HashParameters.Get(messageData, "TaskType", 0);
            GeneralUtils.Assert(0 <= taskType && taskType < bountyTaskIDs.Length);

            // A purchase costs _Mission_Cost_Dao knives, sets the quality to 1 and counts one more
            // purchase; a refresh costs _RefreshBounty_Diamond gold and raises the quality by one.
            // Either way the new total goes out.
            if ((byte)Game.Logic.BOUNTY_TASK_REQUEST_TYPE.BTRT_PURCHASE == HashParameters.Get(messageData, "OperateType", (byte)0))
            {
                if (userData.GetMoney(MONEY_TYPE.MT_DAO) < (uint)Constant._Mission_Cost_Dao)
                {
                    SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_KNIFE, responseHandler);
                    return;
                }
                responseData.Add("CurKnife", userData.GetMoney(MONEY_TYPE.MT_DAO) - (uint)Constant._Mission_Cost_Dao);
                bountyTaskQualities[taskType] = 1;
                bountyTaskTimes[taskType]++;
            }
            else
            {
                if (userData.GetMoney(MONEY_TYPE.MT_GOLD) < (uint)Constant._RefreshBounty_Diamond)
                {
                    SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_MONEY_GOLD, responseHandler);
                    return;
                }
                responseData.Add("CurGold", userData.GetMoney(MONEY_TYPE.MT_GOLD) - (uint)Constant._RefreshBounty_Diamond);
                bountyTaskQualities[taskType]++;
            }

            // A stage of any theme.
            BountyMonsterData monster = RandomBountyMonster(taskType);
            List<uint> stages = new List<uint>();
            IEnumerator enumerator = DataManager._Get.GetLevelEnumerator();
            while (null != enumerator && enumerator.MoveNext())
            {
                LevelData level = (LevelData)enumerator.Current;
                // Stages of theme 0 are left out of the draw.
                if (level.levelTheme > 0)
                    stages.Add(level.levelId);
            }
            GeneralUtils.Assert(stages.Count > 0);

            // The quality picks the reward (rewards[quality - 1]), so it stays within the rewards.
            bountyTaskQualities[taskType] = (uint)Math.Min((int)bountyTaskQualities[taskType], Math.Min(Constant._Max_Mission_Quality, monster.rewards.Length));
            bountyTaskIDs[taskType] = monster.ID;
            bountyTaskResetTimes[taskType] = GetNextDayTime(userData._ClientTime);
            // Taking a task clears the next-day monster chosen when the last task was rewarded.
            bountyTaskNextIDs[taskType] = 0;
            bountyTaskStages[taskType] = stages[UnityEngine.Random.Range(0, stages.Count)];
            responseData.Add("RewardTaskCurID", monster.ID);
            responseData.Add("RewardTaskResetTime", bountyTaskResetTimes[taskType]);
            responseData.Add("RewardTaskNextDayID", bountyTaskNextIDs[taskType]);
            responseData.Add("RewardTaskLevelID", bountyTaskStages[taskType]);
            responseData.Add("RewardTaskLevel", bountyTaskQualities[taskType]);
            responseData.Add("RewardTaskTimes", bountyTaskTimes[taskType]);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETBOUNTYTASK_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// A monster of the task's type if the table has one, else any.
        /// </summary>
        private BountyMonsterData RandomBountyMonster(int taskType)
        {
            List<uint> monsters = new List<uint>();
            List<uint> allMonsters = new List<uint>();
            // Monster ids are read from 1 upwards until a row's ID differs, so a gap ends the
            // table.
            for (uint id = 1; DataManager._Get.GetBountyMonsterData(id).ID == id; ++id)
            {
                allMonsters.Add(id);
                if ((int)DataManager._Get.GetBountyMonsterData(id).rewradTaskType == taskType)
                    monsters.Add(id);
            }
            // When no monster has this task type, every monster of the table can be drawn instead.
            if (0 == monsters.Count)
                monsters = allMonsters;
            GeneralUtils.Assert(monsters.Count > 0);
            return DataManager._Get.GetBountyMonsterData(monsters[UnityEngine.Random.Range(0, monsters.Count)]);
        }

        /// <summary>
        /// A bounty mission done (taskIDList holds its task type): the reward its quality picks; it
        /// is no longer taken (its dungeon no longer a bounty one), and the next day's mission marks
        /// it done.
        /// </summary>
        private void HandleMsgGetBountyReward(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable messageData = HashParameters.Get(request, "data", (Hashtable)null);
            GeneralUtils.Assert(null != messageData);
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETMISSIONREWARDS_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            // The first entry of taskIDList is the task type, not a mission id.
            int taskType = HashParameters.Get(HashParameters.Get(messageData, "taskIDList", (ArrayList)null), 0, 0);
            GeneralUtils.Assert(0 <= taskType && taskType < bountyTaskIDs.Length && 0 != bountyTaskIDs[taskType]);

            BountyMonsterData monster = DataManager._Get.GetBountyMonsterData(bountyTaskIDs[taskType]);
            // The quality is at least 1 once a task has been taken by either path, and it indexes
            // the rewards: quality 2 pays rewards[1].
            BountyMissionData reward = DataManager._Get.GetBountyMissionData(monster.rewards[bountyTaskQualities[taskType] - 1]);
            AddMissionReward(responseData, reward.rewardType, reward.param1);
            // The task is cleared and the next day's monster drawn; the quality stays, for the
            // reply.
            bountyTaskIDs[taskType] = 0;
            bountyTaskNextIDs[taskType] = RandomBountyMonster(taskType).ID;
            responseData.Add("RewardTaskCurID", bountyTaskIDs[taskType]);
            responseData.Add("RewardTaskNextDayID", bountyTaskNextIDs[taskType]);
            responseData.Add("RewardTaskLevel", bountyTaskQualities[taskType]);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETMISSIONREWARDS_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The daily knives, once a day.
        /// </summary>
        private void HandleMsgGetTaskKnife(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable responseMessage = CreateResponseMessage((int)eMSG.MSG_GETTASKKNIFE_RES);
            Hashtable responseData = HashParameters.Get(responseMessage, "data", (Hashtable)null);
            UserData userData = FriendManager._Get.userData;
            // knifeTime 0 means never claimed. Otherwise a claim on the same day as the last one,
            // by GeneralUtils.IsTheSameDay, is refused.
            if (0 != knifeTime && GeneralUtils.IsTheSameDay(knifeTime, userData._ClientTime))
            {
                SendError(responseMessage, HTTP_MSG_ERROR.MSG_ERROR_HAVEGETPRIZE, responseHandler);
                return;
            }
            knifeTime = userData._ClientTime;
            responseData.Add("LoginKnifeTime", knifeTime);
            // _Daily_Bounty knives are added to the knife total.
            AddMoney(responseData, "CurKnife", MONEY_TYPE.MT_DAO, Constant._Daily_Bounty);
            GeneralUtils.Invoke(responseHandler, (int)eMSG.MSG_GETTASKKNIFE_RES, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }

        /// <summary>
        /// The first second of the next day, as GeneralUtils.IsTheSameDay counts days (UTC+8).
        /// </summary>
        private uint GetNextDayTime(uint time)
        {
            uint oneDaySecond = 3600 * 24;
            // Example: time 1000 gives (1000 + 28800) / 86400 = 0, plus 1, times 86400 makes
            // 86400, less 28800 is 57600, which is 16:00 UTC, midnight UTC+8. Every time within
            // one UTC+8 day gives the same result.
            return ((time + 8 * 3600) / oneDaySecond + 1) * oneDaySecond - 8 * 3600;
        }

        /// <summary>
        /// Adds to the amount under key in the reply, or else to the player's money.
        /// </summary>
        private void AddMoney(Hashtable responseData, string key, MONEY_TYPE type, int count)
        {
            // The default passed is the player's present money, so the first add to a key starts
            // from it and later adds build on the reply's value. Example: 1000 silver and adds of
            // 200 then 50 send 1250. The sum is taken as a long before the uint cast.
            uint money = HashParameters.Get(responseData, key, FriendManager._Get.userData.GetMoney(type));
            responseData[key] = (uint)(money + count);
        }

        /// <summary>
        /// The player's money, by MONEY_TYPE, as the "Money" array of a reply carries it.
        /// </summary>
        private uint[] GetMoneyArray(UserData userData)
        {
            // A new array on each call, indexed by MONEY_TYPE up to MT_MAX; changing it leaves the
            // user data as it is.
            uint[] money = new uint[(int)MONEY_TYPE.MT_MAX];
            for (int i = 0; i < money.Length; ++i)
                money[i] = userData.GetMoney((MONEY_TYPE)i);
            return money;
        }

        /// <summary>
        /// The highest unique id held (0 for none); new heroes and equipment are numbered after it.
        /// </summary>
        private uint GetMaxUniqueID(IEnumerable<uint> uniqueIDs)
        {
            uint uniqueID = 0;
            // Example: keys 3, 9 and 4 give 9, so the next new item gets 10.
            foreach (uint key in uniqueIDs)
                uniqueID = Math.Max(uniqueID, key);
            return uniqueID;
        }

        /// <summary>
        /// A won equipment ("EquipMent" of a reply): a new reward unique id, each property rolled
        /// within its status range.
        /// </summary>
        private Hashtable CreateRewardEquipment(uint equipID)
        {
            Hashtable equipment = new Hashtable();
            // The shared rewardUniqueID counter gives every reward piece an id distinct from the
            // box heroes and login rewards.
            equipment.Add("UniqueID", ++rewardUniqueID);
            equipment.Add("EquipMentID", equipID);
            EquipData data = DataManager._Get.GetEquipData(equipID);
            EquipStatusData status1 = DataManager._Get.GetEquipStatusData((uint)data.statusType1);
            EquipStatusData status2 = DataManager._Get.GetEquipStatusData((uint)data.statusType2);
            equipment.Add("Property_1", UnityEngine.Random.Range(status1.minValue, status1.maxValue + 1));
            equipment.Add("Property_2", UnityEngine.Random.Range(status2.minValue, status2.maxValue + 1));
            return equipment;
        }

        private void SendError(Hashtable responseMessage, HTTP_MSG_ERROR error, Action<int, string, string> responseHandler)
        {
            int msgId = HashParameters.Get(responseMessage, "msg", 0);
            // The reply keeps its own message id. "data" is removed, so no partial values go out,
            // and errorno carries the HTTP_MSG_ERROR number.
            responseMessage.Remove("data");
            responseMessage.Add("errorno", (int)error);
            GeneralUtils.Invoke(responseHandler, msgId, MiniJSON.jsonEncode(responseMessage), string.Empty, true);
        }
        #endregion

        /// <summary>
        /// A generated player: the profile used in lists and rankings, a team of unique ids 1 to
        /// _Max_TeamHerosCount in equippedHeros, and the heroes those ids name in heroList.
        /// </summary>
        private class OfflinePlayerData
        {
            public string nick;
            public string profileImage;
            public string account;
            public uint roleID;
            public uint rating;
            public uint[] equippedHeros = new uint[Constant._Max_TeamHerosCount];
            public List<Context.Item.HeroDataBase> heroList = new List<Context.Item.HeroDataBase>();
        }
    }
}
