/*
 * Runs the login step of the title sequence. On show it hides its prompt and account sub-windows
 * and the account entry object. It then switches to online mode and starts the platform SDK login,
 * and the SDK's result is repackaged and sent as a platform login request. After the prompt's OK,
 * a fixed internal-platform request is sent instead, and the visitor path switches to offline
 * mode. Any successful reply lands in ReceiveLoginPlatform, which loads the user data and advances
 * the title sequence.
 */
using System;
using UnityEngine;
using System.Collections;

public class LoginWindow : InterfaceWindow
{
	public InterfaceWindow promptWindow;
	public InterfaceWindow accountWindow;
	public UITexture background;
	public GameObject accountEnter;
	public GameObject visitorEnter;

	private string nickName;

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		promptWindow.Show(false);
		accountWindow.Show(false);

		EnableEnterButtons(false);

		OnLoginPlatform();
	}

	/// <summary>
	/// 消息通知
	/// </summary>
	/// <param name="parameters"></param>
	public void ShowAccountWindow(HashParameters parameters)
	{
		accountWindow.Show(true, parameters);
	}

	private void OnLoginVisitor()
	{
		promptWindow.Show(true);
		GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.OFFLINE;
		Game.Context.DataCommunication.OfflineDataManager._Get.Init();
	}

	private void OnLoginPlatform()
	{
		GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.ONLINE;
		PlatformManager._SDK.Login((HashParameters parameter) =>
		{
			// The role name from the SDK is sent under the key name, and values the SDK leaves out
			// fall back to the defaults given here.
			var message = HashParameters.Build(
				"appId", parameter.Get("appId", string.Empty),
				"PlatformAccount", parameter.Get<string>("PlatformAccount"),
				"phone", parameter.Get<int>("phone", 10086),
				"name", parameter.Get("roleName", string.Empty),
				"plat", PlatformManager._Get.platform,
				"token", parameter.Get("token", string.Empty),
				"onSuccess"
                , new Action<System.Collections.Hashtable>(ReceiveLoginPlatform)
			);

			Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get
				.SendLoginPlatform(message);
		});
	}

	private void OnPromptCancel()
	{
		promptWindow.Show(false);
	}

	private void OnPromptOk()
	{
		promptWindow.Show(false);

		Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get
			.SendLoginPlatform(HashParameters.Build(
				"phone", 1234567890,
				"plat", PLATFORM_PROVIDER.INTERNAL,
				"onSuccess", new Action<System.Collections.Hashtable>(ReceiveLoginPlatform)
				));
	}

	private void ReceiveLoginPlatform(System.Collections.Hashtable message)
	{
		// The same data table feeds both the base info read and the platform user info read.
		var data = HashParameters.Get<System.Collections.Hashtable>(message, "data", null);

		var friendManager = Game.Context.Friend.FriendManager._Get;
		friendManager.userData.ReadBaseInfo(data);
		friendManager.userData.ReadPlatformUserInfo(data);

		InterfaceManager.GetInterface<TitleInterface>().NextWindow();
	}

	private void EnableEnterButtons(bool enable)
	{
		NGUITools.SetActiveSelf(accountEnter, enable);
	}
}
