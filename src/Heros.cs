/// <summary>
/// Caches the owner's heroes by unique id. _Count starts from the server's "HeroNum" and is
/// adjusted locally, while _StoredCount is how many are actually loaded. Heroes are paged in per
/// sort type, and the parsing is handed to the owner's ReadOwnedHerosInfo. AddCharacter counts a
/// new hero, SyncCharacter only stores it, and RemoveCharacter uncounts it.
/// </summary>
public class Heros : System.Collections.Generic.Dictionary<uint,Game.Context.Item.HeroDataBase> {
    public uint _Count { get; private set; }
    public int _StoredCount { get { return Count; } }
    public CharacterData _Owner;
    private bool requestHeroOver;
    /// <summary>
    /// Last loaded page per sort type. It starts at -1 so the first request asks for page 0. With
    /// two entries, sortType must be 0 or 1 or indexing throws.
    /// </summary>
    private int[] requestedHeroPage= new int[]{ -1,-1};
    public Heros() {}
    /// <summary>
    /// A cleared list (a new login) is requested again from its first page.
    /// </summary>
    public new void Clear() {
        base.Clear();
        requestHeroOver = false;
        requestedHeroPage = new int[] { -1, -1 };
    }
    public void ReadBaseInfo(System.Collections.Hashtable baseInfo) {
        _Count = HashParameters.Get<uint>(baseInfo, "HeroNum", _Count);
    }
    /// <summary>
    /// The "Over" flag is shared by both sort types, so once one reaches its end every further call
    /// returns 0 without sending.
    /// </summary>
    public void RequestHeroInfo(byte sortType,System.Action<int> onSuccess) {
        if (requestHeroOver) {
            Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, 0, true);
            return;
        }
        // Example: the first call sends page 0. After that response the counter is 0, so the next
        // call sends page 1.
        int page = requestedHeroPage[sortType] + 1;
        System.Action<System.Collections.Hashtable> onResponse = (System.Collections.Hashtable message) => {
            System.Collections.Hashtable data = HashParameters.Get<System.Collections.Hashtable>(message, "data", null);
            if (data != null) {
                requestHeroOver = HashParameters.Get<bool>(data, "Over", false);
                int readCount = _Owner.ReadOwnedHerosInfo(data);
                Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, readCount, true);
                // The counter advances only after onSuccess has run. A request made from inside
                // the callback therefore asks for the same page again.
                requestedHeroPage[sortType]++;
            } else {
                Game.Extension.Utils.GeneralUtils.Invoke<int>(ref onSuccess, 0, true);
            }
        };
        Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGetHeroInfo(HashParameters.Build(new object[] { "page", page, "sortType", sortType, "onSuccess", onResponse }));
    }
    /// <summary>
    /// A unique id of 0 for the new character means removal only. The new hero starts with 0 exp
    /// and is added through the owner to the total.
    /// </summary>
    public void ReplaceCharacter(uint characterUniquedId,uint newCharacterUniqueId,uint newCharacterId) {
        // An existing old hero is removed and _Count drops by one.
        RemoveCharacter(characterUniquedId);
        if (newCharacterUniqueId == 0u) {
            return;
        }
        Game.Context.Item.HeroDataBase hero = new Game.Context.Item.HeroDataBase();
        hero._Owner = _Owner;
        hero._ID = newCharacterId;
        hero._UniqueID = newCharacterUniqueId;
        hero._Exp = 0u;
        _Owner.AddCharacter(newCharacterUniqueId, hero, false);
    }
    /// <summary>
    /// _Count rises only when the hero is really inserted.
    /// </summary>
    public bool AddCharacter(uint characterUniqueId,Game.Context.Item.HeroDataBase hero) {
        if (AddCharacter_Internal(characterUniqueId, hero)) {
            _Count++;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Stores the hero without changing _Count.
    /// </summary>
    public bool SyncCharacter(uint characterUniqueId,Game.Context.Item.HeroDataBase hero) {
        return AddCharacter_Internal(characterUniqueId, hero);
    }
    public Game.Context.Item.HeroDataBase GetCharacter(uint characterUniqueId) {
        Game.Context.Item.HeroDataBase hero = null;
        TryGetValue(characterUniqueId, out hero);
        return hero;
    }
    /// <summary>
    /// Compares references, so a separate object with the same unique id is not treated as this
    /// owner's.
    /// </summary>
    public bool IsMyCharacter(Game.Context.Item.ActorDataBase actorData) {
        return object.ReferenceEquals(GetCharacter(actorData._UniqueID), actorData);
    }
    public bool ContainsCharacter(uint characterUniqueId) {
        return ContainsKey(characterUniqueId);
    }
    public bool ContainsCharacterWithConfigId(uint configId) {
        foreach (Game.Context.Item.HeroDataBase hero in Values) {
            if (configId == hero._ID) {
                return true;
            }
        }
        return false;
    }
    public void CopyCharacters(System.Collections.Generic.List<Game.Context.Item.HeroDataBase> result) {
        result.Clear();
        foreach (System.Collections.Generic.KeyValuePair<uint, Game.Context.Item.HeroDataBase> pair in this) {
            result.Add(pair.Value);
        }
    }
    public void RemoveCharacter(uint characterUniqueId) {
        if (!ContainsKey(characterUniqueId)) {
            return;
        }
        _Count--;
        Remove(characterUniqueId);
    }
    /// <summary>
    /// A duplicate is warned about and rejected first. A unique id of 0 is never stored.
    /// </summary>
    private bool AddCharacter_Internal(uint characterUniqueId,Game.Context.Item.HeroDataBase hero) {
        if (ContainsKey(characterUniqueId)) {
            UnityEngine.Debug.LogWarning("# A character with unique id : " + characterUniqueId + " already exist!");
            return false;
        }
        if (characterUniqueId == 0u) {
            return false;
        }
        UnityEngine.Debug.Log("#Add character uniqueID: " + characterUniqueId + ", ID: " + hero._ID);
        Add(characterUniqueId, hero);
        return true;
    }
}
