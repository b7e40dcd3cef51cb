/*
 * Tracks mission progress on the client. Each Mission pairs static MissionData with a step, a
 * status and the ID of the mission that unlocks it. At init, MissionManager builds every mission
 * from the data manager in NONE status and links each one to its predecessor through the nextIDs
 * lists. Server status arrives through InitMissionsStatus, which then resolves missions the server
 * left out, and through UpdateMissionsStatus; local game events reach CheckMissionStatus, where
 * MissionChecker decides completion. SetMissionStatus keeps each mission in the list that matches
 * its status, queues completion notices that UpdateMissionNotification turns into slide events,
 * and keeps a running total of key rewards on completed, unclaimed missions.
 */
using System;
using System.Collections.Generic;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System.Collections;
using Game.Context.Friend;
using UnityEngine;

namespace Game.Context.Mission
{
    public class Mission : Base
    {
        public MissionData _Data;
        public int _Step;
        /// <summary>
        /// NONE until the server or FilterOutRewardReceived places the mission; after that it
        /// matches the list the manager holds the mission in.
        /// </summary>
        public MISSION_STATUS _Status;
        /// <summary>
        /// ID of the mission whose nextIDs lists this one, set by CreateMissions. A value of 0 or
        /// less means there is no predecessor.
        /// </summary>
        public int _PreMission;

        public void InitData(ref MissionData data)
        {
            _Data = data;
        }
    }
}


public class MissionChecker
{
    /// <summary>
    /// Only END_ENDLESS targets are checked; any other target returns false and never completes
    /// locally.
    /// </summary>
    public static bool CheckMissionComplete(Game.Context.Mission.Mission mission, HashParameters parameters)
    {
        MISSION_CONDITION type = mission._Data.target;
        
        switch (type)
        {
            case MISSION_CONDITION.END_ENDLESS:
                return CheckEndEndless(mission, parameters);
        }
        return false;
    }
    
    static bool CheckEndEndless(Game.Context.Mission.Mission mission, HashParameters parameters)
    {
        int round = parameters.Get<int>("endlessRoundCount", 0);
        // The mission completes once the reported endless round count reaches condition2, for
        // example 5 rounds against a condition2 of 5. A missing count reads as 0.
        return round >= mission._Data.condition2;
    }
}

namespace Game.Context.Mission
{
    public sealed class MissionManager : BaseManager<MissionManager>
    {
        /// <summary>
        /// One list per status. SetMissionStatus keeps each mission in at most one of these lists.
        /// </summary>
        List<Mission> inCompleteMissions;
        List<Mission> completedMissions;
        List<Mission> rewardReceivedMissions;
        /// <summary>
        /// Missions that have just become complete, held here until UpdateMissionNotification shows
        /// them.
        /// </summary>
        Queue<Mission> missionNotification;
        /// <summary>
        /// Every mission, keyed by its int data ID.
        /// </summary>
        Hashtable missionMap;
        /// <summary>
        /// Sum of key rewards per money type over the missions currently in completedMissions.
        /// </summary>
        Dictionary<byte, uint> missionMoneyCount;

        protected override bool OnInit()
        {
            inCompleteMissions = new List<Mission>();
            completedMissions = new List<Mission>();
            rewardReceivedMissions = new List<Mission>();
            missionNotification = new Queue<Mission>();
            missionMap = new Hashtable();
            missionMoneyCount = new Dictionary<byte, uint>();
            // Missions are built here so missionMap is full before any server status arrives.
            CreateMissions();

            return base.OnInit();
        }

        /// <summary>
        /// The first load passes notify as false, so missions already complete at login raise no
        /// notice. FilterOutRewardReceived must run afterwards because it acts only on missions
        /// still in NONE.
        /// </summary>
        public void InitMissionsStatus(Hashtable missionStatus)
        {
            UpdateMissionsStatus(missionStatus, false);
            FilterOutRewardReceived();
        }

        /// <summary>
        /// Later updates notify, so a mission newly reported complete is queued for a slide.
        /// </summary>
        public void UpdateMissionsStatus(Hashtable missionStatus)
        {
            UpdateMissionsStatus(missionStatus, true);
        }
        
        public void UpdateMissionsStatus(List<Mission> missions, MISSION_STATUS status)
        {
            for(int i = 0; i < missions.Count; i++)
            {
                SetMissionStatus(missions[i], status);
            }
        }

