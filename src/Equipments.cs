/// <summary>
/// Caches a character's equipment, keyed by unique id, from two sources: paged server requests and
/// the equipment block inside character info. _Count is kept apart from the dictionary's Count and
/// tracks items in the bag. It starts from base info and rises for each new unequipped item read
/// from other info or each single item added. It falls when an item is equipped on a hero or
/// removed from the bag. Equipping runs PerformEquip or AttachEquipment into EquipInventory. That
/// discards the hero's previous item in the slot, records the new unique id in equippedEquipments
/// and writes it into the hero's slot array. requestedEquipments keeps paged items in arrival
/// order, and the last one's unique id is the cursor for the next page.
/// </summary>
public class Equipments : System.Collections.Generic.Dictionary<uint,Game.Context.Item.EquipmentDataBase> {
    /// <summary>
    /// Bag count seeded from "EquipMentInBagNum" and then adjusted locally. The dictionary also
    /// holds items placed in hero slots, so the two counts can differ.
    /// </summary>
    public uint _Count { get; private set; }
    public CharacterData _Owner;
    /// <summary>
    /// Unique ids placed in a hero slot through EquipInventory. IsInventoryEquipped(uint) consults
    /// only this list, not the heroes' slot arrays.
    /// </summary>
    private System.Collections.Generic.List<uint> equippedEquipments = new System.Collections.Generic.List<uint>();
    /// <summary>
    /// Copied from the server's "Over" flag. Once true, RequestEquipmentInfo answers 0 at once
    /// without sending anything.
    /// </summary>
    private bool requestEquipmentOver;
    /// <summary>
    /// Items received by RequestEquipmentInfo, in arrival order. RemoveEquipment also removes from
    /// it, so the cursor always comes from an item still held.
    /// </summary>
    private System.Collections.Generic.List<Game.Context.Item.EquipmentDataBase> requestedEquipments= new System.Collections.Generic.List<Game.Context.Item.EquipmentDataBase>();
    public Equipments() {}
    public void ReadBaseInfo(System.Collections.Hashtable baseInfo) {
        // The current _Count is passed as the fallback, so a base info table without the key
        // leaves the count as it was.
        _Count = HashParameters.Get<uint>(baseInfo, "EquipMentInBagNum", _Count);
    }
    /// <summary>
    /// Fetches the next page of equipment. onSuccess receives the number of new items read, or 0
    /// when paging has finished or the response carried no "data" table.
    /// </summary>
    public void RequestEquipmentInfo(System.Action<int> onSuccess) {
        if (requestEquipmentOver) {
            Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, 0, true);
            return;
        }
        // The cursor is 0 on the first call. After a page whose last item has unique id 57, the
        // next call sends 57 as lastItemUID.
        uint lastItemUID = requestedEquipments.Count > 0 ? requestedEquipments[requestedEquipments.Count - 1]._UniqueID : 0u;
        System.Action<System.Collections.Hashtable> onResponse = (System.Collections.Hashtable message) => {
            System.Collections.Hashtable data = HashParameters.Get<System.Collections.Hashtable>(message, "data", null);
            if (data != null) {
                // The end flag is stored before the items are read, so the final page still has
                // its items added and reported.
                requestEquipmentOver = HashParameters.Get<bool>(data, "Over", false);
                // Each new item is appended to requestedEquipments, which moves the cursor. _Count
                // is not changed on this path.
                int readCount = ReadEquipmentsFromRequest(data);
                Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, readCount, true);
            } else {
                Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, 0, true);
            }
        };
        Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGetEquipmentInfo(HashParameters.Build(new object[] { "lastItemUID", lastItemUID, "onSuccess", onResponse }));
    }
    /// <summary>
    /// Builds one item from a single-item table. It returns null when the unique id or equipment id
    /// is 0. A known unique id returns the cached object untouched, ignoring the new fields and
    /// leaving the count as it is. Only a real insert is counted into the bag.
    /// </summary>
    public Game.Context.Item.EquipmentDataBase ReadOneEquipmentInfo(System.Collections.Hashtable equipmentInfo) {
        // The unique id is read as uint here, the same as in ReadEquipmentInfo.
        uint uniqueId = HashParameters.Get<uint>(equipmentInfo, "UniqueID", 0u);
        if (uniqueId == 0u) {
            return null;
        }
        ushort equipmentId = HashParameters.Get<ushort>(equipmentInfo, "EquipMentID", (ushort)0);
        if (equipmentId == 0) {
            return null;
        }
        if (ContainsKey(uniqueId)) {
            return this[uniqueId];
        }
        Game.Context.Item.EquipmentDataBase equipment = new Game.Context.Item.EquipmentDataBase();
        equipment._Owner = _Owner;
        equipment._UniqueID = uniqueId;
        equipment._ID = equipmentId;
        equipment._FirstType = HashParameters.Get<byte>(equipmentInfo, "FristType", (byte)0);
        equipment._Properties[0] = HashParameters.Get<ushort>(equipmentInfo, "Property_1", (ushort)0);
        equipment._Properties[1] = HashParameters.Get<ushort>(equipmentInfo, "Property_2", (ushort)0);
        // ContainsKey was checked above, so AddEquipment cannot reject here, and _Count rises only
        // together with an actual insert.
        AddEquipment(equipment._UniqueID, equipment);
        _Count++;
        return equipment;
    }
    /// <summary>
    /// Reads the "EquipMentInfo" block of another character info table and returns how many new
    /// items it held. Items that belong to a hero are also attached to that hero's slot.
    /// </summary>
    public int ReadEquipmentsFromOthers(System.Collections.Hashtable characterInfo) {
        System.Action<Game.Context.Item.EquipmentDataBase> onAddOneEquipment = (Game.Context.Item.EquipmentDataBase equipment) => {
            // The hook runs once per new item before it is stored. Only items with no hero (id 0)
            // count as being in the bag.
            if (equipment._HeroUniqueID <= 0u) {
                _Count++;
            }
        };
        int readCount = ReadEquipmentInfo(characterInfo, onAddOneEquipment);
        Game.Extension.Utils.GeneralUtils.Destroy<System.Action<Game.Context.Item.EquipmentDataBase>>(ref onAddOneEquipment);
        return readCount;
    }
    /// <summary>
    /// Drops an item from the dictionary and from the paging list. inBag tells whether it was
    /// counted in _Count. An unknown id changes nothing. equippedEquipments is left as it is;
    /// DiscardInventory clears that entry.
    /// </summary>
    public void RemoveEquipment(uint equipmentUniqueId,bool inBag) {
        if (!ContainsKey(equipmentUniqueId)) {
            return;
        }
        if (inBag) {
            _Count--;
        }
        // The indexer lookup must come before Remove, because the Dictionary indexer throws once
        // the key is gone.
        requestedEquipments.Remove(this[equipmentUniqueId]);
        Remove(equipmentUniqueId);
    }
    /// <summary>
    /// A hero id of 0 does nothing. When the hero is found, the item leaves the bag: _Count 10
    /// becomes 9. The item it replaces is discarded with inBag false, so it is not counted back.
    /// </summary>
    public void PerformEquip(uint heroUniqueID,Game.Context.Item.EquipmentDataBase equipment) {
        if (heroUniqueID <= 0u) {
            return;
        }
        if (EquipInventory(heroUniqueID, equipment)) {
            _Count--;
        }
    }
    /// <summary>
    /// Clears the caller's list first, then fills it in the dictionary's enumeration order.
    /// </summary>
    public void CopyEquipments(System.Collections.Generic.List<Game.Context.Item.EquipmentDataBase> result) {
        result.Clear();
        foreach (System.Collections.Generic.KeyValuePair<uint, Game.Context.Item.EquipmentDataBase> pair in this) {
            result.Add(pair.Value);
        }
    }
    /// <summary>
    /// True only when every part listed in the suite sits in the hero's slot for that part's slot
    /// type. A null or empty part list, or a null hero, gives false.
    /// </summary>
    public bool IsSuiteFired(Game.Context.Item.HeroDataBase hero,ref Game.Data.EquipSuiteData suite) {
        if (suite.suitePartList == null || suite.suitePartList.Count <= 0) {
            return false;
        }
        if (hero == null) {
            return false;
        }
        for (int i = 0; i < suite.suitePartList.Count; i++) {
            // Each part id is resolved through config data to learn its slot type and expected
            // config id.
            Game.Data.EquipData equipData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipData(suite.suitePartList[i]);
            if (!IsInventoryEquipped(hero, ref equipData)) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Checks whether the given hero's slot holds anything. The slot index is the enum value minus
    /// 1, so slot type 3 reads index 2. An index past the array logs an error and gives false.
    /// </summary>
    public bool ContainsInventory(uint heroUniqueId,Game.Data.EQUIP_SLOT_TYPE equipPos) {
        Game.Context.Item.HeroDataBase hero = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterData(heroUniqueId);
        if (hero == null) {
            UnityEngine.Debug.Log("# Equip target is null!");
            return false;
        }
        int slotIndex = (int)equipPos - 1;
        if (slotIndex >= hero._Equipments.Length) {
            UnityEngine.Debug.LogError("# Equip pos is invalid!");
            return false;
        }
        // A unique id of 0 marks an empty slot. DiscardInventory likewise treats 0 as nothing to
        // remove.
        return hero._Equipments[slotIndex] != 0u;
    }
    public bool IsInventoryEquipped(uint equipUniqueID) {
        return equippedEquipments.Contains(equipUniqueID);
    }
    /// <summary>
    /// Matches by config id, not unique id. The hero's slot item must also be cached in this
    /// dictionary, otherwise the result is false even if the slot is filled.
    /// </summary>
    public bool IsInventoryEquipped(Game.Context.Item.HeroDataBase hero,ref Game.Data.EquipData equipment) {
        if (hero == null || _Owner == null) {
            return false;
        }
        int slotIndex = (int)equipment.slotType - 1;
        if (slotIndex >= hero._Equipments.Length) {
            UnityEngine.Debug.LogError("# Equip pos is invalid!");
            return false;
        }
        // GetEquipment returns null for 0 or for an uncached id, so an empty slot also ends here
        // as false.
        Game.Context.Item.EquipmentDataBase equipped = GetEquipment(hero._Equipments[slotIndex]);
        if (equipped == null) {
            return false;
        }
        return equipped._ID == equipment.id;
    }
    /// <summary>
    /// Returns null for an absent id instead of throwing, which callers use to test for empty
    /// slots.
    /// </summary>
    public Game.Context.Item.EquipmentDataBase GetEquipment(uint equipmentUniqueId) {
        Game.Context.Item.EquipmentDataBase equipment = null;
        TryGetValue(equipmentUniqueId, out equipment);
        return equipment;
    }
    /// <summary>
    /// Looks the hero up among the player's own characters and finds the slot from the item's
    /// config data. It replaces whatever that slot held. The previous item is removed from
    /// equippedEquipments and from this dictionary without touching _Count. The method returns true
    /// whenever the hero exists.
    /// </summary>
    private bool EquipInventory(uint heroUniqueId,Game.Context.Item.EquipmentDataBase equipment) {
        Game.Context.Item.HeroDataBase hero = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterData(heroUniqueId);
        if (hero == null) {
            UnityEngine.Debug.Log("# Equip target is null!");
            return false;
        }
        Game.Data.EquipData equipData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetEquipData(equipment._ID);
        int slotIndex = (int)equipData.slotType - 1;
        uint previousEquipment = hero._Equipments[slotIndex];
        DiscardInventory(previousEquipment, false);
        equippedEquipments.Add(equipment._UniqueID);
        hero._Equipments[slotIndex] = equipment._UniqueID;
        return true;
    }
    /// <summary>
    /// By default a discard counts as leaving the bag. EquipInventory passes false for slot items,
    /// which were never in the bag count. An id of 0 is ignored.
    /// </summary>
    public void DiscardInventory(uint equipmentUniqueID,bool inBag = true) {
        if (equipmentUniqueID > 0u) {
            equippedEquipments.Remove(equipmentUniqueID);
            RemoveEquipment(equipmentUniqueID, inBag);
        }
    }
    /// <summary>
    /// Used while reading info: items read with a hero id were never added to _Count, so this path
    /// does not decrement it, unlike PerformEquip.
    /// </summary>
    private void AttachEquipment(uint heroUniqueID,Game.Context.Item.EquipmentDataBase equipment) {
        if (heroUniqueID <= 0u) {
            return;
        }
        EquipInventory(heroUniqueID, equipment);
    }
    private int ReadEquipmentsFromRequest(System.Collections.Hashtable characterInfo) {
        System.Action<Game.Context.Item.EquipmentDataBase> onAddOneEquipment = (Game.Context.Item.EquipmentDataBase equipment) => {
            requestedEquipments.Add(equipment);
        };
        int readCount = ReadEquipmentInfo(characterInfo, onAddOneEquipment);
        Game.Extension.Utils.GeneralUtils.Destroy<System.Action<Game.Context.Item.EquipmentDataBase>>(ref onAddOneEquipment);
        return readCount;
    }
    /// <summary>
    /// The block holds parallel arrays indexed by position, and only "UniqueID" is required. Ids of
    /// 0 and ids already cached are skipped, and the return value is the number of new items.
    /// Example: UniqueID [5, 0, 7] with 7 already cached adds only 5 and returns 1.
    /// </summary>
    private int ReadEquipmentInfo(System.Collections.Hashtable characterInfo,System.Action<Game.Context.Item.EquipmentDataBase> onAddOneEquipment) {
        System.Collections.Hashtable equipmentInfo = HashParameters.Get<System.Collections.Hashtable>(characterInfo, "EquipMentInfo", null);
        if (equipmentInfo == null) {
            return 0;
        }
        System.Collections.ArrayList uniqueIds = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "UniqueID", null);
        if (uniqueIds == null) {
            return 0;
        }
        System.Collections.ArrayList heroUniqueIds = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "BUID", null);
        System.Collections.ArrayList equipmentIds = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "EquipMentID", null);
        System.Collections.ArrayList firstTypes = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "FristType", null);
        System.Collections.ArrayList properties1 = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "Property_1", null);
        System.Collections.ArrayList properties2 = HashParameters.Get<System.Collections.ArrayList>(equipmentInfo, "Property_2", null);
        int readCount = 0;
        for (int i = 0; i < uniqueIds.Count; i++) {
            uint uniqueId = HashParameters.Get<uint>(uniqueIds, i, 0u);
            // Skipping cached ids keeps repeated pages from calling the hook twice for one item or
            // double counting it.
            if (uniqueId == 0u || ContainsKey(uniqueId)) {
                continue;
            }
            readCount++;
            Game.Context.Item.EquipmentDataBase equipment = new Game.Context.Item.EquipmentDataBase();
            equipment._Owner = _Owner;
            equipment._UniqueID = uniqueId;
            equipment._HeroUniqueID = HashParameters.Get<uint>(heroUniqueIds, i, 0u);
            equipment._ID = HashParameters.Get<uint>(equipmentIds, i, 0u);
            equipment._FirstType = HashParameters.Get<byte>(firstTypes, i, (byte)0);
            equipment._Properties[0] = HashParameters.Get<ushort>(properties1, i, (ushort)0);
            equipment._Properties[1] = HashParameters.Get<ushort>(properties2, i, (ushort)0);
            // The hook sees the item before it enters the dictionary or a hero slot.
            Game.Extension.Utils.GeneralUtils.Invoke<Game.Context.Item.EquipmentDataBase>(ref onAddOneEquipment, equipment, false);
            AddEquipment(equipment._UniqueID, equipment);
            // Runs after the insert. If the hero's slot already held a different item,
            // EquipInventory removes that older item from this dictionary.
            AttachEquipment(equipment._HeroUniqueID, equipment);
        }
        return readCount;
    }
    /// <summary>
    /// On a duplicate id it logs a warning and keeps the first stored object.
    /// </summary>
    private void AddEquipment(uint equipmentUniqueId,Game.Context.Item.EquipmentDataBase equipment) {
        if (ContainsKey(equipmentUniqueId)) {
            UnityEngine.Debug.LogWarning("# An equipment with unique id : " + equipmentUniqueId + " already exist!");
            return;
        }
        Add(equipmentUniqueId, equipment);
    }
}
