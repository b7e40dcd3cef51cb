/*
 * Holds plain rank records: one row per ranked player, the user's own row with an added
 * percentile, and a list of rows forming one page.
 */
using System.Collections.Generic;

namespace Game.Context.Friend
{
    public class BaseRankData
    {
        public string account;
        public string name;
        public uint score;
        public uint rank;
        public bool isMyFriend;
    }

    public class MyRankData : BaseRankData
    {
        public ushort rankPercent;
    }

    public class PagedRankDataList
    {
        public List<BaseRankData> rankDataList = new List<BaseRankData>();
    }
}
