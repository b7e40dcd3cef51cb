/*
 * Handles one battle-team slot, putting the hero selected on the embattle interface into it.
 * OnEquip blocks a duplicate character, then sends a change-team-member request with this slot and
 * the hero's current slot. ReceiveEquipHero applies the change to the local battle team, swapping
 * heroes when the incoming one already sat in another slot. It then dispatches refresh events.
 */
using UnityEngine;
using System.Collections;
using Game.Data;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Utils;

public class EquippedItem : MonoExtension
{
    /// <summary>
    /// This item's slot position in the battle team, sent as slotA and written to in
    /// ReceiveEquipHero.
    /// </summary>
    public int index;

    void OnEquip()
    {
        // if selected character is already in battle team, but not in formation enabled team
        // unable to move to different team
        UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
        HeroDataBase character = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
        // Refuses when the battle team already holds a hero with the same config _ID that is not
        // this unique hero, so one character can't appear twice.
        if (user._MyTeams._BattleTeam.ContainsHeroWithConfigID(character._ID) && !user._MyTeams.InBattleTeam(character._UniqueID))
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_EMBATTLE_EXIST_IN_TEAM"), MESSAGE_BOX_TYPE.OK);
            return;
        }

        int characterPrevSlot;
        characterPrevSlot = GlobalMonoSingleton<FriendManager>._Get.GetMyCharactersSlot(character._UniqueID);
        TSingleton<DataCommunicationManager>._Get.SendChangeTeamMember(HashParameters.Build("slotA", (byte)this.index, "slotB", (byte)characterPrevSlot, "teamID", (byte)user._MyTeams._BattleTeam._Index, "heroUniqueID", character._UniqueID, "onSuccess", new System.Action<Hashtable>(ReceiveEquipHero)));
    }

    void ReceiveEquipHero(Hashtable message)
    {
        Hashtable data = HashParameters.Get(message, "data", (Hashtable)null);
        GeneralUtils.Assert(null != data);

        uint inputUnitUniqueId = HashParameters.Get(data, "HeroUniqueID", 0u);
        int slotA = HashParameters.Get(data, "HeroSlotA", (byte)0);
        // The slot's current occupant is read before any change, so it can be moved into the
        // incoming hero's old slot.
        uint originalUniqueId = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMember(this.index);

        // Stays -1 when the incoming hero was not in the team, which skips the swap below.
        int characterPrevSlot = -1;
        for (int i = 0; i < Constant._Max_TeamHerosCount; ++ i)
        {
            uint uniqueId = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMember(i);
            if (uniqueId == inputUnitUniqueId)
            {
                characterPrevSlot = i;
                break;
            }
        }

        Team team = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;

        // For example, hero X in slot 2 placed on slot 0, which holds Y, ends with X in slot 0 and
        // Y in slot 2; if X was not in the team, Y is simply replaced.
        team.RemoveTeamMember(this.index);

        // equip character
        team.SetTeamMember(this.index, inputUnitUniqueId);

        if (characterPrevSlot != -1)
        {
            team.SetTeamMember(characterPrevSlot, originalUniqueId);
        }

        InterfaceManager.DispatchEvent("Refresh.Equipped");
        InterfaceManager.DispatchEvent("Refresh.CharacterProperties");
    }
}
