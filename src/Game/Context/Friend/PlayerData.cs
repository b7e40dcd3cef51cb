/*
 * Holds a friend-side player record. On top of CharacterData, it keeps the last-played hero, the
 * last login time, and two cooldowns computed from response timestamps. Update counts the
 * cooldowns down each frame, and FriendManager calls it for every friend.
 */
using UnityEngine;
using System.Collections;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Utils;

namespace Game.Context.Friend
{
    public class PlayerData : CharacterData
    {
        public uint _LatestActorID;
        public uint _LatestActorLevel;
        public uint _LastLoginTime;
        public float _SummonCoolTime;
        public float _FriendPointCoolTime;
        public bool _IsFriend;


        public override void Update()
        {
            base.Update();
            
            _FriendPointCoolTime -= Time.deltaTime;			//需要外部用到这个数据来Update
            _SummonCoolTime -= Time.deltaTime;
        }


        public override void ReadBaseInfo(Hashtable characterInfo)
        {
            base.ReadBaseInfo(characterInfo);

            _LatestActorID = HashParameters.Get<uint>(characterInfo, "NearestHero", 0);
            _LatestActorLevel = HashParameters.Get<uint>(characterInfo, "HeroLevl", 1);
            _LastLoginTime = HashParameters.Get<uint>(characterInfo, "LastLogin", 0);

            uint lastGive = HashParameters.Get<uint>(characterInfo, "LastGive", 0);
            // Remaining cooldown is the full cooldown minus the time since the last gift. For
            // example, a cooldown of 3600 with client time 10000 and LastGive 9000 leaves 2600.
            // The summon cooldown below is computed the same way from InviteTime.
            _FriendPointCoolTime = Constant._FriendPoint_CoolTime - (GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime - lastGive);

            uint inviteTime = HashParameters.Get<uint>(characterInfo, "InviteTime", 0);
            _SummonCoolTime = Constant._SummonFriend_CoolTime - (GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime - inviteTime);
        }

        public override void ReadCharacterInfo(Hashtable characterInfo)
        {
            base.ReadCharacterInfo(characterInfo); 
            ReadPlatformUserInfo(characterInfo);
        }

        public override void ReadTeamsInfo(Hashtable characterInfo)
        {
            // Builds a new team from PlayHeroUniqueID in array order, with ids defaulting to 0,
            // and makes it the battle team. Without the array, the teams stay as they were.
            ArrayList arrHeroDatas = HashParameters.Get<ArrayList>(characterInfo, "PlayHeroUniqueID");
            if (arrHeroDatas != null)
            {
                Team team = _MyTeams.CreateTeam();
                for (int i = 0; i < arrHeroDatas.Count; ++i)
                {
                    team.SetTeamMember(i, 0u);
                    if (i < arrHeroDatas.Count)
                        team.SetTeamMember(i, HashParameters.Get<uint>(arrHeroDatas, i, 0));
                }
                _MyTeams.SetBattleTeam(team);
                
            }
        }
    }
}
