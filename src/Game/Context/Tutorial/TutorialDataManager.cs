/*
 * Answers game requests locally during the tutorial instead of sending them to a server.
 * HandleRequest reads the message id and starts a coroutine. The coroutine raises the
 * communication counter, waits about 0.2 seconds, lowers the counter, and dispatches to the
 * handler registered for that id. Each handler builds a {msg, data} table, fills data with fixed
 * or locally derived values, and passes it to the caller's callback as a MiniJSON string. An id
 * with no handler gets an empty response and an error log.
 */
namespace Game.Context.Tutorial
{
    using Game.Context;
    using Game.Context.Friend;
    using Game.Data;
    using Game.Extension;
    using Game.Extension.Utils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class TutorialDataManager : GlobalMonoSingleton<TutorialDataManager>
    {
        /// <summary>
        /// Maps each message id to its simulated handler. It is filled in Init, and SimulateNetwork
        /// reads from it.
        /// </summary>
        private Dictionary<int, Action<Hashtable, Action<int, string, string>>> responseHandlers;
        private bool initialised;

        public TutorialDataManager()
        {
        }

        /// <summary>
        /// Registers the handlers when the singleton starts, before any request can be dispatched.
        /// </summary>
        protected override void BeforeStart()
        {
            base.BeforeStart();
            this.Init();
        }

        public void Init()
        {
            if (!this.initialised)
            {
                // Builds a fresh dictionary before registering. Ids 13, 14, 0x15, 0x1a and 0x11
                // map to end scene, get loot, get info, agree friend and synthesis hero.
                this.responseHandlers = new Dictionary<int, Action<Hashtable, Action<int, string, string>>>();
                this.RegisterMsgHandler(13, new Action<Hashtable, Action<int, string, string>>(this.HandleMsgEndScene));
                this.RegisterMsgHandler(14, new Action<Hashtable, Action<int, string, string>>(this.HandleMsgGetLoot));
                this.RegisterMsgHandler(0x15, new Action<Hashtable, Action<int, string, string>>(this.HandleMsgGetInfo));
                this.RegisterMsgHandler(0x1a, new Action<Hashtable, Action<int, string, string>>(this.HandleMsgAgreeFriend));
                this.RegisterMsgHandler(0x11, new Action<Hashtable, Action<int, string, string>>(this.HandleMsgSynthesisHero));
            }
        }

        public void HandleRequest(Hashtable request, Action<int, string, string> responseHandler)
        {
            int msgId = HashParameters.Get<int>(request, "msg", 0);
            // Only ids from 1 to 0xfffe pass. A request without "msg" reads as 0 and fails this
            // assert.
            GeneralUtils.Assert((msgId > 0) && (msgId < 0xffff));
            base.StartCoroutine(this.SimulateNetwork(msgId, request, responseHandler));
        }

        /// <summary>
        /// The assert flags an id registered twice. Dictionary.Add would also throw on a duplicate
        /// key.
        /// </summary>
        private void RegisterMsgHandler(int msgId, Action<Hashtable, Action<int, string, string>> handler)
        {
            Action<Hashtable, Action<int, string, string>> existing = null;
            this.responseHandlers.TryGetValue(msgId, out existing);
            GeneralUtils.Assert(null == existing);
            this.responseHandlers.Add(msgId, handler);
        }

        /// <summary>
        /// Every response starts as {"msg": id, "data": {}}. Handlers then add their fields into
        /// the inner data table.
        /// </summary>
        private Hashtable CreateResponseMessage(int msgId)
        {
            Hashtable message = new Hashtable();
            message.Add("msg", msgId);
            message.Add("data", new Hashtable());
            return message;
        }

        /// <summary>
        /// The +1 and -1 calls on the communication counter bracket the wait. They must stay
        /// paired, or the counter stays raised.
        /// </summary>
        private IEnumerator SimulateNetwork(int msgId, Hashtable request, Action<int, string, string> responseHandler)
        {
            InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(1);
            float elapsedTime = 0f;
            // Adds RealTime.deltaTime each frame until 0.2 is reached. Each yield waits one frame.
            while (elapsedTime < 0.2f)
            {
                elapsedTime += RealTime.deltaTime;
                yield return null;
            }
            InterfaceManager.GetInterface<CommunicationInterface>().AddCommunication(-1);
            Action<Hashtable, Action<int, string, string>> handler = null;
            this.responseHandlers.TryGetValue(msgId, out handler);
            if (handler != null)
            {
                GeneralUtils.Invoke(handler, request, responseHandler, false);
            }
            else
            {
                Debug.LogError("Can NOT find tutorial result handler.");
                // Still invokes the callback with an empty data table, so the caller always gets
                // an answer.
                GeneralUtils.Invoke<int, string, string>(responseHandler, msgId, MiniJSON.jsonEncode(this.CreateResponseMessage(msgId)), string.Empty, true);
            }
        }

        private void HandleMsgSynthesisHero(Hashtable request, Action<int, string, string> responseHandler)
        {
            // Returns a fixed result: NewHeroUID 0 and NewHeroID 0x41, whatever the request holds.
            Hashtable response = this.CreateResponseMessage(0x11);
            Hashtable responseData = HashParameters.Get<Hashtable>(response, "data", null);
            responseData.Add("NewHeroUID", 0u);
            responseData.Add("NewHeroID", 0x41u);
            GeneralUtils.Invoke<int, string, string>(responseHandler, 0x11, MiniJSON.jsonEncode(response), string.Empty, true);
        }

        private void HandleMsgGetInfo(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable data = HashParameters.Get<Hashtable>(request, "data", null);
            GeneralUtils.Assert(data != null);
            // infoType falls back to 0x11 when absent. Types other than the three cases below get
            // a response with an empty data table.
            DataCommunication.GET_INFO_TYPE infoType = (DataCommunication.GET_INFO_TYPE) HashParameters.Get<int>(data, "infoType", 0x11);
            GeneralUtils.Assert(infoType != DataCommunication.GET_INFO_TYPE.MAX);
            Hashtable response = this.CreateResponseMessage(0x15);
            Hashtable responseData = HashParameters.Get<Hashtable>(response, "data", null);
            switch (infoType)
            {
                case DataCommunication.GET_INFO_TYPE.FRIEND_LIST:
                    this.FillFriendList(responseData);
                    break;

                case DataCommunication.GET_INFO_TYPE.RECOMMEND_FRIEND:
                    this.FillSuggestionList(responseData);
                    break;

                case DataCommunication.GET_INFO_TYPE.FRIENDINVITE_LIST:
                    this.FillRequestList(responseData);
                    break;
            }
            GeneralUtils.Invoke<int, string, string>(responseHandler, 0x15, MiniJSON.jsonEncode(response), string.Empty, true);
        }

        private void HandleMsgAgreeFriend(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable response = this.CreateResponseMessage(0x1a);
            GeneralUtils.Invoke<int, string, string>(responseHandler, 0x1a, MiniJSON.jsonEncode(response), string.Empty, true);
        }

        private void HandleMsgGetLoot(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable response = this.CreateResponseMessage(14);
            GeneralUtils.Invoke<int, string, string>(responseHandler, 14, MiniJSON.jsonEncode(response), string.Empty, true);
            // Restores the previous game play mode only after the callback has run.
            GlobalConfigs._GamePlayMode = GlobalConfigs._PrevGamePlayMode;
        }

        /// <summary>
        /// Builds the level-end result. It contains silver, total time, the current level id, and,
        /// unless the level failed, a loot list from the tutorial's reward data.
        /// </summary>
        private void HandleMsgEndScene(Hashtable request, Action<int, string, string> responseHandler)
        {
            Hashtable requestData = HashParameters.Get<Hashtable>(request, "data", null);
            GeneralUtils.Assert(requestData != null);
            int tutorialId = (int) TSingleton<CoreContext>._Get._TutorialId;
            TutorialRewardData tutorialRewardData = TSingleton<DataManager>._Get.GetTutorialRewardData(tutorialId);
            int gainSilver = HashParameters.Get<int>(requestData, "gainSilver", 0);
            // Adds gainSilver to the player's current silver. For example, 1000 held plus
            // gainSilver 250 gives CurSilver 1250.
            uint currentSilver = GlobalMonoSingleton<FriendManager>._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER) + ((uint) gainSilver);
            Hashtable response = this.CreateResponseMessage(13);
            Hashtable responseData = HashParameters.Get<Hashtable>(response, "data", null);
            responseData.Add("CurSilver", currentSilver);
            responseData.Add("UseTime", LevelManager._Controller.GetTotalTime());
            responseData.Add("MaxSceneID", TSingleton<CoreContext>._Get._CurrentLevelID);
            LEVEL_END_REASON reason = (LEVEL_END_REASON) HashParameters.Get<byte>(requestData, "reason", 0);
            // On LEVEL_FAILED, no LootList key is added at all.
            if (reason != LEVEL_END_REASON.LEVEL_FAILED)
            {
                ArrayList lootList = new ArrayList();
                LOOT_TYPE loot = LOOT_TYPE.LT_NONE;
                if (tutorialRewardData.rewardType == 4)
                {
                    loot = LOOT_TYPE.LT_HERO;
                }
                // Only rewardType 4 maps to a loot type. Any other type leaves LT_NONE and fails
                // this assert.
                GeneralUtils.Assert(loot != LOOT_TYPE.LT_NONE);
                // Adds param2 copies of the reward, each with Param1 from the reward data. With
                // param2 2, the list ends with four entries, counting the two ShowOnly ones added
                // below.
                for (int i = 0; i < tutorialRewardData.param2; i++)
                {
                    Hashtable item = new Hashtable();
                    item.Add("LootType", (byte) loot);
                    item.Add("Param1", tutorialRewardData.param1);
                    lootList.Add(item);
                }
                // These two entries carry ShowOnly true, unlike the reward entries above.
                Hashtable firstShowOnlyLoot = new Hashtable();
                firstShowOnlyLoot.Add("LootType", (byte) 1);
                firstShowOnlyLoot.Add("Param1", 300);
                firstShowOnlyLoot.Add("ShowOnly", true);
                lootList.Add(firstShowOnlyLoot);
                Hashtable secondShowOnlyLoot = new Hashtable();
                secondShowOnlyLoot.Add("LootType", (byte) 2);
                secondShowOnlyLoot.Add("Param1", 1);
                secondShowOnlyLoot.Add("ShowOnly", true);
                lootList.Add(secondShowOnlyLoot);
                responseData.Add("LootList", lootList);
            }
            GeneralUtils.Invoke<int, string, string>(responseHandler, 13, MiniJSON.jsonEncode(response), string.Empty, true);
        }

