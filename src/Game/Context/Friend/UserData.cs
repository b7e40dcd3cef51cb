/*
 * Holds the local player's account state on top of CharacterData: money, VIP and experience
 * timers, special-event timers, one-shot item slots, friend requests and suggestions, and a
 * UserRecords block. ReadCharacterInfo fills it from the login Hashtable. It sets _ClientTime from
 * the server time first, so later readers can turn absolute end times into remaining time and work
 * out sign-in days. TickPerSecond then advances _ClientTime by one per call, counts those
 * remaining times down, and drives periodic record checks plus the friend and activity managers.
 * Friend requests and suggestions are each kept twice: as an ordered list for index access and as
 * a Hashtable keyed by account for lookups.
 */
using Game.Context.Activity;
using Game.Context.Item;

namespace Game.Context.Friend
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Game.Data;
    using Game.Extension;
    using Game.Extension.Net;
    using Game.Extension.Time;
    using Game.Extension.Utils;

    public class UserData : CharacterData
    {
        /// <summary>
        /// Server time received at login; the sign-in day calculation in ReadLoginRecordInfo uses
        /// this fixed value rather than the ticking clock.
        /// </summary>
        public uint _LoginServerTime = 0;
        /// <summary>
        /// Clock in the same units as _LoginServerTime, seeded from it at login and advanced by one
        /// in every TickPerSecond call.
        /// </summary>
        public uint _ClientTime = 0;

        public int _MaxEquipmentsCount;
        public int _MaxFriendsCount;
        public int _MaxHerosCount;
        /// <summary>
        /// Counts TickPerSecond calls up to 30 so that free shop item validation runs once every 30
        /// ticks instead of every tick.
        /// </summary>
        private int _TickPer30Seconds = 0;

        public BountyHunters _BountyHunters = new BountyHunters();
        public ExpSolutionItem _ExpSolution = new ExpSolutionItem();
        /// <summary>
        /// One slot per VIP card type; slots stay null until ReadShopRecordInfo creates them, while
        /// IsAdvancedVIP and IsExtremeVIP index them directly, so those checks need a prior login
        /// read.
        /// </summary>
        public VIPCardItem[] _VIPCards = new VIPCardItem[(int)VCT.MAX];
        /// <summary>
        /// Per special event, the value read from the login RAddType list; ClearRandomOneShotItem
        /// sets a slot back to zero.
        /// </summary>
        public uint[] _RandomOneShotItems = new uint[(int)SPECIAL_EVENT.MAX];
        public GoldenHandItem _GoldenHand = new GoldenHandItem();


        private uint[] moneyArray = new uint[(int)MONEY_TYPE.MT_MAX];
        /// <summary>
        /// Slots are created only by ReadSpecialEvents; until then RegisterSpecialEvent returns
        /// early for that event type.
        /// </summary>
        private SpecialEvent[] specialEvents = new SpecialEvent[(int)SPECIAL_EVENT.MAX];
        /// <summary>
        /// Maps account to PlayerData and mirrors friendsRequestList; the suggestion table and list
        /// below work as the same kind of pair.
        /// </summary>
        private Hashtable friendsRequest = new Hashtable();
        private List<PlayerData> friendsRequestList = new List<PlayerData>();
        private Hashtable friendsSuggestion = new Hashtable();
        private List<PlayerData> friendsSuggestionList = new List<PlayerData>();
        private UserRecords userRecords = new UserRecords();

        #region Properties

        public int _GameFriendsRequestCount { get { return friendsRequestList.Count; } }
        public int _GameFriendsSuggestionCount { get { return friendsSuggestionList.Count; } }

        /// <summary>
        /// Day index of _ClientTime minus the day index of the sign-in start date, so it follows
        /// the ticking clock and can grow during a session as _ClientTime advances.
        /// </summary>
        public uint _ElapsedDay
        {
            get
            {
                uint currentDay = _ClientTime.GetDay();
                uint beginDay = userRecords._SignStartDate.GetDay();
                return Math.Max(currentDay - beginDay, 0);
            }
        }

        public UserRecords _Records { get { return userRecords; } }
        #endregion
        /// <summary>
        /// True while either VIP card has remaining time; TickPerSecond counts that time down, so
        /// the result turns false by itself once both cards reach zero.
        /// </summary>
        public bool IsVIP()
        {
            return IsAdvancedVIP() || IsExtremeVIP();
        }

        public bool IsAdvancedVIP()
        {
            return _VIPCards[(int)VCT.ADVANCED]._ExpireTime != 0;
        }

        public bool IsExtremeVIP()
        {
            return _VIPCards[(int)VCT.EXTREME]._ExpireTime != 0;
        }

        #region Overrides
        public override void Initialize()
        {
            base.Initialize();
            // The bounty hunter listener is added after base initialization and removed in
            // Deinitialize before base teardown, so the two calls stay paired.
            TSingleton<CoreContext>._Get._Recorder.AddRecorderListener(_BountyHunters._Listener);
        }

        public override void Deinitialize()
        {
            TSingleton<CoreContext>._Get._Recorder.RemoveRecorderListener(_BountyHunters._Listener);
            base.Deinitialize();
        }

        public override void TickPerSecond()
        {
            base.TickPerSecond();
            // _ClientTime is advanced before the checks below, so the top-of-the-hour test sees
            // the new second.
            _ClientTime++;

            // Per 30 seconds.
            _TickPer30Seconds++;
            // For example, the thirtieth call after a reset brings the counter to 30, resets it to
            // zero and validates free shop items once.
            if (_TickPer30Seconds >= 30)
            {
                _TickPer30Seconds = 0;
                userRecords.ValidateShopItemsFree(false);
            }

            // Remaining experience boost time; the guard keeps the unsigned value from wrapping
            // below zero.
            if (_ExpSolution._ExpireTime > 0) _ExpSolution._ExpireTime--;
            _GoldenHand.ValidateCount();
            userRecords.ValidateNewDayResetItems();

            // Friend rank flags and the activity manager are updated on every tick, independent of
            // the 30-tick counter.
            GlobalMonoSingleton<FriendManager>._Get.UpdateRankDirtyFlags();
            TSingleton<ActivityManager>._Get.Tick();

            if (_ClientTime.IsTheTopOfTheHour())
            {
                InterfaceManager.DispatchEvent("Refresh.TopOfTheHour");
            }
            for (int i = 0; i < _VIPCards.Length; i++)
            {
                // VIP slots may still be null before the login read, hence the null check; each
                // count stops at zero, which IsAdvancedVIP and IsExtremeVIP read as expired.
                if(_VIPCards[i] != null && _VIPCards[i]._ExpireTime > 0) _VIPCards[i]._ExpireTime--;
            }
        }

        /// <summary>
        /// Empties the records and both friend collections, clearing each list together with its
        /// lookup table so the pairs stay in step.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            userRecords.Clear();
            friendsRequestList.Clear();
            friendsRequest.Clear();
            friendsSuggestion.Clear();
            friendsSuggestionList.Clear();
        }
        #endregion
        #region Public Methods
        public PlayerData GetFriendsRequest(int i)
        {
            // The index must be below _GameFriendsRequestCount; list order is the server order
            // minus entries skipped for empty or repeated accounts.
            GeneralUtils.Assert(i < friendsRequestList.Count);
            PlayerData p = friendsRequestList[i] as PlayerData;
            return p;
        }

        public PlayerData GetFriendsSuggestion(int i)
        {
            GeneralUtils.Assert(i < friendsSuggestionList.Count);
            PlayerData p = friendsSuggestionList[i] as PlayerData;
            return p;
        }

        /// <summary>
        /// Finds the PlayerData through the account table and removes it from the ordered list; an
        /// unknown account is only logged.
        /// </summary>
        public void RemoveGameFriendRequest(string account)
        {
            if (!friendsRequest.ContainsKey(account))
            {
                Debug.Log("#Client has no account " + account + " in request list!");
                return;
            }
            PlayerData p = friendsRequest[account] as PlayerData;
            friendsRequestList.Remove(p);
        }

        public void RemoveGameFriendSuggestion(string account)
        {
            if (!friendsSuggestion.ContainsKey(account))
            {
                Debug.Log("#Client has no account " + account + " in suggestion list!");
                return;
            }
            PlayerData p = friendsSuggestion[account] as PlayerData;
            friendsSuggestionList.Remove(p);
        }

        public uint GetRandomOneShotItem(SPECIAL_EVENT specialEvent)
        {
            // The assert limits the enum to a valid array index below SPECIAL_EVENT.MAX.
            GeneralUtils.Assert(specialEvent >= 0 && (int)specialEvent < (int)SPECIAL_EVENT.MAX);
            return _RandomOneShotItems[(int)specialEvent];
        }

        public void ClearRandomOneShotItem(SPECIAL_EVENT specialEvent)
        {
            GeneralUtils.Assert(specialEvent >= 0 && (int)specialEvent < (int)SPECIAL_EVENT.MAX);
            _RandomOneShotItems[(int)specialEvent] = 0;
        }

        /// <summary>
        /// Maps a game mode to its special event and clears that one-shot slot. MAX serves as the
        /// no-match marker, so any mode without a case leaves every slot untouched.
        /// </summary>
        public void ClearRandomOneShotItem(GAME_MODE gameMode)
        {
            SPECIAL_EVENT specialEvent = SPECIAL_EVENT.MAX;
            switch (gameMode)
            {
                case GAME_MODE.DUNGEON: specialEvent = SPECIAL_EVENT.RAIDSKEY; break;
                case GAME_MODE.BOSS: specialEvent = SPECIAL_EVENT.WORLDBOSS; break;
                case GAME_MODE.ENDLESS: specialEvent = SPECIAL_EVENT.SURVIVE; break;
                case GAME_MODE.PVP:
                    // The PVP event depends on the mode chosen on the prebattle screen: newcomer
                    // maps to PVPNEW and any other mode to PVPMASTERS.
                    PVP_MODE pvpMode = (PVP_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
                    specialEvent = pvpMode == PVP_MODE.NEWPLAYER ? SPECIAL_EVENT.PVPNEW : SPECIAL_EVENT.PVPMASTERS;
                    break;
            }
            if (specialEvent != SPECIAL_EVENT.MAX)
            {
                ClearRandomOneShotItem(specialEvent);
            }
        }

        /// <summary>
        /// Order matters here: _ClientTime is seeded from the server time before ReadRecordInfo and
        /// ReadSpecialEvents run, because both convert absolute end times and last event times into
        /// remaining time measured against it.
        /// </summary>
        public override void ReadCharacterInfo(Hashtable characterInfo)
        {
            base.ReadCharacterInfo(characterInfo);
            _LoginServerTime = HashParameters.Get(characterInfo, "CurServerTime", (uint)0);
            _ClientTime = _LoginServerTime;
            TSingleton<CoreContext>._Get.SetTutorial((TUTORIAL_ID)HashParameters.Get(characterInfo, "CurGuidIndex", (byte)0));
            TSingleton<CoreContext>._Get._CurrentLevelID = HashParameters.Get<ushort>(characterInfo, "MaxSceneID", 0);
            // Both level IDs start at the MaxSceneID value from the login data.
            TSingleton<CoreContext>._Get._PrevLevelID = TSingleton<CoreContext>._Get._CurrentLevelID;
            ReadMoneyInfo(characterInfo);
            ReadRecordInfo(characterInfo);
            ReadSpecialEvents(characterInfo);
            ReadMaxCounts(characterInfo);
            ReadOneShotItems(characterInfo);
        }

        /// <summary>
        /// Rebuilds the request list from parallel arrays that share one index. If FriendInviteList
        /// is missing, the old requests stay; if it is present, the old requests are cleared even
        /// when its Account array is absent.
        /// </summary>
        public void ReadFriendsRequestInfo(Hashtable characterInfo)
        {
            Hashtable account_list = HashParameters.Get<Hashtable>(characterInfo, "FriendInviteList", null);
            if (account_list == null) return;
            friendsRequestList.Clear();
            friendsRequest.Clear();
            ArrayList array_Account = HashParameters.Get<ArrayList>(account_list, "Account", null);
            if (array_Account == null) return;
            ArrayList array_HeroLevl = HashParameters.Get<ArrayList>(account_list, "HeroLevl", null);
            ArrayList array_LastLogin = HashParameters.Get<ArrayList>(account_list, "LastLogin", null);
            ArrayList array_NearestHero = HashParameters.Get<ArrayList>(account_list, "NearestHero", null);
            ArrayList array_Name = HashParameters.Get<ArrayList>(account_list, "Name", null);

            for (int i = 0; i < array_Account.Count; i++)
            {
                string account = HashParameters.Get(array_Account, i, string.Empty);
                // Entries with an empty or repeated account are skipped, so a server list of A, A,
                // B yields two requests.
                if (string.IsNullOrEmpty(account)) continue;
                if (friendsRequest.ContainsKey(account))
                {
                    Debug.Log("#Friend " + account + " is already in request list!");
                    continue;
                }
                // Repacks the i-th entry of each parallel array into the single-player table shape
                // that PlayerData.ReadBaseInfo reads.
                Hashtable info = new Hashtable();
                info.Add("Account", HashParameters.Get(array_Account, i, string.Empty));
                info.Add("Name", HashParameters.Get(array_Name, i, string.Empty));
                info.Add("HeroLevl", HashParameters.Get(array_HeroLevl, i, (uint)0));
                info.Add("LastLogin", HashParameters.Get(array_LastLogin, i, (uint)0));
                info.Add("NearestHero", HashParameters.Get(array_NearestHero, i, (uint)0));

                PlayerData player = new PlayerData();
                player.ReadBaseInfo(info);
                friendsRequestList.Add(player);
                friendsRequest.Add(player.account, player);
            }
        }

        /// <summary>
        /// Unlike the request reader, this clears first, so a missing FriendSuggestList leaves no
        /// suggestions; the hero level default here is 1 rather than 0.
        /// </summary>
        public void ReadFriendsSuggestionInfo(Hashtable characterInfo)
        {
            friendsSuggestionList.Clear();
            friendsSuggestion.Clear();

            Hashtable suggest_list = HashParameters.Get<Hashtable>(characterInfo, "FriendSuggestList", null);
            if (suggest_list == null) return;
            ArrayList array_Account = HashParameters.Get<ArrayList>(suggest_list, "Account", null);
            if (array_Account == null) return;

            ArrayList array_Name = HashParameters.Get<ArrayList>(suggest_list, "Name", null);
            ArrayList array_HeroLevl = HashParameters.Get<ArrayList>(suggest_list, "HeroLevl", null);
            ArrayList array_LastLogin = HashParameters.Get<ArrayList>(suggest_list, "LastLogin", null);
            ArrayList array_NearestHero = HashParameters.Get<ArrayList>(suggest_list, "NearestHero", null);

            for (int i = 0; i < array_Account.Count; i++)
            {
                string account = HashParameters.Get(array_Account, i, string.Empty);
                if (string.IsNullOrEmpty(account)) continue;
                if (friendsSuggestion.ContainsKey(account))
                {
                    Debug.Log("#Friend " + account + " is already in suggestion list!");
                    continue;
                }
                Hashtable info = new Hashtable();
                info.Add("Account", HashParameters.Get(array_Account, i, string.Empty));
                info.Add("Name", HashParameters.Get(array_Name, i, string.Empty));
                info.Add("HeroLevl", HashParameters.Get(array_HeroLevl, i, (uint)1));
                info.Add("LastLogin", HashParameters.Get(array_LastLogin, i, (uint)0));
                info.Add("NearestHero", HashParameters.Get(array_NearestHero, i, (uint)0));

                PlayerData player = new PlayerData();
                player.ReadBaseInfo(info);
                friendsSuggestionList.Add(player);
                friendsSuggestion.Add(player.account, player);
            }
        }

        /// <summary>
        /// Marks the hero in the illustration records only when the base add succeeded, so a
        /// rejected add leaves the records unchanged.
        /// </summary>
        public override bool AddCharacter(uint characterUniqueId, HeroDataBase hero, bool syncOnly)
        {
            bool rv = base.AddCharacter(characterUniqueId, hero, syncOnly);
            if (rv)
            {
                _Records.MarkIllustration(hero._ID, ILLUSTRATION_ITEM.CONTAINS_OR_HAD);
            }
            return rv;
        }

        public bool ContainsOrHadHero(uint ID)
        {
            return _Records.ContainsOrHadHero(ID);
        }

        public bool ReachesMaxLevel(uint ID)
        {
            return _Records.ReachesMaxLevel(ID);
        }

        /// <summary>
        /// Money is indexed by MONEY_TYPE value; amounts are stored as given, with no range check.
        /// </summary>
        public uint GetMoney(MONEY_TYPE money) { return moneyArray[(int)money]; }
        public void SetMoney(MONEY_TYPE money, uint moneyCount) { moneyArray[(int)money] = moneyCount; }

        /// <summary>
        /// Copies entries by position, so entry i of the server list becomes the amount for
        /// MONEY_TYPE i; the parameter shadows the field, hence this.moneyArray.
        /// </summary>
        public void UpdateMoney(ArrayList moneyArray)
        {
            if (moneyArray == null) return;
            for (int i = 0; i < moneyArray.Count; i++)
            {
                this.moneyArray[i] = HashParameters.Get(moneyArray, i, (uint)0);
            }
        }

        /// <summary>
        /// Friends are not stored in this class: each entry is repacked and handed to
        /// FriendManager.AddPlayer, with no duplicate or empty-account check on this side.
        /// </summary>
        public void ReadFriendsInfo(Hashtable characterInfo)
        {
            Hashtable account_list = HashParameters.Get<Hashtable>(characterInfo, "FriendList", null);
            if (account_list == null) return;
            ArrayList array_Account = HashParameters.Get<ArrayList>(account_list, "Account", null);
            if (array_Account == null) return;

            ArrayList array_HeroLevl = HashParameters.Get<ArrayList>(account_list, "HeroLevl", null);
            ArrayList array_LastLogin = HashParameters.Get<ArrayList>(account_list, "LastLogin", null);
            ArrayList array_NearestHero = HashParameters.Get<ArrayList>(account_list, "NearestHero", null);
            ArrayList array_InviteTime = HashParameters.Get<ArrayList>(account_list, "InviteTime", null);
            ArrayList array_LastGive = HashParameters.Get<ArrayList>(account_list, "LastGive", null);
            ArrayList array_Name = HashParameters.Get<ArrayList>(account_list, "Name", null);

            for (int i = 0; i < array_Account.Count; i++)
            {
                Hashtable info = new Hashtable();
                info.Add("Account", HashParameters.Get(array_Account, i, string.Empty));
                info.Add("Name", HashParameters.Get(array_Name, i, string.Empty));
                info.Add("HeroLevl", HashParameters.Get(array_HeroLevl, i, (uint)0));
                info.Add("LastLogin", HashParameters.Get(array_LastLogin, i, (uint)0));
                info.Add("NearestHero", HashParameters.Get(array_NearestHero, i, (uint)0));
                info.Add("InviteTime", HashParameters.Get(array_InviteTime, i, (uint)0));
                info.Add("LastGive", HashParameters.Get(array_LastGive, i, (uint)0));
                GlobalMonoSingleton<FriendManager>._Get.AddPlayer(info, false);
            }
        }

        public void RegisterSpecialEvent(SPECIAL_EVENT eventType)
        {
            // Uses the event type's standard refresh interval as the countdown length.
            RegisterSpecialEvent(eventType, SpecialEvent.GetRefreshInterval(eventType));
        }
        /// <summary>
        /// Starts a countdown timer for the event unless its slot was never created, a timer with
        /// overage above zero is still running, or the given time is zero or negative. A
        /// non-positive time is still stored in _EventTime before returning.
        /// </summary>
        public void RegisterSpecialEvent(SPECIAL_EVENT eventType, int eventTime)
        {
            int iEventType = (int)eventType;
            GeneralUtils.Assert(iEventType < specialEvents.Length);
            SpecialEvent e = specialEvents[iEventType];
            if (e == null) return;

            // The callback already registered.
            if (e._Event != null && e._Event.overage > 0)
            {
                return;
            }

            e._EventTime = eventTime;

            if (e._EventTime <= 0) return;
            Action<object> function = SpecialEvent.GetEventCallback(eventType);
            e._Event = new TimeEvent(e._EventTime, function, null);
            TimeEventController.RegisterTimeEvent(e._Event);
        }

        public SpecialEvent GetSpecialEvent(SPECIAL_EVENT eventType)
        {
            int iEventType = (int)eventType;
            GeneralUtils.Assert(iEventType < specialEvents.Length);
            return specialEvents[iEventType];
        }

        /// <summary>
        /// Turns the absolute ExpEndTime into time left from _ClientTime. The default re-adds the
        /// current remaining time to _ClientTime, so when the key is absent the subtraction gives
        /// back the old remaining time.
        /// </summary>
        public void ReadExpInfo(Hashtable expInfo)
        {
            _ExpSolution._ExpireTime = HashParameters.Get(expInfo, "ExpEndTime", _ExpSolution._ExpireTime + _ClientTime);
            // With _ClientTime 1000, an end time of 1600 stores 600 and an end time of 900 stores
            // 0, because the comparison stops the unsigned subtraction from wrapping.
            _ExpSolution._ExpireTime = (uint)(_ExpSolution._ExpireTime < _ClientTime ? 0 : _ExpSolution._ExpireTime - _ClientTime);
        }

        /// <summary>
        /// Applies the same conversion to each VIP card: the absolute VipEndTime becomes time left,
        /// and an end time in the past becomes 0 so the card reads as expired. Returns false
        /// without touching any card when VipEndTime is absent.
        /// </summary>
        public bool ReadVIPInfo(Hashtable vipInfo)
        {
            ArrayList array_VipEndTime = HashParameters.Get<ArrayList>(vipInfo, "VipEndTime", null);
            ArrayList array_VipPrizeTime = HashParameters.Get<ArrayList>(vipInfo, "VipPrizeTime", null);
            if (array_VipEndTime == null) return false;
            for (int i = 0; i < _VIPCards.Length; i++)
            {
                VIPCardItem item = _VIPCards[i];
                // The default re-adds the card's current remaining time to _ClientTime, so a
                // missing entry for card i keeps its remaining time after the subtraction below.
                item._ExpireTime = HashParameters.Get(array_VipEndTime, i, _ClientTime + item._ExpireTime);
                item._RewardTime = HashParameters.Get(array_VipPrizeTime, i, item._RewardTime);

                if (item._ExpireTime < _ClientTime)
                {
                    item._ExpireTime = 0;
                }
                else
                {
                    item._ExpireTime = item._ExpireTime - _ClientTime;
                }
            }
            return true;
        }

        public void ReadChargeConsume(Hashtable chargeConsumeInfo)
        {
            // Each counter falls back to its current value as the default, so keys absent from
            // this table leave the stored counts as they were.
            userRecords._ChargeCount = HashParameters.Get(chargeConsumeInfo, "RechargeNum", userRecords._ChargeCount);
            userRecords._ConsumeCount = HashParameters.Get(chargeConsumeInfo, "ConsumeNum", userRecords._ConsumeCount);
            userRecords._RPrizeStep = HashParameters.Get(chargeConsumeInfo, "RPrizeStep", userRecords._RPrizeStep);
            userRecords._CPrizeStep = HashParameters.Get(chargeConsumeInfo, "CPrizeStep", userRecords._CPrizeStep);
        }

        #endregion
        #region Private Methods

        private void ReadMaxCounts(Hashtable characterInfo)
        {
            // Current values serve as defaults, so limits missing from the login data keep
            // whatever was set before.
            _MaxEquipmentsCount = HashParameters.Get(characterInfo, "MaxEquipMent", _MaxEquipmentsCount);
            _MaxFriendsCount = HashParameters.Get(characterInfo, "MaxFriend", _MaxFriendsCount);
            _MaxHerosCount = HashParameters.Get(characterInfo, "MaxHero", _MaxHerosCount);
        }

        private void ReadDungeonFastestTime(Hashtable recordInfo)
        {
            ArrayList array_Fastest = HashParameters.Get<ArrayList>(recordInfo, "Fastest", null);
            if (array_Fastest != null)
            {
                 // Dungeon records are reset only when a Fastest list is present; otherwise the
                 // old records stay.
                 userRecords.ClearDungeonRecords();
                for (int i = 0; i < array_Fastest.Count; i++) // 每一类副本的记录
                {
                    userRecords._DungeonRecords[i]._UseTime = HashParameters.Get(array_Fastest, i, (ushort)(ushort.MaxValue));
                    // A zero time becomes ushort.MaxValue, the same value used as the default for
                    // a missing entry, so it is larger than any real recorded time.
                    if (userRecords._DungeonRecords[i]._UseTime == 0) userRecords._DungeonRecords[i]._UseTime = ushort.MaxValue;
                }
            }
        }

        private void ReadRankRewardsTime(Hashtable recordInfo)
        {
            ArrayList array_GetRPTime = HashParameters.Get<ArrayList>(recordInfo, "GetRPTime", null);
            if (array_GetRPTime == null) return;
            for (int i = 0; i < array_GetRPTime.Count; i++)
            {
                // Server entries past the local array length are dropped rather than written out
                // of bounds; the next three readers use the same guard.
                if (i >= userRecords._RankRewardTime.Length) break;
                uint time = HashParameters.Get(array_GetRPTime, i, (uint)0);
                Debug.Log("Receive rank " + ((RANK_TYPE)i) + " time: " + time);
                userRecords._RankRewardTime[i] = time;
            }
        }

        private void ReadHistoryHerosInfo(Hashtable recordInfo)
        {
            ArrayList array_HeroAtlas = HashParameters.Get<ArrayList>(recordInfo, "HeroAtlas", null);
            if (array_HeroAtlas == null) return;
            for (int i = 0; i < array_HeroAtlas.Count; i++)
            {
                if (i >= userRecords._Illustration.Length) break;
                userRecords._Illustration[i] = HashParameters.Get(array_HeroAtlas, i, (uint)0);
            }
        }

        private void ReadJoinRankInfo(Hashtable recordInfo)
        {
            ArrayList array_JionRNum = HashParameters.Get<ArrayList>(recordInfo, "JionRNum", null);
            if (array_JionRNum == null) return;
            for (int i = 0; i < array_JionRNum.Count; i++)
            {
                if (i >= userRecords._JionRNum.Length) break;
                userRecords._JionRNum[i] = HashParameters.Get(array_JionRNum, i, (byte)0);
            }
        }

        private void ReadLastJoinRankInfo(Hashtable recordInfo)
        {
            ArrayList array_LastJionRNum = HashParameters.Get<ArrayList>(recordInfo, "LastJionRNum", null);
            if (array_LastJionRNum == null) return;
            for (int i = 0; i < array_LastJionRNum.Count; i++)
            {
                if (i >= userRecords._LastJoinRNum.Length) break;
                userRecords._LastJoinRNum[i] = HashParameters.Get(array_LastJionRNum, i, (byte)0);
            }
        }

        private void ReadShopRecordInfo(Hashtable recordInfo)
        {
            // Golden hand and GFK values fall back to their current values when the keys are
            // absent from recordInfo.
            _GoldenHand._BuyCount = HashParameters.Get(recordInfo, "SilverHandNum", _GoldenHand._BuyCount);
            _GoldenHand._FirstBuyTime = HashParameters.Get(recordInfo, "SilverHandTime", _GoldenHand._FirstBuyTime);
            _Records._GFKTime = HashParameters.Get(recordInfo, "GFKTime", _Records._GFKTime);
            _Records.ParseFreeGGT(this, recordInfo);
            _Records.ParseFreeGST(this, recordInfo);
            // ReadExpInfo and ReadVIPInfo here rely on _ClientTime, which ReadCharacterInfo has
            // already set.
            ReadExpInfo(recordInfo);
            for (byte i = 0; i < _VIPCards.Length; i++)
            {
                // Creates any missing VIP slots before ReadVIPInfo, which writes into every slot
                // without a null check.
                if (_VIPCards[i] == null) _VIPCards[i] = new VIPCardItem();
            }
            ReadVIPInfo(recordInfo);
        }

        /// <summary>
        /// Loads sign-in and login reward records, then derives the number of days since the
        /// sign-in start from the login server time and sets that day's bit in _SignData.
        /// </summary>
        private void ReadLoginRecordInfo(Hashtable recordInfo)
        {
            userRecords._LandRewardID = HashParameters.Get(recordInfo, "RewardListID", userRecords._LandRewardID);
            userRecords._NewRoleDate = HashParameters.Get(recordInfo, "NewRoleDate", userRecords._NewRoleDate);
            userRecords._SignData = HashParameters.Get(recordInfo, "SignData", userRecords._SignData);
            userRecords._FirstLogin = HashParameters.Get(recordInfo, "FirstLogin", userRecords._FirstLogin);
            userRecords._FLStep = HashParameters.Get(recordInfo, "FLStep", userRecords._FLStep);
            userRecords._SignStartDate = HashParameters.Get(recordInfo, "StartDate", userRecords._SignStartDate);
            userRecords._ReSignTimes = HashParameters.Get(recordInfo, "ReSignTimes", userRecords._ReSignTimes);

            // A start date later than the login time is clamped to it, so the unsigned day
            // difference below cannot wrap to a huge value.
            if (userRecords._SignStartDate > _LoginServerTime)
            {
                userRecords._SignStartDate = _LoginServerTime;
                Debug.LogError("# Sign start date > login server time, Why this happens!");
            }
            uint currentDay = _LoginServerTime.GetDay();
            uint beginDay = userRecords._SignStartDate.GetDay();
            userRecords._SignElapsedDay = currentDay - beginDay;
            // For example, start day 100 and current day 103 give _SignElapsedDay 3 and set bit 3,
            // value 8, marking today's slot in the sign-in bits.
            userRecords._SignData |= 1U << (int)(currentDay - beginDay);
        }

        private void ReadActivityRecordInfo(Hashtable recordInfo)
        {
            ReadChargeConsume(recordInfo);
            userRecords._WeeklyGPTime = HashParameters.Get(recordInfo, "WeeklyGPTime", userRecords._WeeklyGPTime);
        }

        private void ReadPVPWinInfo(Hashtable recordInfo)
        {
            userRecords._PNWNum = HashParameters.Get(recordInfo, "PNWNum", userRecords._PNWNum);
            userRecords._PNCWNum = HashParameters.Get(recordInfo, "PNCWNum", userRecords._PNCWNum);
            userRecords._PMWNum = HashParameters.Get(recordInfo, "PMWNum", userRecords._PMWNum);
            userRecords._PMCWNum = HashParameters.Get(recordInfo, "PMCWNum", userRecords._PMCWNum);
        }

        private void ReadBountyHunterInfo(Hashtable characterInfo)
        {
            _BountyHunters.ReadBountyHunters(characterInfo);
        }

        private void ReadMoneyInfo(Hashtable characterInfo)
        {
            ArrayList moneyArray = HashParameters.Get<ArrayList>(characterInfo, "Money", null);
            if(moneyArray != null) UpdateMoney(moneyArray);
        }

        private void ReadRecordInfo(Hashtable characterInfo)
        {
            // The whole record section is skipped when RoleRecord is absent, leaving all records
            // at their current values.
            Hashtable recordInfo = HashParameters.Get<Hashtable>(characterInfo, "RoleRecord", null);
            if (recordInfo == null) return;
            ReadDungeonFastestTime(recordInfo);
            ReadRankRewardsTime(recordInfo);
            ReadHistoryHerosInfo(recordInfo);
            ReadJoinRankInfo(recordInfo);
            ReadLastJoinRankInfo(recordInfo);
            ReadShopRecordInfo(recordInfo);
            ReadLoginRecordInfo(recordInfo);
            ReadActivityRecordInfo(recordInfo);
            ReadPVPWinInfo(recordInfo);
            ReadBountyHunterInfo(recordInfo);
        }

        private void ReadSpecialEvents(Hashtable characterInfo)
        {
            // Expects exactly one entry per SPECIAL_EVENT value, in enum order, each a table with
            // the event time and count.
            ArrayList specialEventList = HashParameters.Get<ArrayList>(characterInfo, "SpecilEvents", null);
            if (specialEventList == null) return;
            GeneralUtils.Assert(specialEventList.Count == (int)SPECIAL_EVENT.MAX);
            for (int i = 0; i < (int)SPECIAL_EVENT.MAX; i++)
            {
                Hashtable info = HashParameters.Get<Hashtable>(specialEventList, i, null);
                GeneralUtils.Assert(null != info);
                SpecialEvent e = specialEvents[i];
                if (e == null)
                {
                    e = new SpecialEvent();
                    specialEvents[i] = e;
                }

                uint eventTime = HashParameters.Get(info, "dwEventTime", (uint)0);
                e._EventCount = HashParameters.Get(info, "dwEventNum", 0);
                // Remaining time is the refresh interval minus the time since the last event. With
                // interval 3600, _ClientTime 10000 and dwEventTime 9000, 2600 remains; once more
                // than the interval has passed the result is not positive, so RegisterSpecialEvent
                // stores it without starting a timer.
                e._EventTime = (int)(SpecialEvent.GetRefreshInterval((SPECIAL_EVENT)i) - (_ClientTime - eventTime));
                RegisterSpecialEvent((SPECIAL_EVENT)i, e._EventTime);
            }
        }

        /// <summary>
        /// Copies one value per special event in enum order; the assert expects exactly
        /// SPECIAL_EVENT.MAX entries.
        /// </summary>
        private void ReadOneShotItems(Hashtable characterInfo)
        {
            ArrayList RAddType = HashParameters.Get<ArrayList>(characterInfo, "RAddType", null);
            if (RAddType == null) return;
            GeneralUtils.Assert(RAddType.Count == (int)SPECIAL_EVENT.MAX);
            for (int i = 0; i < RAddType.Count; i++)
            {
                _RandomOneShotItems[i] = HashParameters.Get(RAddType, i, (uint)0);
            }
        }
        #endregion
    }
}
