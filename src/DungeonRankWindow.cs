/*
 * Shows the fastest clear records for one dungeon level. BeforeStart sets up the grid and builds
 * an extra row under myRankPivot for the player's own record. Translate reads the packed ID made
 * by DungeonItem. OnShowInterface clears the lists and sends info request 15 with that ID. On
 * success it parses the records, fills the player's row, sorts the records by time and creates the
 * grid. The grid then calls OnFillGridItem for each visible row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonRankWindow : InterfaceWindow {

    public UIScrollViewEx scrollView;

    public UIGridEx itemGrid;

    public Transform myRankPivot;
    
    private ushort requestID;

    private DungeonRankGridItem myDungeonRank;

    private List<uint> myHeros = new List<uint>();

    private List<DungeonRankWindow.DungeonRankData> dungeonRankList = new List<DungeonRankWindow.DungeonRankData>();

    protected override void BeforeStart() {
        base.BeforeStart();
        this.itemGrid._GridItemPrefab = "GUI/Widget/DungeonRankGridItem";
        this.itemGrid._OnFillGridItem = new System.Action<UIGridItem>(this.OnFillGridItem);
        // The player's row is loaded from the same prefab path as the grid rows, so the path must
        // be assigned first.
        this.myDungeonRank = Game.Extension.Utils.UnityUtils.LoadGenerate<DungeonRankGridItem>(this.itemGrid._GridItemPrefab);
        this.myDungeonRank._CachedTransform.parent = this.myRankPivot;
        this.myDungeonRank._CachedTransform.localPosition = Vector3.zero;
        this.myDungeonRank._CachedTransform.localScale = Vector3.one;
    }

    public override void Translate(HashParameters parameters) {
        base.Translate(parameters);
        this.requestID = parameters.Get<ushort>("ID", (ushort)0);
    }

    public override void OnShowInterface() {
        base.OnShowInterface();
        // The low byte of the packed ID is the level index used for the user's local dungeon
        // records. For example, 0x325 gives 0x25, which is 37.
        int dungeonID = (int)this.requestID & 255;
        // Both lists are cleared before the request because the success callback only appends to
        // them.
        this.dungeonRankList.Clear();
        this.myHeros.Clear();
        Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(new object[]
        {
            "infoType",
            15,
            "param",
            (int)this.requestID,
            "onSuccess",
            new System.Action<System.Collections.Hashtable>(delegate(Hashtable message)
            {
                Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
                // If the reply has no data table, neither the player's row nor the grid is
                // updated.
                if (data != null) {
                    ArrayList recordList = HashParameters.Get<ArrayList>(data, "RecordList", null);
                    if (recordList != null) {
                        for (int i = 0; i < recordList.Count; i++) {
                            Hashtable record = HashParameters.Get<Hashtable>(recordList, i, null);
                            Game.Extension.Utils.GeneralUtils.Assert(null != record);
                            string account = HashParameters.Get<string>(record, "Name", string.Empty);
                            // Records with an empty name are skipped, and hero IDs of 0 are not
                            // added.
                            if (!string.IsNullOrEmpty(account)) {
                                DungeonRankWindow.DungeonRankData dungeonRankData = new DungeonRankWindow.DungeonRankData();
                                this.dungeonRankList.Add(dungeonRankData);
                                dungeonRankData._Account = account;
                                dungeonRankData._Time = HashParameters.Get<ushort>(record, "Time", (ushort)0);
                                ArrayList dh = HashParameters.Get<ArrayList>(record, "HeroList", null);
                                if (dh != null) {
                                    for (int j = 0; j < dh.Count; j++) {
                                        uint heroId = HashParameters.Get<uint>(dh, j, 0u);
                                        if (heroId != 0u) {
                                            dungeonRankData._HeroList.Add(heroId);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    Hashtable myRecord = HashParameters.Get<Hashtable>(data, "MyRecord", null);
                    if (myRecord != null) {
                        ArrayList myHeroIds = HashParameters.Get<ArrayList>(myRecord, "HeroID", null);
                        if (myHeroIds != null) {
                            for (int k = 0; k < myHeroIds.Count; k++) {
                                uint heroId = HashParameters.Get<uint>(myHeroIds, k, 0u);
                                if (heroId != 0u) {
                                    this.myHeros.Add(heroId);
                                }
                            }
                        }
                    }
                    // The player's row shows the local record's time, not a time from MyRecord,
                    // and it is hidden when the level has no local record slot.
                    if (dungeonID < GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._Records._DungeonRecords.Length) {
                        DungeonRecord dungeonRecord = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._Records._DungeonRecords[dungeonID];
                        NGUITools.SetActiveSelf(this.myDungeonRank._CachedGameObject, true);
                        // Index 3 keeps the medal hidden on the player's row.
                        this.myDungeonRank.SetRankInfo(3, GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData.roleName, dungeonRecord._UseTime, this.myHeros);
                    }
                    else {
                        NGUITools.SetActiveSelf(this.myDungeonRank._CachedGameObject, false);
                    }
                    // Sorting puts the shortest times first, so grid rows 0-2 are the ones that
                    // get medals.
                    this.dungeonRankList.Sort(new Comparison<DungeonRankWindow.DungeonRankData>(this.SortDungeonRank));
                    this.itemGrid.Create(this.scrollView, this.dungeonRankList.Count);
                }
            })
        }));
    }

    /// <summary>
    /// Returns -1 when a's time is lower and 1 in every other case, including equal times.
    /// </summary>
    private int SortDungeonRank(DungeonRankWindow.DungeonRankData a, DungeonRankWindow.DungeonRankData b) {
        if (a._Time < b._Time) {
            return -1;
        }
        return 1;
    }

    private void OnFillGridItem(UIGridItem gridItem) {
        DungeonRankGridItem component = gridItem.GetComponent<DungeonRankGridItem>();
        // gridItem.index points into the sorted list, and the grid was created with that list's
        // count.
        DungeonRankWindow.DungeonRankData dungeonRankData = this.dungeonRankList[gridItem.index];
        component.SetRankInfo(gridItem.index, dungeonRankData._Account, dungeonRankData._Time, dungeonRankData._HeroList);
    }

    /// <summary>
    /// One parsed ranking record. _HeroList holds only nonzero hero IDs.
    /// </summary>
    private class DungeonRankData : Game.Extension.Base {

        public string _Account;
        public ushort _Time;
        public List<uint> _HeroList = new List<uint>();
    }
}
