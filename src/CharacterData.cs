/*
 * Holds one character's identity fields and lazily created collections of equipment, teams, heroes
 * and fragments, and fills them from server-style Hashtables. Each collection is built on first
 * access through its property, with its _Owner set back to this character. ReadCharacterInfo reads
 * the base info and then the teams. ReadTeamHerosInfo loads the owned heroes before the teams, so
 * each team's slots are set after the heroes are loaded. Every hero is registered through the
 * virtual AddCharacter, which subclasses can override.
 */
using Game.Context.Item;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Character data representing a player or his/her opponent.
/// </summary>
public class CharacterData : Game.Extension.Base
{
    /// <summary>
    /// ReadBaseInfo passes the current appId, account and roleID as the defaults for their reads.
    /// roleName gets string.Empty as its default instead.
    /// </summary>
    public string appId;
    public uint roleID;
    public string account;
    public string roleName;
    public PlatformPlayerData _PlatformUserData;

    /// <summary>
    /// These stay null until the matching property below is first read. Always go through the
    /// properties, not these fields.
    /// </summary>
    private Equipments myEquipments = null;
    private Teams myTeams = null;
    private Heros myHeros = null;
    private Fragments myFragments = null;
    /// <summary>
    /// Has one entry per team hero slot, sized by _Max_TeamHerosCount. ClearPVPBonus sets every
    /// entry back to NONE.
    /// </summary>
    public PVP_BONUS_TYPE[] _PVPBonus = new PVP_BONUS_TYPE[Game.Context.Constant._Max_TeamHerosCount];

    /// <summary>
    /// On the first read, creates the collection and points its _Owner at this character. The later
    /// reads return that same instance. The other three properties follow the same pattern.
    /// </summary>
    public Equipments _MyEquipments
    {
        get
        {
            if (null == myEquipments)
            {
                myEquipments = new Equipments();
                myEquipments._Owner = this;
            }
            return myEquipments;
        }
    }

    public Teams _MyTeams
    {
        get
        {
            if (null == myTeams)
            {
                myTeams = new Teams();
                myTeams._Owner = this;
            }
            return myTeams;
        }
    }

    public Heros _MyHeros
    {
        get
        {
            if (null == myHeros)
            {
                myHeros = new Heros();
                myHeros._Owner = this;
            }
            return myHeros;
        }
    }

    public Fragments _MyFragments
    {
        get
        {
            if (null == myFragments)
            {
                myFragments = new Fragments();
                myFragments._Owner = this;
            }
            return myFragments;
        }
    }

    /// <summary>
    /// Resets only the teams and the heroes. Equipments, fragments and _PVPBonus are left as they
    /// are. Because it reads through the properties, calling it first creates any missing teams or
    /// heroes collection.
    /// </summary>
    public virtual void Clear()
    {
        _MyTeams.Clear();
        _MyHeros.Clear();
    }

    /// <summary>
    /// Initialize, Deinitialize, TickPerSecond and Update have empty bodies here and are virtual
    /// for subclasses to fill.
    /// </summary>
    public virtual void Initialize()
    {

    }

    public virtual void Deinitialize()
    {

    }

    public void ClearPVPBonus()
    {
        for (int i = 0; i < _PVPBonus.Length; ++i)
        {
            _PVPBonus[i] = PVP_BONUS_TYPE.NONE;
        }
    }

    public virtual void TickPerSecond()
    {

    }

    public virtual void Update()
    { }

