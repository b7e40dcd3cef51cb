/*
 * Fills a hero preview from the actor record looked up by ID: the model, grade icons, name,
 * skills, attack type and the three maximum stats. Closing the window also closes the
 * ItemPreviewInterface page.
 */
using Game.Data;
using Game.Extension;
using UnityEngine;
using Game.Extension.Utils;

public class CharacterPreviewWindow : InterfaceWindow
{
    public CharacterViewer characterViewer;

    public ImageGrouper skillGrouper;

    public ImageGrouper gradesGrouper;

    public UISprite[] skillSprites;

    public UISprite lightSprite;

    public UILabel nameLabel;

    public UILabel attTypeLabel;

    public UILabel hpLabel;

    public UILabel attLabel;

    public UILabel defLabel;

    public override void OnHideInterface()
    {
        InterfaceManager.CloseInterface<ItemPreviewInterface>();
        base.OnHideInterface();
    }

    public void LoadActor(uint actorID)
    {
        ActorData actor = TSingleton<DataManager>._Get.GetActorData(actorID);
        // Formula works out the three stats from the actor record, passed by ref, before any
        // widget is filled.
        int hp = Formula.CalculateMaxHP(ref actor);
        int att = Formula.CalculateMaxAttack(ref actor);
        int def = Formula.CalculateMaxDefence(ref actor);

        characterViewer.LoadCharacter(actor.RolePID, true);
        // RoleQuality sets both the number of enabled grade icons here and the light sprite chosen
        // below.
        gradesGrouper.SetEnabledCount(actor.RoleQuality);
        GameLayerInterface.SetLabelText(nameLabel, actor.RoleName);
        GameLayerInterface.SetSkillGrouper(skillGrouper, skillSprites, actor);
        // The attack type text is the localized string for the key "UI_ATTTYPE_" followed by the
        // actor's Professinal value.
        GameLayerInterface.SetLabelText(attTypeLabel, string.Format("{0}", Localization.Localize("UI_ATTTYPE_" + actor.Professinal)));
        GameLayerInterface.SetLabelText(hpLabel, string.Format("{0}", hp));
        GameLayerInterface.SetLabelText(attLabel, string.Format("{0}", att));
        GameLayerInterface.SetLabelText(defLabel, string.Format("{0}", def));

        GameLayerInterface.SetHeroLightSprite(lightSprite, actor.RoleQuality);
    }
}
