/*
 * Reads an opponent's character data. It accepts either the usual layout or an older layout nested
 * under an "Enemy" key, which it first rewrites into the usual HeroInfo/EquipMentInfo form. After
 * the base read and the platform player data, it loads the heroes and builds one team from their
 * unique ids, which becomes the battle team.
 */
namespace Game.Context.Friend
{
    using Game.Context.Item;
    using Game.Data;
    using Game.Extension;
    using Game.Extension.Utils;
    using System;
    using System.Collections;
    using UnityEngine;

    public class EnemyData : CharacterData
    {
        public EnemyData()
        {
        }

        /// <summary>
        /// BackwardCompatibility must run first. All later reads expect the converted table. A
        /// converted table has no HeroTeams key, so the base team read returns early, and
        /// ReadPVPTeamInfo builds the team instead.
        /// </summary>
        public override void ReadCharacterInfo(Hashtable characterInfo)
        {
            characterInfo = this.BackwardCompatibility(characterInfo);
            base.ReadCharacterInfo(characterInfo);
            base.ReadPlatformUserInfo(characterInfo);
            this.ReadPVPTeamInfo(characterInfo);
        }

        /// <summary>
        /// Without an "Enemy" key, the table is returned unchanged. With one, a new table is built.
        /// It holds Account, Name, HeroInfo, and EquipMentInfo when equipment ids are present.
        /// </summary>
        private Hashtable BackwardCompatibility(Hashtable characterInfo)
        {
            Hashtable enemy = HashParameters.Get<Hashtable>(characterInfo, "Enemy", null);
            if (enemy != null)
            {
                Hashtable team = HashParameters.Get<Hashtable>(enemy, "Team", null);
                // The HID list is required, because its length sets how many heroes are made.
                ArrayList heroIds = HashParameters.Get<ArrayList>(team, "HID", null);
                GeneralUtils.Assert(null != heroIds);
                ArrayList levels = HashParameters.Get<ArrayList>(team, "CL", null);
                ArrayList strengthenLevels = HashParameters.Get<ArrayList>(team, "CSL", null);
                Hashtable result = new Hashtable();
                Hashtable heroInfo = new Hashtable();
                result.Add("HeroInfo", heroInfo);
                result.Add("Account", HashParameters.Get<string>(enemy, "account", string.Empty));
                result.Add("Name", HashParameters.Get<string>(enemy, "name", string.Empty));
                ArrayList uniqueIds = new ArrayList();
                ArrayList exps = new ArrayList();
                heroInfo.Add("CurExp", exps);
                heroInfo.Add("UniqueID", uniqueIds);
                heroInfo.Add("CurSLevl", strengthenLevels);
                heroInfo.Add("HeroID", heroIds);
                // Unique ids are assigned 1-based by position. Three hero ids get unique ids 1, 2
                // and 3.
                for (int i = 0; i < heroIds.Count; i++)
                {
                    uniqueIds.Add((uint) (i + 1));
                    // An experience value is added only where a level exists for that index, so
                    // exps can be shorter than heroIds. A hero id of 0 gets experience 0.
                    // Otherwise the value is the maximum experience for that level under the
                    // hero's RoleExpID.
                    if ((levels != null) && (i < levels.Count))
                    {
                        uint heroId = HashParameters.Get<uint>(heroIds, i, 0);
                        uint exp = 0;
                        if (heroId > 0)
                        {
                            ActorData actorData = DataManager._Get.GetActorData(heroId);
                            exp = (uint)DataManager._Get.GetMaxExpByLevel(actorData.RoleExpID, HashParameters.Get<int>(levels, i, 0));
                        }
                        exps.Add(exp);
                    }
                }
                ArrayList equipmentIds = HashParameters.Get<ArrayList>(team, "EID", null);
                if (equipmentIds != null)
                {
                    Hashtable equipmentInfo = new Hashtable();
                    ArrayList equipmentUniqueIds = new ArrayList();
                    ArrayList ownerIds = new ArrayList();
                    equipmentInfo.Add("UniqueID", equipmentUniqueIds);
                    equipmentInfo.Add("EquipMentID", equipmentIds);
                    equipmentInfo.Add("BUID", ownerIds);
                    result.Add("EquipMentInfo", equipmentInfo);
                    for (int j = 0; j < uniqueIds.Count; j++)
                    {
                        uint heroUniqueId = HashParameters.Get<uint>(uniqueIds, j, 0);
                        if (heroUniqueId != 0)
                        {
                            for (int k = 0; k < 4; k++)
                            {
                                // Each hero owns four consecutive slots in the EID list. For the
                                // hero at j=1 (unique id 2) and k=2, slotIndex is 6. That slot
                                // gets equipment unique id 7 and owner 2.
                                int slotIndex = (j * 4) + k;
                                uint equipmentId = HashParameters.Get<uint>(equipmentIds, slotIndex, 0);
                                if (equipmentId == 0)
                                {
                                    // An empty slot adds unique id 0 and owner 0, so the
                                    // UniqueID and BUID lists keep the same length.
                                    equipmentUniqueIds.Add(0u);
                                    ownerIds.Add(0u);
                                }
                                else
                                {
                                    equipmentUniqueIds.Add((uint)slotIndex + 1);
                                    ownerIds.Add(heroUniqueId);
                                }
                            }
                        }
                    }
                }
                return result;
            }
            return characterInfo;
        }

        /// <summary>
        /// Requires HeroInfo.UniqueID, with at most _Max_TeamHerosCount entries. It loads the
        /// heroes and then fills every slot of one new team, up to the maximum. Each slot reads
        /// index i with a fallback of 0, so indexes past the list's end are still read. The team is
        /// then made the battle team.
        /// </summary>
        private void ReadPVPTeamInfo(Hashtable characterInfo)
        {
            Hashtable heroInfo = HashParameters.Get<Hashtable>(characterInfo, "HeroInfo", null);
            GeneralUtils.Assert(null != heroInfo);
            ArrayList uniqueIds = HashParameters.Get<ArrayList>(heroInfo, "UniqueID", null);
            GeneralUtils.Assert(null != uniqueIds);
            GeneralUtils.Assert(uniqueIds.Count <= Constant._Max_TeamHerosCount);
            this.ReadOwnedHerosInfo(characterInfo);
            Team team = base._MyTeams.CreateTeam();
            for (int i = 0; i < Constant._Max_TeamHerosCount; i++)
            {
                team.SetTeamMember(i, HashParameters.Get<uint>(uniqueIds, i, 0));
            }
            base._MyTeams.SetBattleTeam(team);
        }
    }
}
