/*
 * Keeps a fixed number of hero slots as unique character ids, where 0 marks an empty slot, and
 * caches the formation bonus rows that the current members earn. SetTeamMember writes a slot and
 * then calls UpdateFormationBonus, which counts the members by quality and by profession and picks
 * one matching star-level row and one matching professional row from DataManager. The percent
 * getters only read those two cached rows, and a row with id 0 adds nothing. RemoveTeamMember and
 * ReplaceTeamMember both go through SetTeamMember, so each slot change made through them refreshes
 * the bonuses.
 */
using System.Collections.Generic;
using Game.Context.Item;
using Game.Data;
using Game.Context;
using Game.Extension;
using Game.Context.Friend;
using UnityEngine;
using Game.Extension.Utils;

public class Team : List<uint>
{
    public Team()
    {
        // Every slot is filled with 0 up front so that indexes 0 to _Max_TeamHerosCount - 1 exist
        // before any write; without this, base[index] would throw ArgumentOutOfRangeException.
        for(int i = 0; i != Constant._Max_TeamHerosCount; ++i)
        {
            Add(0);
        }
    }

    public int _Index;

    public FormationBonusData _StarLevelBonus;
    public FormationBonusData _ProfessionalBonus;

    private string _TeamName;

    public string _Name
    {
        get
        {
            // Builds the name only when it is null or empty, e.g. the localized UI_TEAM text
            // followed by "2" for _Index 2, then caches it; changing _Index later does not change
            // a name already cached.
            if(string.IsNullOrEmpty(_TeamName))
                _TeamName = Localization.Localize("UI_TEAM") + _Index;
            return _TeamName;
        }
        set{ _TeamName = value; }
    }

    public Teams _Owner { get; set; }

    #region FormationBonus

    public int GetStarLevelBonusPercent(PROPERTY_TYPE property)
    {
        switch(property)
        {
            case PROPERTY_TYPE.ATTACK:
                // For a star-level row, results[0] is the attack percent and results[1] the HP
                // percent; every other property gets 0 from this source.
                return (int)(_StarLevelBonus.id != 0 ? _StarLevelBonus.results[0] : 0);
            case PROPERTY_TYPE.HP:
                return (int)(_StarLevelBonus.id != 0 ? _StarLevelBonus.results[1] : 0);
        }

        return 0;
    }

    public int GetProfessinalBonusPercent(PROPERTY_TYPE property)
    {
        int percent = 0;
        switch(property)
        {
            // Here condition1 is the profession the row was matched on, and it decides which
            // results column feeds which stat. For example, condition1 3 gives attack from
            // results[0] and defence from results[1], while condition1 1 gives defence from
            // results[0] and critical from results[1].
            case PROPERTY_TYPE.ATTACK:
                //0
                if(_ProfessionalBonus.id != 0)
                {
                    if(_ProfessionalBonus.condition1 == 0 || _ProfessionalBonus.condition1 == 3)
                    {
                        percent += (int)_ProfessionalBonus.results[0];
                    }
                }
            break;
            case PROPERTY_TYPE.DEFENCE:
                //1,3
                if(_ProfessionalBonus.id != 0)
                {
                    switch(_ProfessionalBonus.condition1)
                    {
                        case 1:
                            percent += (int)_ProfessionalBonus.results[0];
                            break;
                        case 3:
                            percent += (int)_ProfessionalBonus.results[1];
                        break;
                    }
                }
            break;
            case PROPERTY_TYPE.HP:
                //2
                if(_ProfessionalBonus.id != 0)
                {
                    if(_ProfessionalBonus.condition1 == 2)
                    {
                        percent += (int)_ProfessionalBonus.results[0];
                    }
                }
            break;
            case PROPERTY_TYPE.ATTACK_CRITICAL:
                //0,1,2
                if(_ProfessionalBonus.id != 0)
                {
                    if(_ProfessionalBonus.condition1 == 0 || _ProfessionalBonus.condition1 == 1 || _ProfessionalBonus.condition1 == 2)
                    {
                        percent += (int)_ProfessionalBonus.results[1];
                    }
                }
                break;
        }

        return percent;
    }

    public int _FormationAttackPercent
    {
        get
        {
            int percent = 0;
            // Adds the two sources; e.g. a star-level attack of 10 and a professional attack of 5
            // give 15.
            percent += GetStarLevelBonusPercent(PROPERTY_TYPE.ATTACK);
            percent += GetProfessinalBonusPercent(PROPERTY_TYPE.ATTACK);
            return percent;
        }
    }

    public int _FormationDefencePercent
    {
        get
        {
            int percent = 0;
            percent += GetStarLevelBonusPercent(PROPERTY_TYPE.DEFENCE);
            percent += GetProfessinalBonusPercent(PROPERTY_TYPE.DEFENCE);
            return percent;
        }
    }

