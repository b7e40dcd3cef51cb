/*
 * Loads the hero selected on the embattle interface into a character viewer each time the window
 * is shown, using the role PID from the hero's actor data.
 */
using UnityEngine;
using Game.Extension.Utils;
using Game.Data;
using Game.Context.Item;
using Game.Context.Friend;

public class SkillWindow : InterfaceWindow
{
    public CharacterViewer characterViewer;

    public override void OnShowInterface()
    {
        base.OnShowInterface();
        HeroDataBase character = (HeroDataBase)InterfaceManager.RequestVariable<EmbattleInterface>("selectedActor");
        characterViewer.LoadCharacter(character._ActorData.RolePID, true);
    }
}
