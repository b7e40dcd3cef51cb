/*
 * Collects a role name and hands it to the onSubmit callback given in Translate. While shown, it
 * trims the input on every change. It also keeps random name data, loaded from a JSON text asset,
 * for the random-name action; hiding drops that data, so the next show loads it again. A name over
 * the byte limit brings up a message box and keeps the window open.
 */
using Game.Data;
using System;
using UnityEngine;
using System.Text;
using Game.Extension.Utils;

public class RoleNameWindow : InterfaceWindow
{
	private static int MAX_ROLE_NAME = 14;

	public UIInput roleNameInput;

	private Action<string> onSubmitRoleName;
	private RandomNameData randomNameData;

	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);

		onSubmitRoleName = parameters.Get<Action<string>>("onSubmit", null);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		EventDelegate.Add(roleNameInput.onChange, OnNameChanged);

		if (null == randomNameData)
		{
			var randomText = UnityUtils.Load<TextAsset>("Data/Localization/RandomName", false);
			randomNameData = LitJson.JsonMapper.ToObject<RandomNameData>(randomText.text);
		}
	}

	public override void OnHideInterface()
	{
		EventDelegate.Remove(roleNameInput.onChange, OnNameChanged);

		GeneralUtils.Destroy(ref randomNameData);

		base.OnHideInterface();
	}

	private void OnRandomName()
	{
		GeneralUtils.Assert(null != randomNameData);

		roleNameInput.value = randomNameData.GetRandomName();
	}

	private void OnEnterGame()
	{
        // The limit counts bytes in Encoding.Default, not characters; with a UTF-8 default, five
        // three-byte characters give 15 bytes and are refused.
        int nameLength = Encoding.Default.GetByteCount(roleNameInput.value);
        if (nameLength > MAX_ROLE_NAME)
        {
            InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(Localization.Localize("UI_TITLE_MAX_NICK"), MESSAGE_BOX_TYPE.OK, null);
            return;
        }

        Show(false);

		GeneralUtils.Invoke(onSubmitRoleName, roleNameInput.value, false);
	}

	private void OnNameChanged()
	{
		string role_name = roleNameInput.value;
		role_name = role_name.Trim();
		// A trimmed value trims to itself, so writing it back settles after one pass.
		roleNameInput.value = role_name;
	}
}
