/*
 * When shown, it asks the core context to enter the game; the private EnterGame makes the same
 * call.
 */
using UnityEngine;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;

public class EnterWindow : InterfaceWindow
{
	public UILabel version;

	public GameObject enterButton;

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		TSingleton<CoreContext>._Get.EnterGame();
	}

	private void EnterGame()
	{
		TSingleton<CoreContext>._Get.EnterGame();
	}
}
