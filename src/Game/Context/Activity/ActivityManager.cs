/*
 * Holds the activity bitmask read from global server info and answers whether an activity is open.
 * It also checks whether charge, consume or prize-step conditions are met, reading the counters
 * from the user's records.
 */
using UnityEngine;

using System.Collections;

using Game;
using Game.Data;
using Game.Context;
using Game.Extension;
using Game.Context.Friend;

namespace Game.Context.Activity
{
    public class ActivityManager : BaseManager<ActivityManager>
    {
        //参见协议文档 00背包激活相关协议-181225(json版)
        private uint activityFlag;

        public void Tick()
        {

        }

        public void ReadFlags(Hashtable globalInfo)
        {
            activityFlag = HashParameters.Get<uint>(globalInfo, "ActIDList", activityFlag);
        }

        public bool IsChargeSatisfy(ref ChargeConsumeData chargeData)
        {
            return GlobalMonoSingleton<FriendManager>._Get.userData._Records._ChargeCount >= chargeData.condition;
        }

        public bool IsConsumeSatisfy(ref ChargeConsumeData consumeData)
        {
            return GlobalMonoSingleton<FriendManager>._Get.userData._Records._ConsumeCount >= consumeData.condition;
        }

        public bool IsActivityOpened(uint id)
        {
            // IDs are one-based bit positions: ID 1 tests bit 0 and ID 5 tests bit 4. ID 0 wraps
            // to uint.MaxValue and casts to -1, which C# masks to a shift of 31, so it tests bit
            // 31.
            id--;
            return (activityFlag >> (int)id & 1) != 0;
        }

        public bool IsRewardReceived(uint activity, uint ID)
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            ChargeConsumeData consumeData = TSingleton<DataManager>._Get.GetChargeConsumeDataByID(ID);
            // Activity 9 checks the step bit against _RPrizeStep and activity 10 against
            // _CPrizeStep; every other activity reports its reward as received.
            if (activity == 9) { return (userData._Records._RPrizeStep & consumeData.step) != 0; }
            else if (activity == 10) { return (userData._Records._CPrizeStep & consumeData.step) != 0; }
            else { return true; }
        }
    }
}
