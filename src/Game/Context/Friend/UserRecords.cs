namespace Game.Context.Friend
{
    using System.Collections;
    using Game.Extension.Utils;

    /// <summary>
    /// The player's records kept by the server: sign-in, first-login rewards, the shop's free
    /// items, activities, PVP counters, join counts, dungeon best times and the collection. Times
    /// are server seconds, compared against UserData._ClientTime.
    /// </summary>
    public class UserRecords
    {
        /// <summary>
        /// Hero ids below this have collection bits; each hero takes ILLUSTRATION_ITEM.MAX bits.
        /// </summary>
        public const int MAX_ILLUSTRATION_HEROS = 1024;

        // Sign-in: bit (day - 1) of _SignData is set once that day of the month is signed.
        public uint _SignData;
        public uint _SignStartDate;
        public uint _SignElapsedDay;
        public byte _ReSignTimes;
        public bool _FirstLogin;
        // First-login rewards: bit 1 and bit 2 are the two steps received.
        public byte _FLStep;
        public int _LandRewardID;
        public uint _NewRoleDate;

        // Shop: last free draw of goods 2 and 3, goods 3 draws today, last free raids key.
        public uint _FreeGGT;
        public uint _FreeGST;
        public byte _BuyGSNum;
        public uint _GFKTime;
        public uint _WeeklyGPTime;

        // PVP wins and win streaks, for the new (N) and master (M) fields.
        public byte _PNWNum;
        public byte _PMWNum;
        public byte _PNCWNum;
        public byte _PMCWNum;
        // Indexed by RANK_TYPE: joins this period, joins last period, next rank reward time.
        public byte[] _JionRNum = new byte[(int)RANK_TYPE.MAX];
        public byte[] _LastJoinRNum = new byte[(int)RANK_TYPE.MAX];
        public uint[] _RankRewardTime = new uint[(int)RANK_TYPE.MAX];

        // Activities: charge and consume totals and the reward steps received (bits).
        public uint _ChargeCount;
        public uint _ConsumeCount;
        public uint _CPrizeStep;
        public uint _RPrizeStep;

        /// <summary>
        /// Indexed by level id; ushort.MaxValue is no record.
        /// </summary>
        public DungeonRecord[] _DungeonRecords = new DungeonRecord[Constant._Max_DungeonID + 1];
        public uint[] _Illustration = new uint[MAX_ILLUSTRATION_HEROS * (int)ILLUSTRATION_ITEM.MAX / 32];

        private uint validatedDay;
        private bool shopItemsFree;

        public UserRecords()
        {
            ClearDungeonRecords();
        }

        public void Clear()
        {
            _SignData = 0;
            _SignStartDate = 0;
            _SignElapsedDay = 0;
            _ReSignTimes = 0;
            _FirstLogin = false;
            _FLStep = 0;
            _LandRewardID = 0;
            _NewRoleDate = 0;
            _FreeGGT = 0;
            _FreeGST = 0;
            _BuyGSNum = 0;
            _GFKTime = 0;
            _WeeklyGPTime = 0;
            _PNWNum = 0;
            _PMWNum = 0;
            _PNCWNum = 0;
            _PMCWNum = 0;
            System.Array.Clear(_JionRNum, 0, _JionRNum.Length);
            System.Array.Clear(_LastJoinRNum, 0, _LastJoinRNum.Length);
            System.Array.Clear(_RankRewardTime, 0, _RankRewardTime.Length);
            _ChargeCount = 0;
            _ConsumeCount = 0;
            _CPrizeStep = 0;
            _RPrizeStep = 0;
            System.Array.Clear(_Illustration, 0, _Illustration.Length);
            ClearDungeonRecords();
            validatedDay = 0;
            shopItemsFree = false;
        }

        public void ClearDungeonRecords()
        {
            for (int i = 0; i < _DungeonRecords.Length; i++)
            {
                _DungeonRecords[i]._ActorIDs = null;
                _DungeonRecords[i]._UseTime = ushort.MaxValue;
            }
        }

        #region Sign-in
        /// <summary>
        /// Days count from 1, the sign start day; day 1 is bit 0, as ReadLoginRecordInfo sets it.
        /// </summary>
        public bool IsSigned(int day)
        {
            if (day < 1 || day > 32) return false;
            return (_SignData & (1U << (day - 1))) != 0;
        }
        #endregion

        #region Collection
        public void MarkIllustration(uint heroID, ILLUSTRATION_ITEM item)
        {
            int bit = GetIllustrationBit(heroID, item);
            if (bit < 0) return;
            _Illustration[bit / 32] |= 1U << (bit % 32);
        }

        public bool ContainsOrHadHero(uint heroID)
        {
            return IsIllustrationMarked(heroID, ILLUSTRATION_ITEM.CONTAINS_OR_HAD);
        }

        public bool ReachesMaxLevel(uint heroID)
        {
            return IsIllustrationMarked(heroID, ILLUSTRATION_ITEM.MAX_LEVEL_REACHED);
        }

        private bool IsIllustrationMarked(uint heroID, ILLUSTRATION_ITEM item)
        {
            int bit = GetIllustrationBit(heroID, item);
            if (bit < 0) return false;
            return (_Illustration[bit / 32] & (1U << (bit % 32))) != 0;
        }

        /// <summary>
        /// Hero n's items are bits n * MAX + item, so one uint holds 16 heroes; -1 when out of range.
        /// </summary>
        private int GetIllustrationBit(uint heroID, ILLUSTRATION_ITEM item)
        {
            if (heroID >= MAX_ILLUSTRATION_HEROS || item < 0 || item >= ILLUSTRATION_ITEM.MAX) return -1;
            return (int)heroID * (int)ILLUSTRATION_ITEM.MAX + (int)item;
        }
        #endregion

        #region Shop
        /// <summary>
        /// Goods 2 is free once its cool time has passed since the last free draw.
        /// </summary>
        public bool IsItemID2Free(UserData userData)
        {
            return IsCoolTimePassed(userData._ClientTime, _FreeGGT, Constant._BuyItemID2_CoolTime);
        }

        /// <summary>
        /// Goods 3 is free once its cool time has passed since the last free draw.
        /// </summary>
        public bool IsItemID3Free(UserData userData)
        {
            return IsCoolTimePassed(userData._ClientTime, _FreeGST, Constant._BuyItemID3_CoolTime);
        }

        /// <summary>
        /// One raids key a day is free: free until a key is taken on the client's current day.
        /// </summary>
        public bool IsRaidsKeyFree(UserData userData)
        {
            return _GFKTime == 0 || !GeneralUtils.IsTheSameDay(_GFKTime, userData._ClientTime);
        }

        /// <summary>
        /// Reads the last free draw of goods 2; a time after the client time is clamped to it, so
        /// the cool time math never wraps.
        /// </summary>
        public void ParseFreeGGT(UserData userData, Hashtable recordInfo)
        {
            _FreeGGT = HashParameters.Get(recordInfo, "FreeGGT", _FreeGGT);
            if (_FreeGGT > userData._ClientTime) _FreeGGT = userData._ClientTime;
        }

        /// <summary>
        /// Reads the last free draw of goods 3 and today's draws of it.
        /// </summary>
        public void ParseFreeGST(UserData userData, Hashtable recordInfo)
        {
            _FreeGST = HashParameters.Get(recordInfo, "FreeGST", _FreeGST);
            if (_FreeGST > userData._ClientTime) _FreeGST = userData._ClientTime;
            _BuyGSNum = HashParameters.Get(recordInfo, "BuyGSNum", _BuyGSNum);
            validatedDay = GeneralUtils.GetDay(userData._ClientTime);
        }

        /// <summary>
        /// Tells the lobby and the shop ("Refresh.ShopNew": "value", "activate") whether any shop
        /// goods are free now; unless forced, only when that changed since the last call.
        /// </summary>
        public void ValidateShopItemsFree(bool force = true, bool activate = false)
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            if (userData == null) return;
            bool free = IsItemID2Free(userData) || IsItemID3Free(userData) || IsRaidsKeyFree(userData);
            if (!force && free == shopItemsFree) return;
            shopItemsFree = free;
            InterfaceManager.DispatchEvent("Refresh.ShopNew", HashParameters.Build("value", free, "activate", activate));
        }
        #endregion

        /// <summary>
        /// Called every second: on the first tick of a new client day the daily counts restart.
        /// </summary>
        public void ValidateNewDayResetItems()
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            if (userData == null) return;
            uint today = GeneralUtils.GetDay(userData._ClientTime);
            if (today == validatedDay) return;
            // The first validation only takes the day; the counts read at login are today's.
            if (validatedDay != 0) _BuyGSNum = 0;
            validatedDay = today;
        }

        private static bool IsCoolTimePassed(uint now, uint lastTime, uint coolTime)
        {
            if (lastTime == 0) return true;
            if (lastTime > now) return false;
            return now - lastTime >= coolTime;
        }
    }
}
