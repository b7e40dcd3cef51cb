/*
 * Fills one material-list row with a localized sentence naming two commanders and the actor they
 * produce. The sentence is drawn by a MixLabel whose labels and sprites come from pools supplied
 * by the window.
 */
using UnityEngine;
using System.Collections;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using System.Collections.Generic;

public class MaterialGridItem : MonoExtension
{
	public MixLabel messageLabel;

    /// <summary>
    /// Must run before SetMaterial so the MixLabel has pools to draw from; MaterialWindow calls it
    /// on every fill.
    /// </summary>
    public void SetPool(Queue<UILabel> labelPool, Queue<UISprite> spritePool)
    {
        messageLabel._LabelPool = labelPool;
        messageLabel._SpritePool = spritePool;
    }

    public void SetMaterial(ref RechangeData data)
    {
        ActorData secondCommanderData = TSingleton<DataManager>._Get.GetActorData(data.secondCommander);
        ActorData mainCommanderData = TSingleton<DataManager>._Get.GetActorData(data.mainCommander);
        ActorData actorData = TSingleton<DataManager>._Get.GetActorData(data.result1);

        /// 清除原有组件
        messageLabel.Clear();

        float height = 0;

        // The template gets quality and name pairs in a fixed order: main commander, second
        // commander, then the resulting actor.
        string text = string.Format(Localization.Localize("UI_COMPOSE_MATERIAL"), mainCommanderData.RoleQuality, mainCommanderData.RoleName,
                    secondCommanderData.RoleQuality, secondCommanderData.RoleName, actorData.RoleQuality, actorData.RoleName);
		messageLabel.SetText(text, out height);
    }
}
