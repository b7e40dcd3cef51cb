/*
 * Fills the boss detail window each time it is shown. It looks up one fixed actor id in
 * DataManager and puts that role's name in the name label. It localizes a background text and a
 * tips text whose keys end in the id, and loads the id's model into the viewer.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;

/// <summary>
/// boss介绍界面
/// </summary>
public class BossInfoDetailsWindow : InterfaceWindow
{
	public UILabel bossBackgroundLabel;
	public UILabel bossTipsLabel;
	public UILabel bossNameLabel;
	public CharacterViewer bossViewer;


	public override void OnShowInterface()
	{
		base.OnShowInterface();
		uint bossId = 1279;

		ActorData ad = TSingleton<DataManager>._Get.GetActorData(bossId);

		GameLayerInterface.SetLabelText(bossNameLabel, string.Format("{0}", ad.RoleName));
		// The key is the prefix followed by the decimal id, so here it is "UI_BOSS_INFO_BG_1279".
		GameLayerInterface.SetLabelText(bossBackgroundLabel, Localization.Localize("UI_BOSS_INFO_BG_" + bossId));
		GameLayerInterface.SetLabelText(bossTipsLabel, Localization.Localize("UI_BOSS_INFO_TIP_" + bossId));
		bossViewer.LoadCharacter(bossId, false);
	}
}
