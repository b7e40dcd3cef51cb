/// <summary>
/// Tracks a character's fragments in two forms: a dictionary keyed by a unique id compacted from
/// type and id, and one list per type (equipment, hero) for index access. The same FragmentDataBase
/// objects sit in both the dictionary and the lists, so adds and removals update both. Server data
/// enters through ReadFragments, called either by the one-time request in RequestFragments or
/// directly with message data. Each packed entry with a positive count is added or updated, and an
/// entry with a zero count is removed.
/// </summary>
public class Fragments : Game.Extension.Base {
    public int _EquipFragmentsCount { get { return equipFragments.Count; } }
    public int _HeroFragmentsCount { get { return heroFragments.Count; } }
    public CharacterData _Owner;
    /// <summary>
    /// Set only after a response whose fragments were actually read. From then on RequestFragments
    /// calls back at once without asking the server.
    /// </summary>
    private bool isRequested;
    private System.Collections.Generic.List<Game.Context.Item.FragmentDataBase> equipFragments= new System.Collections.Generic.List<Game.Context.Item.FragmentDataBase>();
    private System.Collections.Generic.List<Game.Context.Item.FragmentDataBase> heroFragments= new System.Collections.Generic.List<Game.Context.Item.FragmentDataBase>();
    private System.Collections.Generic.Dictionary<uint,Game.Context.Item.FragmentDataBase> fragments= new System.Collections.Generic.Dictionary<uint, Game.Context.Item.FragmentDataBase>();
    public Fragments() {}
    /// <summary>
    /// Unknown fragments give false.
    /// </summary>
    public bool CanExchange(Game.Context.Item.FRAGMENT_TYPE fragmentType,uint ID) {
        Game.Context.Item.FragmentDataBase fragment = GetFragment(fragmentType, ID);
        if (fragment == null) {
            return false;
        }
        return fragment._CanExchange;
    }
    /// <summary>
    /// onSuccess runs immediately once loaded, or after a response carrying a "data" table. A
    /// response without "data" never calls it.
    /// </summary>
    public void RequestFragments(System.Action onSuccess) {
        if (isRequested) {
            Game.Extension.Utils.GeneralUtils.Invoke(ref onSuccess, true);
            return;
        }
        System.Action<System.Collections.Hashtable> onResponse = (System.Collections.Hashtable message) => {
            System.Collections.Hashtable data = HashParameters.Get<System.Collections.Hashtable>(message, "data", null);
            if (data != null) {
                if (ReadFragments(data)) {
                    // A response without "ItemPiece" still calls onSuccess but leaves isRequested
                    // false, so the next call asks again.
                    isRequested = true;
                }
                Game.Extension.Utils.GeneralUtils.Invoke(ref onSuccess, true);
            }
        };
        Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(new object[] { "infoType", 16, "onSuccess", onResponse }));
    }
    public Game.Context.Item.FragmentDataBase GetFragment(Game.Context.Item.FRAGMENT_TYPE fragmentType,uint ID) {
        uint uniqueId = Game.Context.Item.FragmentDataBase.CompactUniqueID(fragmentType, ID);
        Game.Context.Item.FragmentDataBase fragment = null;
        fragments.TryGetValue(uniqueId, out fragment);
        return fragment;
    }
    /// <summary>
    /// Index is into the per-type list in insertion order. An out-of-range index throws from the
    /// List indexer, and any other type gives null.
    /// </summary>
    public Game.Context.Item.FragmentDataBase GetFragmentByIndex(Game.Context.Item.FRAGMENT_TYPE fragmentType,int index) {
        switch (fragmentType) {
            case Game.Context.Item.FRAGMENT_TYPE.EQUIPMENT:
                return equipFragments[index];
            case Game.Context.Item.FRAGMENT_TYPE.HERO:
                return heroFragments[index];
            default:
                return null;
        }
    }
    /// <summary>
    /// Packs type, id and count into one uint, then goes through the packed overload.
    /// </summary>
    public void AddFragment(Game.Context.Item.FRAGMENT_TYPE fragmentType,uint ID,uint count) {
        AddFragment(Game.Context.Item.FragmentDataBase.CompactFragment(fragmentType, ID, count));
    }
    /// <summary>
    /// A new unique id creates an entry and stores it under the dictionary and its type list. An
    /// existing one only has its count replaced, not added to: count 3 with a packed count of 5
    /// becomes 5.
    /// </summary>
    public void AddFragment(uint fragment) {
        Game.Context.Item.FragmentDataBase fragmentData = null;
        uint uniqueId = Game.Context.Item.FragmentDataBase.ExtractUniqueID(fragment);
        if (!fragments.ContainsKey(uniqueId)) {
            fragmentData = new Game.Context.Item.FragmentDataBase();
            // _ID holds the whole packed value, count included.
            fragmentData._ID = fragment;
            fragments.Add(uniqueId, fragmentData);
            // Types other than equipment and hero go only into the dictionary.
            switch (Game.Context.Item.FragmentDataBase.ExtractType(fragment)) {
                case Game.Context.Item.FRAGMENT_TYPE.EQUIPMENT:
                    equipFragments.Add(fragmentData);
                    break;
                case Game.Context.Item.FRAGMENT_TYPE.HERO:
                    heroFragments.Add(fragmentData);
                    break;
            }
        } else {
            fragmentData = fragments[uniqueId];
            fragmentData._Count = Game.Context.Item.FragmentDataBase.ExtractCount(fragment);
        }
    }
    /// <summary>
    /// An unknown fragment is logged and ignored. A known one leaves the dictionary and its type
    /// list together.
    /// </summary>
    public void RemoveFragment(Game.Context.Item.FRAGMENT_TYPE fragmentType,uint ID) {
        Game.Context.Item.FragmentDataBase fragment = GetFragment(fragmentType, ID);
        if (fragment == null) {
            UnityEngine.Debug.Log("#No fragment type: " + fragmentType.ToString() + ", ID: " + ID.ToString() + " exist");
            return;
        }
        fragments.Remove(fragment._UniqueID);
        switch (fragmentType) {
            case Game.Context.Item.FRAGMENT_TYPE.EQUIPMENT:
                equipFragments.Remove(fragment);
                break;
            case Game.Context.Item.FRAGMENT_TYPE.HERO:
                heroFragments.Remove(fragment);
                break;
        }
    }
    /// <summary>
    /// Returns false when "ItemPiece" or its "ID" array is missing. Otherwise it applies every
    /// entry in order and returns true.
    /// </summary>
    public bool ReadFragments(System.Collections.Hashtable messageData) {
        System.Collections.Hashtable itemPiece = HashParameters.Get<System.Collections.Hashtable>(messageData, "ItemPiece", null);
        if (itemPiece == null) {
            return false;
        }
        System.Collections.ArrayList ids = HashParameters.Get<System.Collections.ArrayList>(itemPiece, "ID", null);
        System.Collections.ArrayList nums = HashParameters.Get<System.Collections.ArrayList>(itemPiece, "Num", null);
        if (ids == null) {
            return false;
        }
        for (int i = 0; i < ids.Count; i++) {
            ushort packedId = HashParameters.Get<ushort>(ids, i, (ushort)0);
            ushort count = HashParameters.Get<ushort>(nums, i, (ushort)0);
            // The top bit of the 16-bit value is the type and the low 15 bits are the id. 0x8005
            // gives type value 1 and id 5; 0x0005 gives type value 0 and id 5.
            Game.Context.Item.FRAGMENT_TYPE fragmentType = (Game.Context.Item.FRAGMENT_TYPE)((packedId & 0x8000) >> 15);
            uint fragmentId = packedId & 0x7FFFu;
            // A zero count means the fragment is used up, so it is removed instead of stored with
            // 0.
            if (count > 0) {
                AddFragment(fragmentType, fragmentId, count);
            } else {
                RemoveFragment(fragmentType, fragmentId);
            }
        }
        return true;
    }
}
