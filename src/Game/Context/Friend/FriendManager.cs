/*
 * Keeps the client-side social and leaderboard state for the player: the user's own data, the
 * current PVP opponent, the friend list, and paged world and friend rank tables for each
 * RANK_TYPE. Friend list, suggestion and invitation requests go through
 * DataCommunicationManager.SendGetInfo, each with its own time throttle, and their responses are
 * handed to userData for parsing. Rank pages are fetched lazily by a 1-based start rank. A
 * per-page BitArray flag is set before sending, so a page is requested once until
 * ClearPageRequested resets all flags. UpdateRankDirtyFlags triggers that reset and also marks the
 * user's own rank for refresh. Hero and team lookups delegate to userData and enemyData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Item;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using System.Linq;

namespace Game.Context.Friend
{
    /// <summary>
    /// Global singleton. Other code in this document reaches it through
    /// GlobalMonoSingleton&lt;FriendManager&gt;._Get; for example, PlayerData reads
    /// userData._ClientTime from it.
    /// </summary>
    public sealed class FriendManager : GlobalMonoSingleton<FriendManager>
    {
        #region user data
        /// <summary>
        /// Opponent loaded by SetPVPTarget; the enemy slot lookups read its battle team.
        /// </summary>
        public EnemyData enemyData;
        /// <summary>
        /// The logged-in user, created in OnAwake and refilled by AddPlayer(..., true). Its
        /// _ClientTime is the clock for every request throttle and for the friend cooldowns.
        /// </summary>
        public UserData userData;
        #endregion

        #region friend data
        /// <summary>
        /// Kept in step with friendMaps by AddFriend and DeleteGameFriend; its order is whatever
        /// SortGameFriends last applied.
        /// </summary>
        List<PlayerData> friendList = new List<PlayerData>();		//直接维护在游戏里的好友		
        List<PlayerData> platformFriendList = new List<PlayerData>();		//平台上的好友，要看特殊处理

        /// <summary>
        /// Account string to PlayerData, mirroring friendList; used for duplicate checks in
        /// AddFriend and for lookups in FindFriend and DeleteGameFriend.
        /// </summary>
        Hashtable friendMaps = new Hashtable();
        #endregion

        #region friend request
        /// <summary>
        /// Client time of the last successful friend-list response. uint.MaxValue means never
        /// fetched, which lets the next request through regardless of interval.
        /// </summary>
        uint lastRequestGameFriendsTime;
        #endregion
         
        #region friend suggestion request
        /// <summary>
        /// Same role as lastRequestGameFriendsTime, for the suggestion list.
        /// </summary>
        uint lastRequestGameSuggestionTime;
        #endregion

        #region friend invitation request
        /// <summary>
        /// Same role as lastRequestGameFriendsTime, for the invitation list.
        /// </summary>
        uint lastRequestGameInvitationTime;
        #endregion

        #region rank data

        // worldRankDatas[rankType] is a pages list of each rank type,
        // like rank pages of endless mode, rank pages of boss, etc.
        // The key of the SortedDictionary represents the page index.
        // The index starts from 0, and rank i belongs to page index 0 if 
        // i belongs to [0, 49], rank i belongs to page index 1 if 
        // i belongs to [50, 99], goes like this.
        SortedDictionary<int, PagedRankDataList>[] worldRankDatas
            = new SortedDictionary<int, PagedRankDataList>[(int)RANK_TYPE.MAX];
        /// <summary>
        /// Same page layout as worldRankDatas, holding the friend-only boards.
        /// </summary>
        SortedDictionary<int, PagedRankDataList>[] friendRankDatas
            = new SortedDictionary<int, PagedRankDataList>[(int)RANK_TYPE.MAX];
        
        // Preassumes it is enough mem of the bit array.
        BitArray[] worldRankPageBits = new BitArray[(int)RANK_TYPE.MAX];
        /// <summary>
        /// One bit per page index, set when a page request is sent and cleared only by
        /// ClearPageRequested, for the world and friend boards respectively.
        /// </summary>
        BitArray[] friendRankPageBits = new BitArray[(int)RANK_TYPE.MAX];
        /// <summary>
        /// Number of page flags per board. A page index of 8192 or more makes BitArray.Get or Set
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        static int DEFAULT_PAGES_COUNT = 8192;

        /// <summary>
        /// Own rank and percentile per RANK_TYPE. The objects are created by InitRankList and
        /// updated in place by CheckMyRankData, so references returned by GetMyRankData see later
        /// updates.
        /// </summary>
        MyRankData[] myRankData = new MyRankData[(int)RANK_TYPE.MAX];
        /// <summary>
        /// While true, CheckMyRankData asks the server for the user's positions. It is set by
        /// InitRankList and UpdateRankDirtyFlags, and cleared after a response that carries data.
        /// </summary>
        bool checkMyRankDirty = false;

        #endregion

        #region No friend system, have no idea how to remove these

        /// <summary>
        /// The rank tables exist from construction. OnAwake calls InitRankList again, which
        /// replaces them with empty ones and discards anything stored in between.
        /// </summary>
        public FriendManager()
        {
            InitRankList();
        }

        #endregion

        #region player data

        /// <summary>
        /// Number of friends in friendList, which is the valid upper bound for GetGameFriend.
        /// </summary>
        public int _GameFriendsCount
        {
            get
            {
                return friendList.Count;
            }
        }

        /// <summary>
        /// userData is created before TickPerSecond is started, since the coroutine calls it every
        /// second. The three uint.MaxValue sentinels let the first request of each kind go through.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            enemyData = new EnemyData();
            userData = new UserData();
            userData.Initialize();

            lastRequestGameFriendsTime = uint.MaxValue;
            lastRequestGameSuggestionTime = uint.MaxValue;
            lastRequestGameInvitationTime = uint.MaxValue;

            StartCoroutine(TickPerSecond());
            InitRankList();
        }

        protected override void OnDelete()
        {
            userData.Deinitialize();

            base.OnDelete();
        }

        /// <summary>
        /// Advances each friend's cooldown timers once per frame via PlayerData.Update.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();

            for (int i = 0; i < friendList.Count; ++i)
            {
                friendList[i].Update();
            }
        }

        /// <summary>
        /// Sends FRIEND_LIST unless the last success is less than interval units of
        /// userData._ClientTime old; the FRIEND tutorial step always bypasses the throttle.
        /// Example: last success at 100, now 130, interval 60 gives 30 &lt; 60, so nothing is sent
        /// and onFinished runs at once. The default interval of 0 never throttles. The timestamp is
        /// set only in the success callback, so calls made while a request is pending each send
        /// again.
        /// </summary>
        public void RequestGameFriends(System.Action onFinished, int interval = 0)
        {
            if (lastRequestGameFriendsTime == uint.MaxValue
                || (userData._ClientTime - lastRequestGameFriendsTime >= interval)
                || TSingleton<CoreContext>._Get._TutorialId==TUTORIAL_ID.FRIEND)
            {
                TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
                    "infoType", (int)GET_INFO_TYPE.FRIEND_LIST,
                    "onSuccess",
                    (System.Action<Hashtable>)(
                        (message) =>
                        {
                            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
                            GlobalMonoSingleton<FriendManager>._Get.userData.ReadFriendsInfo(data);

                            lastRequestGameFriendsTime = userData._ClientTime;

                            GeneralUtils.Invoke(ref onFinished, true);
                        }
                        )
                        ));
            }
            else
            {
                GeneralUtils.Invoke(ref onFinished, true);
            }
        }

        /// <summary>
        /// Same throttle pattern as RequestGameFriends, with its own timestamp, for the
        /// RECOMMEND_FRIEND list.
        /// </summary>
        public void RequestGameFriendsSuggestion(System.Action onFinished, int interval = 0)
        {
            if (lastRequestGameSuggestionTime == uint.MaxValue
                || (userData._ClientTime - lastRequestGameSuggestionTime >= interval)
                || TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.FRIEND)
            {
                TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
                    "infoType", (int)GET_INFO_TYPE.RECOMMEND_FRIEND,
                    "onSuccess",
                    (System.Action<Hashtable>)(
                        (message) =>
                        {
                            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
                            GlobalMonoSingleton<FriendManager>._Get.userData.ReadFriendsSuggestionInfo(data);

                            lastRequestGameSuggestionTime = userData._ClientTime;

                            GeneralUtils.Invoke(ref onFinished, true);
                        }
                        )
                        ));
            }
            else
            {
                GeneralUtils.Invoke(ref onFinished, true);
            }
        }

        /// <summary>
        /// Same throttle pattern for FRIENDINVITE_LIST, whose response is parsed by
        /// userData.ReadFriendsRequestInfo.
        /// </summary>
        public void RequestGameFriendsInvitation(System.Action onFinished, int interval = 0)
        {
            if (lastRequestGameInvitationTime == uint.MaxValue
                || (userData._ClientTime - lastRequestGameInvitationTime >= interval)
                || TSingleton<CoreContext>._Get._TutorialId==TUTORIAL_ID.FRIEND)
            {
                TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
                    "infoType", (int)GET_INFO_TYPE.FRIENDINVITE_LIST,
                    "onSuccess",
                    (System.Action<Hashtable>)(
                        (message) =>
                        {
                            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
                            GlobalMonoSingleton<FriendManager>._Get.userData.ReadFriendsRequestInfo(data);

                            lastRequestGameInvitationTime = userData._ClientTime;

                            GeneralUtils.Invoke(ref onFinished, true);
                        }
                        )
                        ));
            }
            else
            {
                GeneralUtils.Invoke(ref onFinished, true);
            }
        }

        /// <summary>
        /// The index is only asserted against the count; bound loops with _GameFriendsCount.
        /// </summary>
        public PlayerData GetGameFriend(int i)
        {
            GeneralUtils.Assert(i < friendList.Count);
            return friendList[i];
        }

        public void SortGameFriends(System.Comparison<PlayerData> sortFunc)
        {
            friendList.Sort(sortFunc);
        }

        /// <summary>
        /// string.Compare without options compares culture-sensitively, so the resulting order can
        /// differ between device locales.
        /// </summary>
        public static int SortGameFriendsByName(PlayerData a, PlayerData b)
        {
            return string.Compare(a.roleName, b.roleName);
        }

        /// <summary>
        /// Puts older logins first; a tie returns 1.
        /// </summary>
        public static int SortGameFriendsByLastLoginTime(PlayerData a, PlayerData b)
        {
            if (a._LastLoginTime < b._LastLoginTime)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Removes the friend by account from both friendMaps and friendList, and clears _IsFriend
        /// on the object. A reference still held elsewhere therefore fails IsMyFriend afterwards.
        /// An unknown account does nothing.
        /// </summary>
        public void DeleteGameFriend(string account)
        {
            PlayerData friend = null;
            if (friendMaps.ContainsKey(account))
            {
                friend = friendMaps[account] as PlayerData;
                friendMaps.Remove(account);
            }

            if (friend != null)
            {
                friend._IsFriend = false;
                friendList.Remove(friend);
            }
        }

        /// <summary>
        /// Duplicates by account are ignored, keeping the first PlayerData. A new friend is flagged
        /// _IsFriend and added to both the map and the list.
        /// </summary>
        public void AddFriend(PlayerData friend)
        {
            if (friendMaps.ContainsKey(friend.account))
            {
                return;
            }
            friend._IsFriend = true;

            friendMaps.Add(friend.account, friend); 
            friendList.Add(friend);
        }

        public PlayerData FindFriend(string account)
        {
            if (friendMaps.ContainsKey(account))
                return friendMaps[account] as PlayerData;
            else
                return null;
        }

        /// <summary>
        /// Characters that are not PlayerData are never friends. The _IsFriend flag is a shortcut;
        /// without it, the account check decides.
        /// </summary>
        public bool IsMyFriend(CharacterData characterData)
        {
            if (characterData == null)
                return false;

            PlayerData playerData = characterData as PlayerData;

            if (playerData != null)
            {
                if (playerData._IsFriend)
                    return true;
                return IsMyFriend(playerData.account);
            }
            return false;
        }

        /// <summary>
        /// Treats the user's own account as a friend, then scans friendList linearly rather than
        /// using friendMaps.
        /// </summary>
        public bool IsMyFriend(string account)
        {
            if (GeneralUtils.IsStringEqual(account, userData.account))
                return true;
            for (int i = 0; i < friendList.Count; i++)
            {
                if (GeneralUtils.IsStringEqual(account, friendList[i].account))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a copy, so callers can iterate it while friends are added or removed.
        /// </summary>
        public PlayerData[] GetFriendList()
        {
            return friendList.ToArray();
        }

        /// <summary>
        /// Runs for the lifetime of the component and calls userData.TickPerSecond about once per
        /// second of scaled time, since WaitForSeconds follows Time.timeScale.
        /// </summary>
        IEnumerator TickPerSecond()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);

                userData.TickPerSecond();
            }
        }



        /// <summary>
        /// Reads the provider byte from "plat", which is 0 when absent, builds the player object
        /// for it, and lets that object parse the rest of the hashtable.
        /// </summary>
        public PlatformPlayerData ReadPlayerData(Hashtable playerInfo)
        {
            PLATFORM_PROVIDER platformProvider = (PLATFORM_PROVIDER)HashParameters.Get<byte>(playerInfo, "plat", (byte)0);
            PlatformPlayerData playerData = CreatePlatformPlayerData(platformProvider);
            playerData._Platform = platformProvider;
            playerData.ReadInfo(playerInfo);
            return playerData;
        }

        /// <summary>
        /// Returns PlatformPlayerData_Internal for every provider value.
        /// </summary>
        PlatformPlayerData CreatePlatformPlayerData(PLATFORM_PROVIDER platform)
        {
			return new PlatformPlayerData_Internal();
		}


        #endregion

        #region rank data

        /// <summary>
        /// Has effect only when GeneralUtils.IsTheTopOfTheHour accepts the current client time with
        /// the 120u argument. Then the user's rank is marked stale and every page flag is cleared,
        /// so the next Check calls refetch. Cached page rows are kept until a refetch overwrites
        /// them.
        /// </summary>
        public void UpdateRankDirtyFlags()
        {
            if (GeneralUtils.IsTheTopOfTheHour(
                    GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime,
                    120u))
            {
                checkMyRankDirty = true;
                ClearPageRequested();
            }
        }

        /// <summary>
        /// 获取自己的排行数据
        /// </summary>
        /// <param name="rankType"></param>
        /// <returns></returns>
        public MyRankData GetMyRankData(RANK_TYPE rankType)
        {
            // No range check here; rankType must be below RANK_TYPE.MAX or the array access
            // throws.
            return myRankData[(int)rankType];
        }

        /// <summary>
        /// 检查指定pageIndex是否已被请求数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="rankType"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool IsPageRequested(int pageIndex,
            RANK_TYPE rankType,
            RANK_CATEGORY category)
        {
            BitArray requestFlagArray = GetRequestFlagsArray(rankType, category);
            return requestFlagArray.Get(pageIndex);
        }

        /// <summary>
        /// 获取特定rank下的rank数据
        /// </summary>
        /// <param name="index"></param>
        /// <param name="rankType"></param>
        /// <param name="rankCategory"></param>
        /// <returns></returns>
        public BaseRankData GetRankData(int index, RANK_TYPE rankType, RANK_CATEGORY rankCategory)
        {
            // Splits a 0-based overall index into page and slot. With 50 rows per page, index 137
            // gives page 2, slot 37. GetRankList creates an empty page if none is stored, so
            // reading an unloaded page fails the assert rather than returning null.
            int pageIndex = index / Constant._Max_Rank_PerPage;
            int rankIndex = index % Constant._Max_Rank_PerPage;
            List<BaseRankData> rankList = GetRankList(pageIndex, rankType, rankCategory);
            GeneralUtils.Assert(rankIndex < rankList.Count);
            return rankList[rankIndex];
        }

        /// <summary>
        /// 获取特定排行榜的排名数量
        /// </summary>
        /// <param name="rankType"></param>
        /// <param name="rankCategory"></param>
        /// <returns></returns>
        public int GetRankDataCount(RANK_TYPE rankType, RANK_CATEGORY rankCategory)
        {
            GeneralUtils.Assert((int)rankType >= 0 && (int)rankType < (int)RANK_TYPE.MAX);
            PagedRankDataList lastPagedRankDataList = null;
            var pageList = (rankCategory == RANK_CATEGORY.WORLD
                ? worldRankDatas[(int)rankType]
                : friendRankDatas[(int)rankType]);
            int rankCount = 0;
            if (pageList.Count > 0)
            {
                // pageList is a SortedDictionary, so Last() yields the highest page index.
                var lastElem = pageList.Last();
                lastPagedRankDataList = lastElem.Value;
                rankCount = lastPagedRankDataList != null ? lastPagedRankDataList.rankDataList.Count : 0;
                // The count is the highest page's key times the page size plus its row count. With
                // 50 per page, pages 0 and 2 stored and 17 rows on page 2, this gives 2*50+17 =
                // 117, even if page 1 was never loaded. A page created by GetRankList but not yet
                // answered adds 0 rows.
                rankCount += lastElem.Key * Constant._Max_Rank_PerPage;
            }
            return rankCount;
        }

        /// <summary>
        /// Asks for RANK_MYPOS only while checkMyRankDirty is set; otherwise the callback runs at
        /// once and the cached values stay.
        /// </summary>
        public void CheckMyRankData(System.Action onCheckFinished)
        {
            if (checkMyRankDirty)
            {
                TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
                    "infoType", (int)GET_INFO_TYPE.RANK_MYPOS, 
                    "onSuccess",
                    (System.Action<Hashtable>)(
                        (message) =>
                        {
                            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
                            if (null != data)
                            {
                                // The dirty flag is cleared only when the response carries data. A
                                // response without data leaves it set, so the next call asks
                                // again, but onCheckFinished is still invoked.
                                checkMyRankDirty = false;
                                ArrayList arrRanks =
                                    HashParameters.Get<ArrayList>(data, "MyPostion");
                                ArrayList arrRankPercents =
                                    HashParameters.Get<ArrayList>(data, "MyPecentPos");
                                GeneralUtils.Assert(null != arrRanks);
                                GeneralUtils.Assert(null != arrRankPercents);
                                GeneralUtils.Assert(arrRanks.Count==(int)RANK_TYPE.MAX);

                                // Array position i maps to RANK_TYPE i, and the existing
                                // MyRankData objects are updated in place. Missing entries fall
                                // back to 0.
                                for (int i = 0; i < arrRanks.Count; ++i)
                                {
                                    MyRankData rankData = myRankData[i];
                                    rankData.rank =
                                        HashParameters.Get<uint>(arrRanks, i, 0u);
                                    rankData.rankPercent =
                                        HashParameters.Get<ushort>(arrRankPercents, i, 0);
                                }
                            }
                            GeneralUtils.Invoke(ref onCheckFinished, true);
                        }
                        )));
            }
            else
            {
                GeneralUtils.Invoke(ref onCheckFinished, true);
            }
        }

        /// <summary>
        /// Fetches page 0 (start rank 1) only if it has not been requested since the last
        /// ClearPageRequested; otherwise it reports 0 new rows.
        /// </summary>
        public void InitialCheckRankList(RANK_TYPE rankType, RANK_CATEGORY rankCategory, System.Action<int> onCheckFinished)
        {
            if (!IsPageRequested(0, rankType, rankCategory))
            {
                CheckRankList(rankType, rankCategory, onCheckFinished);
            }
            else
            {
                GeneralUtils.Invoke(onCheckFinished, 0, false);
            }
        }

        /// <summary>
        /// Starts at rank 1, that is page 0. The inner overload still skips the page if its flag is
        /// already set.
        /// </summary>
        public void CheckRankList(RANK_TYPE rankType, RANK_CATEGORY rankCategory, System.Action<int> onCheckFinished)
        {
            CheckRankList(rankType, rankCategory, 1, onCheckFinished);
        }

        public void CheckMyNearRankList(RANK_TYPE rankType, RANK_CATEGORY rankCategory, System.Action<int> onCheckFinished)
        {
            MyRankData myRankData = 
                GlobalMonoSingleton<FriendManager>._Get.GetMyRankData(rankType);
            // A rank within the first page, or rank 0, leaves nothing beyond page 0 to fetch.
            if (myRankData.rank <= Constant._Max_Rank_PerPage)
            {
                GeneralUtils.Invoke(onCheckFinished, 0, false);
            }
            else
            {
                // Ranks are 1-based. With 50 per page, rank 137 gives page 136/50 = 2 and
                // checkStart 101, the first rank on that page.
                int myRankPage = (int)((myRankData.rank - 1) / Constant._Max_Rank_PerPage);
                int checkStart = myRankPage * Constant._Max_Rank_PerPage + 1;
                CheckRankList(rankType, rankCategory, checkStart, (extendCount) =>
                    {
                        // Pads the reported count by one page size for each earlier page not yet
                        // requested; if pages 0 and 1 are unrequested, 100 is added to the rows
                        // received. This also runs when the target page was already requested and
                        // CheckRankList reported 0.
                        for (int i = myRankPage - 1; i >= 0; --i)
                        {
                            if (!IsPageRequested(i, rankType, rankCategory))
                                extendCount += Constant._Max_Rank_PerPage;
                        } 
                        GeneralUtils.Invoke(onCheckFinished, extendCount, false);
                    });
            }
        }

        /// <summary>
        /// checkStart is a 1-based rank, and (checkStart - 1) / page size picks its page. For
        /// example, rank 51 maps to page 1 with 50 per page.
        /// </summary>
        public void CheckRankList(RANK_TYPE rankType, RANK_CATEGORY rankCategory, int checkStart, System.Action<int> onCheckFinished)
        {
            int pageIndex = (checkStart - 1) / Constant._Max_Rank_PerPage;
            // The page list is fetched, and created if absent, before sending. The response
            // callback therefore fills the same list object that GetRankList returns later.
            List<BaseRankData> rankList = GetRankList(pageIndex, rankType, rankCategory);
            if (!IsPageRequested(pageIndex, rankType, rankCategory))
            {
                // At runtime, we may request then wait for the response for a period of time,
                // at this time data should be locked to avoid requesting again.
                SetPageRequested(pageIndex, rankType, rankCategory, true);
                GET_INFO_TYPE infoType = GET_INFO_TYPE.MAX;
                switch (rankType)
                {
                    case RANK_TYPE.ENDLESS:
                        infoType = (rankCategory == RANK_CATEGORY.WORLD
                            ? GET_INFO_TYPE.RANK_ENDLESS
                            : GET_INFO_TYPE.RANK_ENDLESS_FRIEND);
                        break;
                    case RANK_TYPE.PVP_NEW:
                        infoType = (rankCategory == RANK_CATEGORY.WORLD
                            ? GET_INFO_TYPE.RANK_PVPNEW
                            : GET_INFO_TYPE.RANK_PVPNEW_FRIEND);
                        break;
                    case RANK_TYPE.PVP_MASTER:
                        infoType = (rankCategory == RANK_CATEGORY.WORLD
                            ? GET_INFO_TYPE.RANK_PVPMASTER
                            : GET_INFO_TYPE.RANK_PVPMASTER_FRIEND);
                        break;
                    case RANK_TYPE.BOSS:
                        infoType = (rankCategory == RANK_CATEGORY.WORLD
                            ? GET_INFO_TYPE.RANK_WORLDBOSS
                            : GET_INFO_TYPE.RANK_WORLDBOSS_FRIEND);
                        break;
                    default:
                        break;
                }

                GeneralUtils.Assert(infoType != GET_INFO_TYPE.MAX);

                TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
                    "infoType",
                    (int)infoType,
                    "param",
                    checkStart,
                    "onSuccess",
                    (System.Action<Hashtable>)(
                        (message) =>
                        {
                            // UpdateRankList replaces this page's rows and returns how many it
                            // kept, which becomes the callback count.
                            int extendCount = UpdateRankList(
                                checkStart,
                                rankList,
                                message,
                                rankType,
                                rankCategory
                                );
                            GeneralUtils.Invoke(onCheckFinished, extendCount, false);
                        }
                        )));
            }
            else
            {
                GeneralUtils.Invoke(onCheckFinished, 0, false);
            }
        }

        /// <summary>
        /// Allocates empty page tables, page flags and own-rank records for every RANK_TYPE, then
        /// marks the user's rank for refresh. Calling it again replaces all of them.
        /// </summary>
        private void InitRankList()
        {
            for (int i = 0; i < (int)RANK_TYPE.MAX; ++i)
            {
                worldRankDatas[i] = new SortedDictionary<int, PagedRankDataList>();
                friendRankDatas[i] = new SortedDictionary<int, PagedRankDataList>();
                worldRankPageBits[i] = new BitArray(DEFAULT_PAGES_COUNT);
                friendRankPageBits[i] = new BitArray(DEFAULT_PAGES_COUNT);
                myRankData[i] = new MyRankData();
            }
            checkMyRankDirty = true;
            ClearPageRequested();
        }

        /// <summary>
        /// Lazily inserts an empty page so callers always receive a list. This also makes the page
        /// count in GetRankDataCount.
        /// </summary>
        private List<BaseRankData> GetRankList(int pageIndex, RANK_TYPE rankType, RANK_CATEGORY rankCategory)
        {
            GeneralUtils.Assert((int)rankType >= 0 && (int)rankType < (int)RANK_TYPE.MAX);
            PagedRankDataList rankDataList = null;
            var rankDatas = (rankCategory == RANK_CATEGORY.WORLD
                ? worldRankDatas[(int)rankType] : friendRankDatas[(int)rankType]);
            rankDatas.TryGetValue(pageIndex, out rankDataList);
            if (null == rankDataList)
            {
                rankDataList = new PagedRankDataList();
                rankDatas.Add(pageIndex, rankDataList);
            }
            return rankDataList.rankDataList;
        }

        /// <summary>
        /// Only WORLD and FRIEND have flag arrays; any other category fails the assert and returns
        /// null.
        /// </summary>
        private BitArray GetRequestFlagsArray(RANK_TYPE rankType, RANK_CATEGORY category)
        {
            BitArray flagsArray = null;
            switch (category)
            {
                case RANK_CATEGORY.WORLD:
                    flagsArray = worldRankPageBits[(int)rankType];
                    break;
                case RANK_CATEGORY.FRIEND:
                    flagsArray = friendRankPageBits[(int)rankType];
                    break;
            }
            GeneralUtils.Assert(null != flagsArray);
            return flagsArray;
        }

        /// <summary>
        /// Resets every flag of every rank type and category; the stored page rows are left alone.
        /// </summary>
        private void ClearPageRequested()
        {
            for (int i = 0; i < (int)RANK_TYPE.MAX; ++i)
            {
                for (int j = 0; j < (int)RANK_CATEGORY.MAX; ++j)
                {
                    BitArray requestFlagArray = 
                        GetRequestFlagsArray((RANK_TYPE)i, (RANK_CATEGORY)j);
                    requestFlagArray.SetAll(false);
                }
            }
        }

        private void SetPageRequested(int pageIndex,
            RANK_TYPE rankType,
            RANK_CATEGORY category, bool requested)
        {
            BitArray flagArray = GetRequestFlagsArray(rankType, category);
            flagArray.Set(pageIndex, requested);
        }

        private int UpdateRankList(
            int checkStart,
            List<BaseRankData> rankDataList, 
            Hashtable message,
            RANK_TYPE rankType,
            RANK_CATEGORY rankCategory)
        {
            // Returns 0 and leaves the page untouched when the response lacks data. Once data
            // exists, the page is emptied first, so a missing PlayerList leaves it empty.
            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
            if (data == null)
                return 0;

            //清空rank列表
            rankDataList.Clear();

            ArrayList arrRank = HashParameters.Get<ArrayList>(data, "PlayerList");
            if (arrRank == null)
                return 0;

            for (int i = 0; i < arrRank.Count; i++)
            {
                BaseRankData rankData = new BaseRankData();

                Hashtable table = HashParameters.Get<Hashtable>(arrRank, i);
                GeneralUtils.Assert(null != table);

                // Rows from the friend board are flagged as friends. Missing fields default to an
                // empty string or 0.
                rankData.isMyFriend = (rankCategory == RANK_CATEGORY.FRIEND);
                rankData.account = HashParameters.Get<string>(table, "Account", string.Empty);
                rankData.name = HashParameters.Get<string>(table, "Name", string.Empty);
                rankData.score = HashParameters.Get<uint>(table, "Point", 0);
                rankData.rank = HashParameters.Get<uint>(table, "Postion", 0);

                rankDataList.Add(rankData);

            }

            // Trims at most one extra row and keeps the user's own entry. With 50 per page and 51
            // rows where the user is last (index 50), index 49 is removed; otherwise the last row
            // goes. Only one row is removed even if more arrived.
            if (rankDataList.Count > Constant._Max_Rank_PerPage)
            {
                Debug.LogWarning("#Received rank data count exceeds the max rank per page, it must be from friend rank");
                int myRankDataIndex = rankDataList.FindIndex(
                    (rankData) =>
                    {
                        return rankData.account == userData.account;
                    });
                if (myRankDataIndex == rankDataList.Count - 1)
                {
                    rankDataList.RemoveAt(rankDataList.Count - 2);
                }
                else
                {
                    rankDataList.RemoveAt(rankDataList.Count - 1);
                }
            }
            // Friend rows are reordered by ascending rank.
            if (rankCategory == RANK_CATEGORY.FRIEND)
            {
                rankDataList.Sort(SortByRank);
            }
            return rankDataList.Count;
        }

        /// <summary>
        /// Ascending by rank; a tie returns 1.
        /// </summary>
        private int SortByRank(BaseRankData a, BaseRankData b)
        {
            return (a.rank < b.rank ? -1 : 1);
        }

        #endregion

        #region my heros

        public void AddPlayer(Hashtable playerInfo)
        {
            AddPlayer(playerInfo, false);
        }

        /// <summary>
        /// When isMyData is true, the user's own data is replaced: userData is cleared, then heroes
        /// are read before the character info. Otherwise a fresh PlayerData goes to AddFriend,
        /// which drops it if the account is already known.
        /// </summary>
        public void AddPlayer(Hashtable playerInfo, bool isMyData)
        {
            if(isMyData)
            {
                userData.Clear();
                userData.ReadOwnedHerosInfo(playerInfo);
                userData.ReadCharacterInfo(playerInfo);
            }
            else
            {
                PlayerData playerData = new PlayerData();
                playerData.ReadCharacterInfo(playerInfo);

                AddFriend(playerData);
            }
        }

        /// <summary>
        /// Loads the opponent, then gives each PVP bonus slot a random value. Random.Range with int
        /// arguments excludes the upper bound, so the cast values are 0, 1 or 2.
        /// </summary>
        public void SetPVPTarget(Hashtable playerInfo)
        {
            enemyData.Clear();
			enemyData.ReadCharacterInfo(playerInfo);
			
            for (int i = 0; i < enemyData._PVPBonus.Length; i++)
            {
                enemyData._PVPBonus[i] = (PVP_BONUS_TYPE)(Random.Range(0, 3));
            }
        }

        /// <summary>
        /// Returns the hero's 0-based position in the battle team, or _Invalid_Heros_Slot when
        /// absent. The BySlotIndex methods below take a 1-based slot instead.
        /// </summary>
        public int GetMyCharactersSlot(uint uniqueID)
        {
            for (int i = 0; i < userData._MyTeams._BattleTeam.Count; i++)
            {
                if (userData._MyTeams._BattleTeam.GetTeamMember(i) == uniqueID)
                    return i;
            }

            return Constant._Invalid_Heros_Slot;
        }


        public void GetMyCharacters(List<HeroDataBase> characters)
        {
            userData._MyHeros.CopyCharacters(characters);
        }

        /// <summary>
        /// Resolves a 1-based slot to the hero's RolePID, falling back to 1 when the slot has no
        /// known hero.
        /// </summary>
        public uint GetMyCharacterBySlotIndex(int slotIndex)
        {
            HeroDataBase heroData = GetMyCharacterDataBySlotIndex(slotIndex);
            if (heroData == null)
                return 1;
            return heroData._ActorData.RolePID;
        }

        public uint GetEnemyCharacterBySlotIndex(int slotIndex)
        {
            HeroDataBase heroData = GetEnemyCharacterDataBySlotIndex(slotIndex);
            if (heroData == null)
                return 1;
            return heroData._ActorData.RolePID;
        }

        public HeroDataBase GetMyCharacterData(uint heroUniqueId)
        {
            return userData._MyHeros.GetCharacter(heroUniqueId);
        }

        public HeroDataBase GetEnemyCharacterData(uint heroUniqueId)
        {
            return enemyData._MyHeros.GetCharacter(heroUniqueId);
        }

        /// <summary>
        /// slotIndex is 1-based: slot 1 reads team member 0.
        /// </summary>
        public HeroDataBase GetMyCharacterDataBySlotIndex(int slotIndex)
        {
            return GetMyCharacterData(userData._MyTeams._BattleTeam.GetTeamMember(slotIndex - 1));
        }

        public HeroDataBase GetEnemyCharacterDataBySlotIndex(int slotIndex)
        {
            return GetEnemyCharacterData(enemyData._MyTeams._BattleTeam.GetTeamMember(slotIndex - 1));
        }

        public bool ExistCharacter(uint heroUniqueId)
        {
            return userData._MyHeros.ContainsCharacter(heroUniqueId);
        }


        /// <summary>
        /// An unknown hero id is ignored.
        /// </summary>
        public void SetCharacterExp(uint heroUniqueId, uint exp)
        {
            HeroDataBase heroData = userData._MyHeros.GetCharacter(heroUniqueId);
            if (heroData != null)
            {
                heroData._Exp = exp;
            }
        }

        public void RemoveMyCharacter(uint heroUniqueId)
        {
            userData._MyHeros.RemoveCharacter(heroUniqueId);
        }

        #endregion


        /// <summary>
        /// Ignores responses without data. The current app version is stored as
        /// GlobalConfigs._PrevVersion before the user's own data is loaded through AddPlayer(data,
        /// true).
        /// </summary>
        public void OnUserLogin(Hashtable message)
        {
            Hashtable data = HashParameters.Get<Hashtable>(message, "data");
            if (data == null)
                return;

            GlobalConfigs._PrevVersion =
                GlobalMonoSingleton<AppManager>._Get.GetAppVersion();

            AddPlayer(data, true);
        }
    }

}