    public int _FormationHPPercent
    {
        get
        {
            int percent = 0;
            percent += GetStarLevelBonusPercent(PROPERTY_TYPE.HP);
            percent += GetProfessinalBonusPercent(PROPERTY_TYPE.HP);
            return percent;
        }
    }

    public int _FormationCriticalPercent
    {
        get
        {
            int percent = 0;
            percent += GetStarLevelBonusPercent(PROPERTY_TYPE.ATTACK_CRITICAL);
            percent += GetProfessinalBonusPercent(PROPERTY_TYPE.ATTACK_CRITICAL);
            return percent;
        }
    }

    #endregion

    /// <summary>
    /// Forwards to the List indexer, so an index outside the pre-filled range throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private new uint this[int index]
    {
        get{ return base[index]; }
        set{ base[index] = value; }
    }

    public bool ContainsHeroWithConfigID(uint id)
    {
        for(int i = 0; i < this.Count; ++i)
        {
            // Resolves each slot's unique id to a character through _Owner._Owner, so both owners
            // must be set, and compares the character's config _ID; slots with no character found
            // are skipped.
            var data = _Owner._Owner._MyHeros.GetCharacter(this[i]);
            if(data != null && data._ID == id)
                return true;
        }
        return false;
    }

    #region About FormationBonus
    /// <summary>
    /// 是否已湊齊隊伍
    /// </summary>
    public bool IsFull()
    {
        for(int i = 0; i < this.Count; i++)
        {
            // Slots are uint, so this is true only for 0, which means an empty slot.
            if(this[i] <= 0)
                return false;
        }
        return true;
    }

    #endregion

    public void SetTeamMember(int teamPos, uint characterUniqueId)
    {
        // The assert checks only the upper bound; a negative teamPos fails in the List indexer
        // instead.
        GeneralUtils.Assert(teamPos < Constant._Max_TeamHerosCount);
        this[teamPos] = characterUniqueId;
        UpdateFormationBonus();
    }

    public uint GetTeamMember(int teamPos)
    {
        GeneralUtils.Assert(teamPos < Constant._Max_TeamHerosCount);
        return this[teamPos];
    }

    public int GetTeamMemberIndex(uint characterUniqueId)
    {
        // Returns the first matching slot or -1; passing 0 finds the first empty slot.
        return this.FindIndex(i => i == characterUniqueId);
    }

    public void RemoveTeamMember(int teamPos)
    {
        SetTeamMember(teamPos, 0);
    }

    public void ReplaceTeamMember(int teamPos, uint newUniqueId)
    {
        SetTeamMember(teamPos, newUniqueId);
    }

    void UpdateFormationBonus()
    {
        // Maps RoleQuality to member count, e.g. three quality-5 heroes and two quality-4 heroes
        // give {5:3, 4:2}; the second map does the same per profession.
        Dictionary<int, int> starLevelPeople = new Dictionary<int, int>();
        Dictionary<int, int> professionalPeople = new Dictionary<int, int>();

        for(int i = 0; i < this.Count; i++)
        {
            HeroDataBase hero = FriendManager._Get.GetMyCharacterData(this[i]);
            if(hero != null)
            {
                //starLevel
                if(!starLevelPeople.ContainsKey(hero._ActorData.RoleQuality))
                    starLevelPeople.Add(hero._ActorData.RoleQuality, 0);
                starLevelPeople[hero._ActorData.RoleQuality]++;
                //professinal
                if(!professionalPeople.ContainsKey((int)hero._ActorData.Professinal))
                    professionalPeople.Add((int)hero._ActorData.Professinal, 0);
                professionalPeople[(int)hero._ActorData.Professinal]++;
            }
        }

        FormationBonusData[] starLevelBonus = DataManager._Get.GetFormationBonusDataByType(FORMATION_BONUS_TYPE.STAR_LEVEL);
        FormationBonusData[] professionalBonus = DataManager._Get.GetFormationBonusDataByType(FORMATION_BONUS_TYPE.PROFESSIONAL);
        // Clearing both rows first means that a team with no matching row ends up with id 0, and
        // every bonus getter then returns 0.
        _StarLevelBonus = default(FormationBonusData);
        _ProfessionalBonus = default(FormationBonusData);
        for(int i = 0; i < starLevelBonus.Length; i++)
        {
            FormationBonusData data = starLevelBonus[i];
            if(!starLevelPeople.ContainsKey((int)data.condition1))
                continue;
            // The count must equal condition2 exactly, so a row asking for 4 quality-5 heroes does
            // not match when 5 are present; the first matching row in array order wins because of
            // the break.
            if(starLevelPeople[(int)data.condition1] == data.condition2)
            {
                _StarLevelBonus = data;
                break;
            }
        }
        for(int i = 0; i < professionalBonus.Length; i++)
        {
            FormationBonusData data = professionalBonus[i];
            if(!professionalPeople.ContainsKey((int)data.condition1))
                continue;
            if(professionalPeople[(int)data.condition1] == data.condition2)
            {
                _ProfessionalBonus = data;
                break;
            }
        }
    }
}
