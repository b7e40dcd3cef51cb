/*
 * Skips itself: as soon as it is shown, the title sequence advances to the next window.
 */
using UnityEngine;

public class TermServicesWindow : InterfaceWindow
{
	public GameObject submitButton;
	public UIToggle[] toggles;

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		InterfaceManager.GetInterface<TitleInterface>().NextWindow();
	}
}
