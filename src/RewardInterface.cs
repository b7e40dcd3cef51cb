/*
 * Routes reward notifications to one of three windows on this page. ActivateReward checks the keys
 * of the content table and dispatches it again as Activate.Equipment, Activate.Hero or
 * Activate.Money, each of which opens its window with the parameters. Hiding the page hides all
 * three windows first.
 */
using UnityEngine;
using System.Collections;
using Game.Data;
using Game.Extension.Utils;
using Game.Context;
using Game.Extension;

public class RewardInterface : InterfacePage
{
    public InterfaceWindow rewardHeroWindow = null;

    public InterfaceWindow rewardMoneyWindow = null;

    public InterfaceWindow rewardEquipmentWindow = null;

    protected override void BeforeStart()
    {
        base.BeforeStart();

        // These handlers are registered once, before the page starts, and bind the four event
        // names used below.
        this.RegisterEventHandler("Activate.Reward", this.ActivateReward);
        this.RegisterEventHandler("Activate.Equipment", this.ActivateEquipment);
        this.RegisterEventHandler("Activate.Money", this.ActivateMoney);
        this.RegisterEventHandler("Activate.Hero", this.ActivateHero);
    }

    public override void OnHideInterface()
    {
        this.rewardMoneyWindow.Show(false);
        this.rewardHeroWindow.Show(false);
        this.rewardEquipmentWindow.Show(false);

        base.OnHideInterface();
    }

    private void ActivateReward(HashParameters parameters)
	{
        System.Collections.Hashtable content = parameters.Get<System.Collections.Hashtable>("content");
        GeneralUtils.Assert(null != content);

        // Equipment keys are tested before hero keys, so content carrying both opens the equipment
        // window, and content with neither counts as money.
        if (content.ContainsKey("EquipMent") || content.ContainsKey("EquipMentInfo"))
        {
            // The content is wrapped in a fresh HashParameters under the same "content" key that
            // the windows' Translate reads.
            InterfaceManager.DispatchEvent("Activate.Equipment", HashParameters.Build("content", content));
        }
        else if (content.ContainsKey("HeroID") || content.ContainsKey("HeroInfo"))
        {
            InterfaceManager.DispatchEvent("Activate.Hero", HashParameters.Build("content", content));
        }
        else
        {
            InterfaceManager.DispatchEvent("Activate.Money", HashParameters.Build("content", content));
        }
	}

    private void ActivateEquipment(HashParameters parameters)
    {
        this.rewardEquipmentWindow.Show(true, parameters);
    }

    private void ActivateMoney(HashParameters parameters)
    {
        this.rewardMoneyWindow.Show(true, parameters);
    }

    private void ActivateHero(HashParameters parameters)
    {
        this.rewardHeroWindow.Show(true, parameters);
    }
}