        /// <summary>
        /// Each list is a table of parallel single-element arrays: Account, Name and NearestHero,
        /// all at index 0.
        /// </summary>
        private void FillSuggestionList(Hashtable messageData)
        {
            Hashtable suggestList = new Hashtable();
            messageData.Add("FriendSuggestList", suggestList);
            ArrayList accounts = new ArrayList();
            accounts.Add("ProjectSG");
            suggestList.Add("Account", accounts);
            ArrayList names = new ArrayList();
            names.Add("ProjectSG");
            suggestList.Add("Name", names);
            ArrayList nearestHeroes = new ArrayList();
            nearestHeroes.Add(0x12);
            suggestList.Add("NearestHero", nearestHeroes);
        }

        private void FillRequestList(Hashtable messageData)
        {
            Hashtable inviteList = new Hashtable();
            messageData.Add("FriendInviteList", inviteList);
            ArrayList accounts = new ArrayList();
            accounts.Add("GM");
            inviteList.Add("Account", accounts);
            ArrayList names = new ArrayList();
            names.Add("GM");
            inviteList.Add("Name", names);
            ArrayList nearestHeroes = new ArrayList();
            nearestHeroes.Add(90);
            inviteList.Add("NearestHero", nearestHeroes);
        }

        /// <summary>
        /// Uses the same single account as FillRequestList, plus a LastLogin array.
        /// </summary>
        private void FillFriendList(Hashtable messageData)
        {
            Hashtable friendList = new Hashtable();
            messageData.Add("FriendList", friendList);
            ArrayList accounts = new ArrayList();
            accounts.Add("GM");
            friendList.Add("Account", accounts);
            ArrayList names = new ArrayList();
            names.Add("GM");
            friendList.Add("Name", names);
            ArrayList nearestHeroes = new ArrayList();
            nearestHeroes.Add(90);
            friendList.Add("NearestHero", nearestHeroes);
            ArrayList lastLogins = new ArrayList();
            // Sets LastLogin to between 60 and 599 before the player's login server time.
            // UnityEngine.Random.Range with ints excludes its upper bound.
            lastLogins.Add(GlobalMonoSingleton<FriendManager>._Get.userData._LoginServerTime - (uint) UnityEngine.Random.Range(60, 600));
            friendList.Add("LastLogin", lastLogins);
        }

        /// <summary>
        /// Builds a stand-alone PlayerData whose account, name and actor 90 match the friend entry
        /// built above.
        /// </summary>
        public PlayerData CreateArtificialData()
        {
            PlayerData data = new PlayerData();
            data.account = "GM";
            data.roleName = "GM";
            data._LatestActorID = 90;
            data._LatestActorLevel = 30;
            return data;
        }
    }
}
