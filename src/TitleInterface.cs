/*
 * Drives the title screen as a fixed sequence of windows, one per TITLE_STATE value. Showing the
 * page starts at LOGO. Each NextWindow call hides the current window, steps the state by one and
 * shows the window at that index, so child windows advance the sequence by calling NextWindow when
 * they are done. Named events let other code reach the login or server selection window, and each
 * handler acts only when that window's state is current.
 */
using UnityEngine;

public sealed class TitleInterface : InterfacePage
{
	/// <summary>
	/// The values 0 to 5 index titleWindows, so the array must list windows in this order.
	/// </summary>
	private enum TITLE_STATE
	{
		LOGO,
		PATCH,
		LOGIN,
		AD,
		SERVERSELECT,
		ENTER,
	}

	private TITLE_STATE titleState = TITLE_STATE.LOGO;
	public InterfaceWindow[] titleWindows;
	public GameObject topWindow;

	private InterfaceWindow currentWindow;

	protected override void BeforeStart()
	{
		base.BeforeStart();

		titleState = TITLE_STATE.LOGO;
		RegisterEventHandler("Activate.AccountWindow", ActivateAccountWindow);
		RegisterEventHandler("Activate.RoleNameWindow", ActivateRoleNameWindow);
		RegisterEventHandler("Activate.InsetsWindow", ActivateInsetsWindow);
		RegisterEventHandler("Activate.LoginWindow", ActivateLoginWindow);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		
		titleState = TITLE_STATE.LOGO;
		currentWindow = titleWindows[((int)titleState)];
		currentWindow.Show(true);

		NGUITools.SetActiveSelf(topWindow, false);
	}

	public void NextWindow()
	{
		NextWindow(true);
	}

	public void NextWindow(bool hideCurrent)
	{
		// Passing false leaves the old window up, as PatchWindow's fade does while it animates
		// out.
		if(null != currentWindow && hideCurrent)
			DelayHide(currentWindow);

		// Example: from LOGIN (2) this moves to AD (3) and shows titleWindows[3].
		titleState++;

		// The top window is visible only while server selection is current.
		NGUITools.SetActiveSelf(topWindow, titleState == TITLE_STATE.SERVERSELECT);

		currentWindow = titleWindows[((int)titleState)];
		currentWindow.Show(true);
	}

	private void ActivateLoginWindow(HashParameters parameters)
	{
        // Set one step before LOGIN so that NextWindow lands on LOGIN from any state; that call
        // also hides the window that was current.
        titleState = TITLE_STATE.PATCH;
        NextWindow();

		var showAccountWindow = parameters.Get("activateAccountWindow", false);
		if (showAccountWindow)
		{
			var loginWindow = currentWindow as LoginWindow;
			Game.Extension.Utils.GeneralUtils.Assert(null != loginWindow);
			// Showing LoginWindow already ran its OnLoginPlatform, which opens the account window.
		}
	}

	private void ActivateAccountWindow(HashParameters parameters)
	{
		// Ignored outside LOGIN, where currentWindow would not be the login window.
		if (titleState != TITLE_STATE.LOGIN)
			return;

		var loginWindow = currentWindow as LoginWindow;
		Game.Extension.Utils.GeneralUtils.Assert(null != loginWindow);
		loginWindow.ShowAccountWindow(parameters);
	}

	private void ActivateRoleNameWindow(HashParameters parameters)
	{
		if (titleState != TITLE_STATE.SERVERSELECT)
			return;

		var serverSelWindow = currentWindow as ServerSelectionWindow;
		Game.Extension.Utils.GeneralUtils.Assert(null != serverSelWindow);
		serverSelWindow.ShowRoleNameWindow(parameters);
	}

	private void ActivateInsetsWindow(HashParameters parameters)
	{
		if (titleState != TITLE_STATE.SERVERSELECT)
			return;

		var serverSelWindow = currentWindow as ServerSelectionWindow;
		Game.Extension.Utils.GeneralUtils.Assert(null != serverSelWindow);
		serverSelWindow.ShowInsetsWindow(parameters);
	}
}