    /// <summary>
    /// Returns null when the UniqueID read is 0. If a hero with that UniqueID is already held, it
    /// returns that hero and leaves its fields unchanged. Otherwise it builds a new hero and adds
    /// it with syncOnly false, so the hero goes to _MyHeros.AddCharacter rather than SyncCharacter.
    /// </summary>
    public HeroDataBase ReadOneHeroInfo(Hashtable characterInfo)
    {
        uint characterUniqueId = HashParameters.Get<uint>(characterInfo, "UniqueID", 0);
        if (0 == characterUniqueId)
        {
            return null;
        }
        if (_MyHeros.ContainsKey(characterUniqueId))
        {
            return _MyHeros[characterUniqueId];
        }

        HeroDataBase character = new HeroDataBase();
        character._Owner = this;
        character._UniqueID = characterUniqueId;
        character._ID = HashParameters.Get<uint>(characterInfo, "HeroID", 0);
        character._Exp = HashParameters.Get<uint>(characterInfo, "CurExp", 0);
        character._StrengthenLevel = HashParameters.Get<uint>(characterInfo, "CurSLevl", 0);
        character._PrevLuckyTime = HashParameters.Get<uint>(characterInfo, "dwLuckyTime", 0);

        AddCharacter(character._UniqueID, character, false);

        return character;
    }

    /// <summary>
    /// Unlike ReadOwnedHerosInfo, this also hands the whole table to the heroes and equipments
    /// collections through their own ReadBaseInfo.
    /// </summary>
    public virtual void ReadBaseInfo(Hashtable characterInfo)
    {
        appId = HashParameters.Get<string>(characterInfo, "appId", appId);
        account = HashParameters.Get<string>(characterInfo, "Account", account);
        roleName = HashParameters.Get<string>(characterInfo, "Name", string.Empty);
        roleID = HashParameters.Get<uint>(characterInfo, "RoleID", roleID);

        _MyHeros.ReadBaseInfo(characterInfo);
        _MyEquipments.ReadBaseInfo(characterInfo);
    }

    public virtual void ReadCharacterInfo(Hashtable characterInfo)
    {
        this.ReadBaseInfo(characterInfo);
        this.ReadTeamsInfo(characterInfo);
    }

    public void ReadPlatformUserInfo(Hashtable characterInfo)
    {
        _PlatformUserData = Game.Context.Friend.FriendManager._Get.ReadPlayerData(characterInfo);
    }

    /// <summary>
    /// The order matters: the owned heroes are read before the teams, so the team slots are set
    /// after the heroes are in _MyHeros.
    /// </summary>
    public void ReadTeamHerosInfo(Hashtable characterInfo)
    {
        this.ReadOwnedHerosInfo(characterInfo);
        this.ReadTeamsInfo(characterInfo);
    }

    /// <summary>
    /// Returns without change when HeroTeams is missing or empty. Otherwise it creates TeamNum
    /// teams, one for each of the first TeamNum entries.
    /// </summary>
    public virtual void ReadTeamsInfo(Hashtable characterInfo)
    {
        ArrayList teams = HashParameters.Get<ArrayList>(characterInfo, "HeroTeams", null);
        if (null == teams || teams.Count <= 0)
        {
            return;
        }
        uint curTeam = HashParameters.Get<uint>(characterInfo, "CurTeam", 0);
        uint teamNum = HashParameters.Get<uint>(characterInfo, "TeamNum", 0);
        // TeamNum may not exceed the number of team entries sent. The loop below indexes the list
        // only up to TeamNum.
        Game.Extension.Utils.GeneralUtils.Assert((teamNum <= (uint)teams.Count));
        for (int i = 0; i < (int)teamNum; ++i)
        {
            Hashtable info = HashParameters.Get<Hashtable>(teams, i, null);
            Game.Extension.Utils.GeneralUtils.Assert(null != info);

            Team character = _MyTeams.CreateTeam();
            // The team at index CurTeam becomes the battle team. For example, with TeamNum 3 and
            // CurTeam 1, three teams are created and the second one is set as the battle team.
            if (i == curTeam)
            {
                _MyTeams.SetBattleTeam(character);
            }
            ArrayList heroSlots = HashParameters.Get<ArrayList>(info, "HeroSlots", null);
            // The team has already been created by this point. Skipping here leaves it with no
            // members set and no name.
            if (null == heroSlots)
            {
                Debug.Log("#No HeroSlots is set!");
                continue;
            }
            for (int j = 0; j < heroSlots.Count; ++j)
            {
                uint characterUniqueId = HashParameters.Get<uint>(heroSlots, j, 0);
                // Slot j gets whatever unique id was sent. There is no check that a hero with that
                // id exists.
                character.SetTeamMember(j, characterUniqueId);
            }
            string teamName = HashParameters.Get<string>(info, "TeamName", string.Empty);
            character._Name = teamName;
        }
    }