        /// <summary>
        /// Claiming a mission moves it to REWARD_RECEIVED and sets every mission in its nextIDs to
        /// INCOMPLETE, whatever their current status. IDs missing from missionMap are logged and
        /// skipped.
        /// </summary>
        public void SetMissionRewardReceived(List<int> missionIDs)
        {
            for (int i = 0; i < missionIDs.Count; i++)
            {
                if (!missionMap.ContainsKey(missionIDs[i]))
                {
                    UnityEngine.Debug.Log("#Mission with ID: " + missionIDs[i] + " doesn't exist!");
                    continue;
                }

                Mission mission = missionMap[missionIDs[i]] as Mission;
                GeneralUtils.Assert(null != mission);
                SetMissionStatus(mission, MISSION_STATUS.REWARD_RECEIVED);
                if (mission._Data.nextIDs.Count <= 0)
                {
                    continue;
                }
                for (int j = 0; j < mission._Data.nextIDs.Count; j++)
                {
                    if (!missionMap.ContainsKey(mission._Data.nextIDs[j]))
                    {
                        UnityEngine.Debug.Log("#Next ID: " + mission._Data.nextIDs[j] + " doesn't exist!");
                        continue;
                    }

                    Mission nextMission = missionMap[mission._Data.nextIDs[j]] as Mission;
                    GeneralUtils.Assert(null != nextMission);
                    SetMissionStatus(nextMission, MISSION_STATUS.INCOMPLETE);
                }
            }
        }

        /// <summary>
        /// SetMissionStatus may remove entries from inCompleteMissions, so this loop walks a copy
        /// of the list.
        /// </summary>
        public void CheckMissionStatus(HashParameters parameters)
        {
            Mission[] missions = inCompleteMissions.ToArray();
            for(int i = 0; i < missions.Length; i++)
            {
                CheckMissionStatus(missions[i], parameters);
            }
        }

        /// <summary>
        /// Drains the whole queue in the order the missions completed, dispatching one slide per
        /// mission with its name and description.
        /// </summary>
        public void UpdateMissionNotification()
        {
            while(missionNotification.Count > 0)
            {
                Mission mission = missionNotification.Dequeue();
                InterfaceManager.DispatchEvent("Add.Slide", HashParameters.Build(
                    "title", mission._Data.name, "content", mission._Data.desc));
            }
        }

        /// <summary>
        /// Refills the caller's list with completed missions first, then incomplete ones. Claimed
        /// missions follow for every category except MAIN and INVALID, which leave them out.
        /// </summary>
        public void GetMissionsByCategory(MISSION_CATEGORY category, List<Mission> missions)
        {
            missions.Clear();
            for (int i = 0; i < completedMissions.Count; i++)
            {
                if (completedMissions[i]._Data.category != category)
                {
                    continue;
                }
                missions.Add(completedMissions[i]);
            }
            for (int i = 0; i < inCompleteMissions.Count; i++)
            {
                if (inCompleteMissions[i]._Data.category != category)
                {
                    continue;
                }
                missions.Add(inCompleteMissions[i]);
            }

            if (category == MISSION_CATEGORY.MAIN || category == MISSION_CATEGORY.INVALID)
            {
                return;
            }

            for (int i = 0; i < rewardReceivedMissions.Count; i++)
            {
                if (rewardReceivedMissions[i]._Data.category != category)
                {
                    continue;
                }
                missions.Add(rewardReceivedMissions[i]);
            }
        }

