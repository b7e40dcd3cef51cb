/*
 * Collects an account name and hands it to the onSubmit callback that Translate takes from the
 * caller's parameters. The input's submit event is hooked only while the window is shown. An empty
 * entry brings up a message box and leaves the window open; otherwise the window hides and passes
 * the text on.
 */
using UnityEngine;
using System;
using Game.Extension.Utils;

public class AccountWindow : InterfaceWindow
{
	private Action<string> onSubmitAccount;
	public UIInput accountInput;

	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);

		onSubmitAccount = parameters.Get<Action<string>>("onSubmit", null);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		EventDelegate.Add(accountInput.onSubmit, OnSubmit);
	}

	public override void OnHideInterface()
	{
		EventDelegate.Remove(accountInput.onSubmit, OnSubmit);

		base.OnHideInterface();
	}

    private void OnSubmit()
    {
        Debug.Log("#Submit login account!");
        if (string.IsNullOrEmpty(accountInput.value))
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_LOGIN_ACCOUNT"), MESSAGE_BOX_TYPE.OK, null);
            return;
        }

        Show(false);
        GeneralUtils.Invoke(onSubmitAccount, accountInput.value, false);
    }
}
