/*
 * Keeps the player's three bounty-mission slots and the black-market state. The data is filled
 * from server info by ReadBountyHunters and updated by the success callbacks of requests sent
 * through DataCommunicationManager. Each slot is spread over seven parallel three-element arrays
 * indexed by the BOUNTY_HUNTERS value minus one, so every accessor assumes a hunter value of 1 to
 * 3. Accepted, completed and refresh states come from comparing stored server times with the
 * user's client time. Mission records come from DataManager, and their arg1 decides whether a slot
 * means monsters, a chest or an action.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using System;
using System.Collections.Generic;

using Game;
using Game.Data;
using Game.Logic;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Friend;
using Game.Context.DataCommunication;

public class BountyHunters : Base
{
    /// <summary>
    /// Server time after which the black-market list may be fetched again; it is set by
    /// ReadBountyHunters and by each successful goods request.
    /// </summary>
    public uint _BlackMarketRefreshTime
    {
        get;
        private set;
    }

    /// <summary>
    /// True once the client clock has passed the stored refresh time; with the initial value 0 it
    /// is true for any positive client time.
    /// </summary>
    public bool _BlackMarketRefreshEnabled
    {
        get
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            return userData._ClientTime > _BlackMarketRefreshTime;
        }
    }

    /// <summary>
    /// True whenever the client time and the last receipt time fall on different days according to
    /// GeneralUtils.IsTheSameDay.
    /// </summary>
    public bool _DailyBountyEnabled
    {
        get
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
            return !GeneralUtils.IsTheSameDay(userData._ClientTime, dailyBountyReceivedTime);
        }
    }

    /// <summary>
    /// Created on first access and reused after that; DisposeManaged destroys it.
    /// </summary>
    public BountyRecorderListener _Listener
    {
        get
        {
            if(null == recorderListener)
            {
                recorderListener = new BountyRecorderListener();
            }
            return recorderListener;
        }
    }

    /// <summary>
    /// Per-slot server time until which the slot's mission stays accepted; see
    /// IsBountyMissionAccepted.
    /// </summary>
    private uint[] bountyMissionTime = new uint[3];
    private uint[] bountyMissionID = new uint[3];
    private uint[] bountyMissionQuality = new uint[3];
    private uint[] bountyMissionNextID = new uint[3];
    private uint[] bountyMonsterID = new uint[3];
    private uint[] bountyMissionStageID = new uint[3];
    private uint[] bountyMissionAcceptedCount = new uint[3];

    /// <summary>
    /// Goods IDs from the last successful request, replaced as a whole; null until a reply arrives
    /// that carries a GoodsList.
    /// </summary>
    public uint[] _BlackMarketGoods;

    /// <summary>
    /// Makes the first RequestBlackMarketGoods on this instance go to the server even before the
    /// refresh time has passed.
    /// </summary>
    private bool firstMarketGoodsRequested;
    private BountyRecorderListener recorderListener;

    // 每日刀，并不主动请求，只输出数据标志接收时间的 ID
    private uint dailyBountyReceivedTime;

    /// <summary>
    /// Releases the lazily created listener and all slot arrays before the base class cleanup runs.
    /// </summary>
    protected override void DisposeManaged()
    {
        GeneralUtils.Destroy(ref recorderListener);

        GeneralUtils.Destroy(ref bountyMissionTime);
        GeneralUtils.Destroy(ref bountyMissionID);
        GeneralUtils.Destroy(ref bountyMissionQuality);
        GeneralUtils.Destroy(ref bountyMissionNextID);
        GeneralUtils.Destroy(ref bountyMonsterID);
        GeneralUtils.Destroy(ref bountyMissionStageID);
        GeneralUtils.Destroy(ref bountyMissionAcceptedCount);

        base.DisposeManaged();
    }

    public void ReadBountyHunters(Hashtable info)
    {
        // Every scalar read passes the current value as its default, so keys absent from info keep
        // what was stored. The list keys are copied into the fixed three-element arrays with 0 as
        // the fallback value.
        _BlackMarketRefreshTime = HashParameters.Get<uint>(info, "BlackMarketTime", _BlackMarketRefreshTime);
        dailyBountyReceivedTime = HashParameters.Get<uint>(info, "LoginKnifeTime", dailyBountyReceivedTime);

        ArrayList times = HashParameters.Get<ArrayList>(info, "RewardTaskResetTime", null);
        HashParameters.CopyList<uint>(times, bountyMissionTime, 0u);

        ArrayList missionIDs = HashParameters.Get<ArrayList>(info, "RewardTaskCurID", null);
        HashParameters.CopyList<uint>(missionIDs, bountyMissionID, 0u);

        ArrayList nextIDs = HashParameters.Get<ArrayList>(info, "RewardTaskNextDayID", null);
        HashParameters.CopyList<uint>(nextIDs, bountyMissionNextID, 0u);

        ArrayList qualities = HashParameters.Get<ArrayList>(info, "RewardTaskLevel", null);
        HashParameters.CopyList<uint>(qualities, bountyMissionQuality, 0u);

        ArrayList stages = HashParameters.Get<ArrayList>(info, "RewardTaskLevelID", null);
        HashParameters.CopyList<uint>(stages, bountyMissionStageID, 0u);

        ArrayList acceptTimes = HashParameters.Get<ArrayList>(info, "RewardTaskTimes", null);
        HashParameters.CopyList<uint>(acceptTimes, bountyMissionAcceptedCount, 0u);
    }

    public void RequestBlackMarketGoods(Action onComplete)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Goods are fetched only when a refresh is due or none were fetched yet; otherwise the
        // callback runs at once and the cached _BlackMarketGoods stays as it is.
        if(_BlackMarketRefreshEnabled
            || !firstMarketGoodsRequested)
        {
            Game.Extension.TSingleton<DataCommunicationManager>._Get.SendRequestBlackMarketGoods(HashParameters.Build(
                "onSuccess", new Action<Hashtable>((message) =>
                {
                    Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
                    ArrayList goods = HashParameters.Get<ArrayList>(data, "GoodsList", null);
                    if(null != goods)
                    {
                        // Each entry is read by position with 0 as the fallback, so the array
                        // length always equals the server list length.
                        _BlackMarketGoods = new uint[goods.Count];

                        for(int i = 0; i < goods.Count; i++)
                        {
                            _BlackMarketGoods[i] = HashParameters.Get<uint>(goods, i, 0u);
                        }
                    }

                    // This is set even when the reply had no GoodsList, so a reply without goods
                    // still ends the first-fetch bypass.
                    firstMarketGoodsRequested = true;
                    _BlackMarketRefreshTime = HashParameters.Get<uint>(data, "BlackMarketTime", _BlackMarketRefreshTime);


                    GeneralUtils.Invoke(ref onComplete, true);
                })
            ));
        }
        else
        {
            GeneralUtils.Invoke(ref onComplete, true);
        }
    }

    /// <summary>
    /// Buys a mission for the slot unless one is already accepted, in which case onComplete runs at
    /// once.
    /// </summary>
    public void RequestBountyMission(BOUNTY_HUNTERS hunter, Action onComplete)
    {
        if (IsBountyMissionAccepted(hunter))
        {
            GeneralUtils.Invoke(ref onComplete, true);
        }
        else
        {
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

            uint rmb = userData.GetMoney(MONEY_TYPE.MT_DAO);

            // When the MT_DAO balance is below the fixed mission cost, only a message box is shown
            // and onComplete is never called.
            if (rmb < Game.Context.Constant._Mission_Cost_Dao)
            {
                // 提示道具不足
                InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("MSG_ERROR_MONEY_KNIFE"), MESSAGE_BOX_TYPE.OKCANCEL, delegate(bool result)
                {
                    return true;
                });
                return;
            }

            // The slot index and the server task type are the same value: hunter 1 sends taskType
            // 0 and writes slot 0.
            int taskType = (int)hunter - 1;

            Game.Extension.TSingleton<DataCommunicationManager>._Get.SendRequestBountyMission(HashParameters.Build(
                "taskType", taskType,
                "bountyType", (byte)BOUNTY_TASK_REQUEST_TYPE.BTRT_PURCHASE,
                "onSuccess", new Action<Hashtable>((message) =>
                {
                    Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);

                    // Each field keeps its old value if the reply lacks that key, so a partial
                    // reply updates only the fields it carries.
                    bountyMissionID[taskType] = HashParameters.Get<uint>(data, "RewardTaskCurID", bountyMissionID[taskType]);
                    bountyMissionTime[taskType] = HashParameters.Get<uint>(data, "RewardTaskResetTime", bountyMissionTime[taskType]);
                    bountyMissionNextID[taskType] = HashParameters.Get<uint>(data, "RewardTaskNextDayID", bountyMissionNextID[taskType]);
                    bountyMissionStageID[taskType] = HashParameters.Get<uint>(data, "RewardTaskLevelID", bountyMissionStageID[taskType]);
                    bountyMissionQuality[taskType] = HashParameters.Get<uint>(data, "RewardTaskLevel", bountyMissionQuality[taskType]);
                    bountyMissionAcceptedCount[taskType] = HashParameters.Get<uint>(data, "RewardTaskTimes", bountyMissionAcceptedCount[taskType]);

                    GeneralUtils.Invoke(ref onComplete, true);
                })
            ));
        }
    }

    /// <summary>
    /// Tells the server the slot's mission is done. The reply updates the quality and the current
    /// and next IDs, and the next ID is what IsBountyMissionCompleted reads.
    /// </summary>
    public void AskCompleteBountyMission(BOUNTY_HUNTERS hunter, Action onComplete)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        int index = (int)hunter - 1;

        BountyMonsterData monster = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(bountyMissionID[index]);

        Game.Extension.TSingleton<DataCommunicationManager>._Get.SendCompleteBountyMission(HashParameters.Build(
            "taskType", index,
            "onSuccess", new Action<Hashtable>((message) =>
            {
                Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);

                bountyMissionQuality[index] = HashParameters.Get<uint>(data, "RewardTaskLevel", bountyMissionQuality[index]);
                bountyMissionNextID[index] = HashParameters.Get<uint>(data, "RewardTaskNextDayID", bountyMissionNextID[index]);
                bountyMissionID[index] = HashParameters.Get<uint>(data, "RewardTaskCurID", bountyMissionID[index]);

                GeneralUtils.Invoke(ref onComplete, true);
            })
        ));
    }

    /// <summary>
    /// Sends the same request as RequestBountyMission but with the BTRT_NEXT type and without the
    /// accepted or balance checks, so it always goes to the server.
    /// </summary>
    public void RefreshBountyMission(BOUNTY_HUNTERS hunter, Action onComplete)
    {
        int taskType = (int)hunter - 1;

        Game.Extension.TSingleton<DataCommunicationManager>._Get.SendRequestBountyMission(HashParameters.Build(
            "taskType", taskType,
            "bountyType", (byte)BOUNTY_TASK_REQUEST_TYPE.BTRT_NEXT,
            "onSuccess", new Action<Hashtable>((message) =>
            {
                Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);

                bountyMissionID[taskType] = HashParameters.Get<uint>(data, "RewardTaskCurID", bountyMissionID[taskType]);
                bountyMissionTime[taskType] = HashParameters.Get<uint>(data, "RewardTaskResetTime", bountyMissionTime[taskType]);
                bountyMissionNextID[taskType] = HashParameters.Get<uint>(data, "RewardTaskNextDayID", bountyMissionNextID[taskType]);
                bountyMissionStageID[taskType] = HashParameters.Get<uint>(data, "RewardTaskLevelID", bountyMissionStageID[taskType]);
                bountyMissionQuality[taskType] = HashParameters.Get<uint>(data, "RewardTaskLevel", bountyMissionQuality[taskType]);
                bountyMissionAcceptedCount[taskType] = HashParameters.Get<uint>(data, "RewardTaskTimes", bountyMissionAcceptedCount[taskType]);

                GeneralUtils.Invoke(ref onComplete, true);
            })
        ));
    }

    public void ReceiveDailyDao(Action onComplete)
    {
        // When the daily reward was already received today, nothing is sent and onComplete is not
        // called.
        if (!_DailyBountyEnabled) return;

        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        Game.Extension.TSingleton<DataCommunicationManager>._Get.SendReceiveDailyDao(HashParameters.Build(
            "onSuccess", new Action<Hashtable>((message) =>
            {
                Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
                // The new receipt time makes _DailyBountyEnabled false again until the client date
                // changes.
                dailyBountyReceivedTime = HashParameters.Get<uint>(data, "LoginKnifeTime", dailyBountyReceivedTime);

                GeneralUtils.Invoke(ref onComplete, true);
            })
        ));
    }

    /// <summary>
    /// Collects slots whose stage matches and whose mission ID is set, keeping only records with
    /// arg1 below 10. GetBountyBoxesInDungeon makes the same pass for arg1 equal to 10, so a slot
    /// appears in at most one of the two lists.
    /// </summary>
    public BountyMonsterInfo[] GetBountyMonstersInDungeon(uint stage)
    {
        List<BountyMonsterInfo> infos = new List<BountyMonsterInfo>();

        for(int i = 0;i<bountyMissionStageID.Length;i++)
        {
            if(bountyMissionStageID[i] == stage
                && bountyMissionID[i] > 0)
            {
                BountyMonsterData monster = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(bountyMissionID[i]);
                if(monster.arg1 < 10)
                {
                    BountyMonsterInfo info = new BountyMonsterInfo
                    {
                        hunterType = (BOUNTY_HUNTERS)(i+1),
                        missionQuality = bountyMissionQuality[i],
                        monsterData = monster,
                        rewardData = GetRewardData((BOUNTY_HUNTERS)(i+1), bountyMissionID[i])
                    };
                    infos.Add(info);
                }
            }
        }

        return infos.ToArray();
    }

    public BountyBoxInfo[] GetBountyBoxesInDungeon(uint stage)
    {
        List<BountyBoxInfo> infos = new List<BountyBoxInfo>();

        for (int i = 0; i < bountyMissionStageID.Length; i++)
        {
            if (bountyMissionStageID[i] == stage
                && bountyMissionID[i] > 0)
            {
                BountyMonsterData monster = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(bountyMissionID[i]);
                if (monster.arg1 == 10)
                {
                    BountyBoxInfo info = new BountyBoxInfo
                    {
                        hunterType = (BOUNTY_HUNTERS)(i + 1),
                        rewardData = GetRewardData((BOUNTY_HUNTERS)(i + 1), bountyMissionID[i])
                    };
                    infos.Add(info);
                }
            }
        }

        return infos.ToArray();
    }

    /// <summary>
    /// Classifies the slot's current mission by arg1: 3 gives KILL_MONSTERS, 10 gives KILL_CHEST
    /// and 150 gives ACTION, while anything from 11 to 100 falls through to INVALID.
    /// </summary>
    public BOUNTY_TASK_TYPE GetTaskType(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;

        BountyMonsterData data = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(bountyMissionID[index]);

        if (data.arg1 < 10)
        {
            return BOUNTY_TASK_TYPE.KILL_MONSTERS;
        }
        else if (data.arg1 == 10)
        {
            return BOUNTY_TASK_TYPE.KILL_CHEST;
        }
        else if(data.arg1 > 100)
        {
            return BOUNTY_TASK_TYPE.ACTION;
        }

        return BOUNTY_TASK_TYPE.INVALID;
    }

    public uint GetStage(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        return bountyMissionStageID[index];
    }

    public uint GetID(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        return bountyMissionID[index];
    }

    public uint GetNextID(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        return bountyMissionNextID[index];
    }

    public uint GetQuality(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        return bountyMissionQuality[index];
    }

    /// <summary>
    /// Reward IDs are chosen by the slot's quality, counted from one: quality 2 reads
    /// monster.rewards[1]. The record comes from missionID, but the quality comes from the hunter's
    /// slot, so that quality must be at least 1 for the index to be valid.
    /// </summary>
    public BountyMissionData GetRewardData(BOUNTY_HUNTERS bountyHunter, uint missionID)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        BountyMonsterData monster = Game.Extension.TSingleton<DataManager>._Get.GetBountyMonsterData(missionID);
        int qualityIndex = (int)GetQuality(bountyHunter) - 1;
        BountyMissionData reward = Game.Extension.TSingleton<DataManager>._Get.GetBountyMissionData(monster.rewards[qualityIndex]);

        return reward;
    }

    /// <summary>
    /// Slots whose mission classifies as ACTION never make a stage count, even if their stage ID
    /// matches. A stage counts when any other slot has that stage and its mission is still
    /// accepted.
    /// </summary>
    public bool IsBountyDungeon(uint stage)
    {
        for(int i = 0;i<bountyMissionStageID.Length;i++)
        {
            BOUNTY_HUNTERS hunter = (BOUNTY_HUNTERS)(i+1);
            BOUNTY_TASK_TYPE type = GetTaskType(hunter);
            if (type == BOUNTY_TASK_TYPE.ACTION) continue;

            if(stage == bountyMissionStageID[i] && IsBountyMissionAccepted(hunter))
            {
                return true;
            }
        }

        return false;
    }

    public bool IsBountyMissionAccepted(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        // A mission is accepted while its reset time is still ahead of the client clock and a
        // current ID exists. Once the time passes, the slot reads as not accepted whatever its ID.
        return userData._ClientTime < bountyMissionTime[index] && bountyMissionID[index] != 0;
    }

    public bool IsBountyMissionCompleted(BOUNTY_HUNTERS bountyHunter)
    {
        UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        int index = (int)bountyHunter - 1;
        // Completion uses the same time window but checks the next-day ID, which the reply to
        // AskCompleteBountyMission can set.
        return userData._ClientTime < bountyMissionTime[index] && bountyMissionNextID[index] != 0;
    }
}