        /// <summary>
        /// True when the category holds a completed mission whose reward has not been claimed.
        /// </summary>
        public bool HasRewardsNotReceived(MISSION_CATEGORY category)
        {
            for(int i = 0; i < completedMissions.Count; i++)
            {
                if (completedMissions[i]._Data.category == category)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasRewardsNotReceived()
        {
            // Checks the category values 0 through 3 in turn.
            for(int i = 0; i < 4; i++)
            {
                if (HasRewardsNotReceived((MISSION_CATEGORY)i))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Only KEY rewards are capped; every other reward type is allowed. With oneKey, the check
        /// uses the keys of all completed missions together. For example, with a cap of 10, holding
        /// 8 keys plus 5 pending is refused, while a single 2-key mission reaches 10 and passes.
        /// </summary>
        public bool CanRewardBeReceived(bool oneKey, Mission mission, out string notify)
        {
            bool can = true;
            notify = string.Empty;
            UserData userData = FriendManager._Get.userData;
            uint current;
            uint total;
            switch (mission._Data.rewardType)
            {
                case MISSION_REWARD.KEY:
                    current = userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
                    total = oneKey ? (current + GetMoneyCount((byte)MONEY_TYPE.MT_RAIDSKEY)) : (current + mission._Data.param1);
                    if (total > Constant._Max_RaidsKey)
                    {
                        can = false;
                        notify = Localization.Localize("MSG_ERROR_FULL_KEY");
                    }
                    break;
            }
            return can;
        }

        /// <summary>
        /// Fills missionIDs with completed missions in the category whose rewards can be claimed
        /// together, and returns true if any were left out. Hero and equipment rewards are always
        /// left out. Other rewards go through the one-key cap check, which uses the key total over
        /// all completed missions, so when that total exceeds the cap every key mission in the
        /// category is left out.
        /// </summary>
        public bool GetAllRewardsByMissionCategory(MISSION_CATEGORY category, List<int> missionIDs)
        {
            missionIDs.Clear();
            bool containsNotHandled = false;
            for (int i = 0; i < completedMissions.Count; i++)
            {
                Mission mission = completedMissions[i];
                if (mission._Data.category != category)
                {
                    continue;
                }
                switch (mission._Data.rewardType)
                {
                    case MISSION_REWARD.RAND_HERO:
                    case MISSION_REWARD.RAND_EQUIPMENT:
                    case MISSION_REWARD.EQUIPMENT:
                    case MISSION_REWARD.HERO:
                        containsNotHandled = true;
                        break;
                    default:
                        string notify;
                        if (!CanRewardBeReceived(true, mission, out notify))
                        {
                            containsNotHandled = true;
                        }
                        else
                        {
                            missionIDs.Add(mission._Data.ID);
                        }
                        break;
                }
            }
            return containsNotHandled;
        }

        /// <summary>
        /// Reads the parallel TaskID, State and Step arrays, one mission per index. IDs that are 0
        /// or not in missionMap are logged and skipped.
        /// </summary>
        void UpdateMissionsStatus(Hashtable missionStatus, bool notify)
        {
            ArrayList ids = HashParameters.Get<ArrayList>(missionStatus, "TaskID");
            if (null == ids)
            {
                return;
            }
            
            ArrayList states = HashParameters.Get<ArrayList>(missionStatus, "State");
            ArrayList steps = HashParameters.Get<ArrayList>(missionStatus, "Step");
            
            for (int i = 0; i < ids.Count; i++)
            {
                int id = HashParameters.Get(ids, i, (int)0);
                if (id == 0)
                {
                    UnityEngine.Debug.Log("#Mission ID is zero!");
                    continue;
                }
                
                MISSION_STATUS status = (MISSION_STATUS)HashParameters.Get<byte>(states, i);
                
                int step = HashParameters.Get(steps, i, (int)0);
                
                UnityEngine.Debug.Log("#Want to update mission status " + id + " with status: " + status.ToString());
                
                if (!missionMap.ContainsKey(id))
                {
                    UnityEngine.Debug.Log("No mission with ID " + id + " exist!");
                    continue;
                }

                Mission mission = missionMap[id] as Mission;
                GeneralUtils.Assert(null != mission);
                // The step is stored even when the status does not change.
                mission._Step = step;
                // A notice is queued only when the status actually changed to COMPLETE and notify
                // is set, so repeated reports of a complete mission do not repeat the slide.
                if (SetMissionStatus(mission, status) && notify && status == MISSION_STATUS.COMPLETE)
                {
                    missionNotification.Enqueue(mission);
                }
            }
        }

        /// <summary>
        /// Returns false and does nothing when the status is already set. Otherwise the mission
        /// first leaves its old list, so it is never in two lists, and then joins the new one;
        /// entering COMPLETE adds its key reward to missionMoneyCount. The assert rejects NONE.
        /// </summary>
        bool SetMissionStatus(Mission mission, MISSION_STATUS status)
        {
            GeneralUtils.Assert(status != MISSION_STATUS.NONE);
            
            if (mission._Status == status)
            {
                return false;
            }

            ClearMissionStatus(mission);
            
            mission._Status = status;
            switch (status)
            {
                case MISSION_STATUS.INCOMPLETE:
                    inCompleteMissions.Add(mission);
                    break;
                case MISSION_STATUS.COMPLETE:
                    completedMissions.Add(mission);
                    AddMoneyCount(mission, true);
                    break;
                case MISSION_STATUS.REWARD_RECEIVED:
                    rewardReceivedMissions.Add(mission);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Undoes what SetMissionStatus did for the current status, including taking a completed
        /// mission's key reward back out of the total.
        /// </summary>
        void ClearMissionStatus(Mission mission)
        {
            switch (mission._Status)
            {
                case MISSION_STATUS.INCOMPLETE:
                    inCompleteMissions.Remove(mission);
                    break;
                case MISSION_STATUS.COMPLETE:
                    completedMissions.Remove(mission);
                    AddMoneyCount(mission, false);
                    break;
                case MISSION_STATUS.REWARD_RECEIVED:
                    rewardReceivedMissions.Remove(mission);
                    break;
            }
        }

        /// <summary>
        /// Resolves missions the server did not report. A NONE mission with no predecessor becomes
        /// REWARD_RECEIVED. A NONE mission with a predecessor marks every mission up its
        /// predecessor chain as received, while it stays NONE itself. Example: if A unlocks B and
        /// only B is reported as INCOMPLETE, A is NONE with no predecessor, so it is marked
        /// received.
        /// </summary>
        void FilterOutRewardReceived()
        {
            foreach(DictionaryEntry dictionaryEntry in missionMap)
            {
                Mission mission = dictionaryEntry.Value as Mission;
                GeneralUtils.Assert(null != mission);
                if (mission._Status == MISSION_STATUS.NONE && mission._PreMission > 0)
                {
                    SetPrevMissionRewardReceived(mission);
                }
                else if (mission._Status == MISSION_STATUS.NONE)
                {
                    if (mission._PreMission <= 0)
                    {
                        SetMissionStatus(mission, MISSION_STATUS.REWARD_RECEIVED);
                    }
                }
            }
        }

        /// <summary>
        /// The notice is queued after the mission moves to COMPLETE. The public overload passes
        /// only incomplete missions, so each mission completes once here.
        /// </summary>
        void CheckMissionStatus(Mission mission, HashParameters parameters)
        {
            bool completed = MissionChecker.CheckMissionComplete(mission, parameters);
            if (completed)
            {
                SetMissionStatus(mission, MISSION_STATUS.COMPLETE);
                missionNotification.Enqueue(mission);
            }
        }

        /// <summary>
        /// Walks predecessor links upward until it reaches a mission with no predecessor. As the
        /// assert requires, each predecessor must exist in missionMap.
        /// </summary>
        void SetPrevMissionRewardReceived(Mission mission)
        {
            int preMission = mission._PreMission;
            if (preMission <= 0)
            {
                return;
            }
            
            GeneralUtils.Assert(missionMap.ContainsKey(preMission));
            Mission mainMission = missionMap[preMission] as Mission;
            GeneralUtils.Assert(null != mainMission);
            SetMissionStatus(mainMission, MISSION_STATUS.REWARD_RECEIVED);
            SetPrevMissionRewardReceived(mainMission);
        }

        /// <summary>
        /// Runs in two passes: all missions are created first, so the second pass can look up every
        /// next ID. Hashtable.Add throws on a duplicate mission ID. When one mission appears in
        /// several nextIDs lists, the last one visited sets _PreMission, and Hashtable order is not
        /// defined.
        /// </summary>
        void CreateMissions()
        {
            System.Collections.IEnumerator iter = TSingleton<Game.Data.DataManager>._Get.GetMissionDataEnumerator();
            while (iter.MoveNext())
            {
                MissionData missionData = (MissionData)iter.Current;
                Mission mission = new Mission();
                mission.InitData(ref missionData);
                mission._Status = MISSION_STATUS.NONE;
                missionMap.Add(mission._Data.ID, mission);
            }

            foreach (DictionaryEntry dictionaryEntry in missionMap)
            {
                Mission mission = dictionaryEntry.Value as Mission;
                GeneralUtils.Assert(null != mission);
                for (int i = 0; i < mission._Data.nextIDs.Count; i++)
                {
                    if (!missionMap.ContainsKey(mission._Data.nextIDs[i]))
                    {
                        UnityEngine.Debug.Log("Next mission with id: " + mission._Data.nextIDs[i] + " is not created!");
                        continue;
                    }
                    
                    Mission nxtMission = missionMap[mission._Data.nextIDs[i]] as Mission;
                    GeneralUtils.Assert(null != nxtMission);
                    nxtMission._PreMission = mission._Data.ID;
                }
            }
        }

        uint GetMoneyCount(byte moneyType)
        {
            if (!missionMoneyCount.ContainsKey(moneyType))
            {
                return 0;
            }
            return missionMoneyCount[moneyType];
        }

        /// <summary>
        /// Only KEY rewards count. MT_MAX marks that there is no money reward and returns early.
        /// When inc is set, param1 is added; otherwise it is subtracted.
        /// </summary>
        void AddMoneyCount(Mission mission, bool inc)
        {
            int count = 0;
            MONEY_TYPE type = MONEY_TYPE.MT_MAX;
            switch (mission._Data.rewardType)
            {
                case MISSION_REWARD.KEY:
                    type = MONEY_TYPE.MT_RAIDSKEY;
                    count = (int)mission._Data.param1;
                    break;
            }
            if (type == MONEY_TYPE.MT_MAX)
            {
                return;
            }
            if (!missionMoneyCount.ContainsKey((byte)type))
            {
                missionMoneyCount.Add((byte)type, 0);
            }
            uint m = missionMoneyCount[(byte)type];
            // uint plus int is computed as long, so the subtraction works before the cast back to
            // uint. For example, 12 pending keys minus a 5-key mission leaves 7.
            missionMoneyCount[(byte)type] = (uint)(m + (inc ? count : -count));
        }
    }
}
