/// <summary>
/// An ordered list of teams in which each team records this list as its owner and its index at
/// creation. One of the teams is held as the battle team.
/// </summary>
public class Teams : System.Collections.Generic.List<Team> {
    public Team _BattleTeam { get; private set; }
    public CharacterData _Owner { get; set; }
    public Teams() {}
    public bool InTeam(uint characterUniqueId) {
        for (int i = 0; i < Count; i++) {
            if (this[i].Contains(characterUniqueId)) {
                return true;
            }
        }
        return false;
    }
    public bool InBattleTeam(uint characterUniqueId) {
        Game.Extension.Utils.GeneralUtils.Assert(null != _BattleTeam);
        // A battle team must have been set before this is called.
        return _BattleTeam.Contains(characterUniqueId);
    }
    public Team CreateTeam() {
        Team team = new Team();
        team._Owner = this;
        // The index is read before Add, so the first team gets 0 and each later team the next
        // position.
        team._Index = Count;
        Add(team);
        return team;
    }
    public Team GetTeam(int teamIndex) {
        Game.Extension.Utils.GeneralUtils.Assert(teamIndex >= 0 && teamIndex < Count);
        return this[teamIndex];
    }
    public void RemoveTeam(Team team) {
        if (!Contains(team)) {
            return;
        }
        Remove(team);
    }
    public void SetBattleTeam(int index) {
        Game.Extension.Utils.GeneralUtils.Assert(index >= 0 && index < Count);
        SetBattleTeam(this[index]);
    }
    public void SetBattleTeam(Team battleTeam) {
        _BattleTeam = battleTeam;
    }
}