    /// <summary>
    /// Passes addToTotalCount as false, so the heroes read here are added through SyncCharacter.
    /// </summary>
    public int ReadOwnedHerosInfo(Hashtable characterInfo)
    {
        return ReadOwnedHerosInfo(characterInfo, false);
    }

    /// <summary>
    /// Reads parallel lists under HeroInfo, all indexed by the same i. It skips entries whose hero
    /// id is 0, whose unique id is 0, or whose unique id is already held. The return value counts
    /// only the heroes newly created. For example, with three entries where one unique id is
    /// already held, it returns 2.
    /// </summary>
    public int ReadOwnedHerosInfo(Hashtable characterInfo, bool addToTotalCount)
    {
        int count = 0;
        Hashtable heroHashs = HashParameters.Get<Hashtable>(characterInfo, "HeroInfo", null);
        if (null != heroHashs)
        {
            ArrayList uniqueIds = HashParameters.Get<ArrayList>(heroHashs, "UniqueID", null);
            if (null != uniqueIds)
            {
                ArrayList exps = HashParameters.Get<ArrayList>(heroHashs, "CurExp", null);
                ArrayList strengthenLevels = HashParameters.Get<ArrayList>(heroHashs, "CurSLevl", null);
                ArrayList luckyPoints = HashParameters.Get<ArrayList>(heroHashs, "CurSLucky", null);
                ArrayList luckyTime = HashParameters.Get<ArrayList>(heroHashs, "dwLuckyTime", null);
                ArrayList ids = HashParameters.Get<ArrayList>(heroHashs, "HeroID", null);
                for (int i = 0; i < uniqueIds.Count; ++i)
                {
                    uint characterId = HashParameters.Get<uint>(ids, i, 0);
                    if (0 == characterId)
                    {
                        Debug.Log("#Received hero ID equals 0");
                        continue;
                    }
                    uint characterUniqueId = HashParameters.Get<uint>(uniqueIds, i, 0);
                    if (0 == characterUniqueId)
                    {
                        continue;
                    }
                    if (_MyHeros.ContainsKey(characterUniqueId))
                    {
                        continue;
                    }
                    HeroDataBase character = new HeroDataBase();
                    count++;
                    character._UniqueID = characterUniqueId;
                    character._Owner = this;
                    character._ID = characterId;
                    character._Exp = HashParameters.Get<uint>(exps, i, 0);
                    character._StrengthenLevel = HashParameters.Get<uint>(strengthenLevels, i, 0);
                    character._LuckyPoint = HashParameters.Get<uint>(luckyPoints, i, 0);
                    character._PrevLuckyTime = HashParameters.Get<uint>(luckyTime, i, 0);
                    // syncOnly is the inverse of addToTotalCount. With false, the hero goes to
                    // SyncCharacter; with true, it goes to AddCharacter.
                    AddCharacter(character._UniqueID, character, !addToTotalCount);
                }
            }
        }
        // Runs even when HeroInfo is absent, so equipment is read in every case.
        _MyEquipments.ReadEquipmentsFromOthers(characterInfo);
        return count;
    }

    /// <summary>
    /// Always returns true. Subclasses can override it to change how a hero is registered.
    /// </summary>
    public virtual bool AddCharacter(uint characterUniqueId, HeroDataBase hero, bool syncOnly)
    {
        if (!syncOnly)
        {
            _MyHeros.AddCharacter(characterUniqueId, hero);
        }
        else
        {
            _MyHeros.SyncCharacter(characterUniqueId, hero);
        }
        return true;
    }
}
