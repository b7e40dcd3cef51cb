/*
 * Lets the player pick a game server and finishes login on it. ServerSelectionWindow sorts the
 * server list by id, shows the last used server in its own row and fills a pooled grid with
 * ServerGridItem rows. Selecting a row sends a game login. For a new role, the reply opens the
 * role name window, creates the player and plays the intro slides, then feeds the new player reply
 * back through ReceiveLogin. For an existing role, it loads user, chat and mission data and
 * advances the title sequence.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Data;
using Game.Context;
using Game.Context.Chat;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Notify;

public class ServerGridItem : MonoExtension
{
	public UILabel serverNumLabel;
	public UILabel serverNameLabel;
	public UILabel serverStatusLabel;

	/// <summary>
	/// Outline colours for the status label, one per server state, given as 0 to 255 channel values
	/// divided by 255.
	/// </summary>
	private static Color normalOutline = new Color(2f / 255f, 34f / 255f, 13f / 255f);
	private static Color newOutline = new Color(33f / 255f, 8f / 255f, 71f / 255f);
	private static Color hotOutline = new Color(34f / 255f, 6f / 255f, 2f / 255f);
	private static Color maintainOutline = new Color(10f / 255f, 10f / 255f, 10f / 255f);

	private ServerData serverData;

	protected override void OnRelease()
	{
		GeneralUtils.Destroy(ref serverData);

		base.OnRelease();
	}

	public void SetServer(ref ServerData serverData)
	{
		this.serverData = serverData;

		GameLayerInterface.SetLabelText(serverNumLabel, string.Format(Localization.Localize("UI_TITLE_SERSEL_SERVER"), serverData.id));
		GameLayerInterface.SetLabelText(serverNameLabel, serverData.name);
		var status = (SERVER_STATE)serverData.state;
		// States outside these four keep whatever outline the label had before.
		switch(status)
		{
			case SERVER_STATE.CLOSED: serverStatusLabel.effectColor = maintainOutline; break;
			case SERVER_STATE.NEW: serverStatusLabel.effectColor = newOutline; break;
			case SERVER_STATE.HOT: serverStatusLabel.effectColor = hotOutline; break;
			case SERVER_STATE.NORMAL: serverStatusLabel.effectColor = normalOutline; break;
		}
		// The status text key ends with the state's number, so state 2 reads
		// UI_TITLE_SERSEL_STATUS2.
		GameLayerInterface.SetLabelText(serverStatusLabel, Localization.Localize("UI_TITLE_SERSEL_STATUS" + serverData.state.ToString()));
	}

	private void OnSelectServer()
	{
		NetManager._Get.SelectServer(ref serverData);

		var userData = FriendManager._Get.userData;
		// The login request carries the platform stored on the user during platform login.
		DataCommunicationManager._Get.SendGameLogin(HashParameters.Build(
			"phone", 1234567890,
			"plat", userData._PlatformUserData._Platform,
			"onSuccess", new Action<System.Collections.Hashtable>(ReceiveLogin)
		));
	}

	private void ReceiveLogin(System.Collections.Hashtable message)
	{
		var messageData = HashParameters.Get<System.Collections.Hashtable>(message, "data", null);

		bool isNewRole = HashParameters.Get(messageData, "bNewRole", false);
		// Saved on every reply, so the next visit can show this server in the last server row.
		GlobalConfigs._LastServerID = NetManager._Get._ServerID;
		if (isNewRole)
		{
			// Named events reach the title page, which acts on them only while server selection is
			// current.
			InterfaceManager.DispatchEvent("Activate.RoleNameWindow", HashParameters.Build(
				"onSubmit", new Action<string>((string roleName) =>
				{
					FriendManager._Get.userData.roleName = roleName;

					Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get
						.SendGameNewPlayer(HashParameters.Build(
								"name", FriendManager._Get.userData.roleName,
								"onSuccess", new System.Action<System.Collections.Hashtable>((messageNewPlayer)=>
								{
									InterfaceManager.DispatchEvent("Activate.InsetsWindow", HashParameters.Build(
									"parameter", messageNewPlayer,
									"onNewPlayer", new System.Action<System.Collections.Hashtable>((newPlayer)=>{
										// The new player reply goes through this method again,
										// which takes the existing role path when the reply is not
										// flagged as a new role.
										ReceiveLogin(newPlayer);
									})));
								}),
								"onFailed", new System.Action<System.Collections.Hashtable>(ReceiveGameLoginError)
								));
				})
			));
		}
		else
		{
			if (DeviceInfo.IsAndroid())
			{
				// Example: a last server id of 7 gives "S7".
				string serverId = "S" + GlobalConfigs._LastServerID;
				ServerData mServerData = NetManager._Get.GetServerData(GlobalConfigs._LastServerID);
				string serverName = mServerData.name;
				string roleId = FriendManager._Get.userData.roleID.ToString();
				string rolename = FriendManager._Get.userData.roleName;
				PlatformManager._SDK.SubmitRoleInfo(serverId,serverName,roleId,rolename, "0");
			}
			
			NotifyManager.ForceReinitialize();

			var friendManager = FriendManager._Get;
			friendManager.OnUserLogin(message);

			TSingleton<ChatManager>._Get.ReadChatInfo(messageData);

			// Mission status comes from a separate info request; the title sequence moves on only
			// after that request succeeds.
			Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get
				.SendGetInfo(HashParameters.Build(
						"infoType", 10,
						"onSuccess", new System.Action<System.Collections.Hashtable>((message1)=>{
							messageData = HashParameters.Get<System.Collections.Hashtable>(message1, "data", null);
							var taskArray = HashParameters.Get<System.Collections.Hashtable>(messageData, "TaskList", null);
							// A reply without a task list skips mission setup but still advances.
							if (taskArray != null)
								TSingleton<Game.Context.Mission.MissionManager>._Get.InitMissionsStatus(taskArray);
							InterfaceManager.GetInterface<TitleInterface>().NextWindow();
						})
						));
		}
	}

    private void ReceiveGameLoginError(System.Collections.Hashtable message)
    {
    }
}

/// <summary>
/// Hosts the server grid, the last server row, the role name sub-window and the intro slides; the
/// server list is built when the window prepares to show and dropped when it hides.
/// </summary>
public class ServerSelectionWindow : InterfaceWindow
{
	public UIScrollViewEx scrollView;
	public UIGridEx itemGrid;

	public InterfaceWindow roleNameWindow;
	public SlidesShow slidesShow;

	public ServerGridItem lastServerGrid;

	private List<ServerData> serverList;

	private Action<Hashtable> onNewPlayer;
	private Hashtable newPlayerParameter;

	protected override void BeforeStart()
	{
		base.BeforeStart();

		// The grid builds rows from this prefab and calls OnFillGridItem to bind each one.
		itemGrid._GridItemPrefab = "GUI/Widget/ServerGridItem";
		itemGrid._OnFillGridItem = OnFillGridItem;
	}

	public override void OnPrepareShowInterface()
	{
		base.OnPrepareShowInterface();

		NGUITools.SetActiveSelf(slidesShow._CachedGameObject, false);

		serverList = NetManager._Get.GetServerList();

		// Sorted before both the grid and the last server lookup read it, so grid indexes refer to
		// the sorted order.
		serverList.Sort(SortByID);

		FillLastServer();
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		// An empty list recycles any existing rows instead of creating the grid.
		if (serverList.Count <= 0)
			itemGrid.Recycle();
		else
			itemGrid.Create(scrollView, serverList.Count);
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();

		GeneralUtils.Destroy(ref serverList);
	}

	/// <summary>
	/// 消息通知
	/// </summary>
	/// <param name="parameters"></param>
	public void ShowRoleNameWindow(HashParameters parameters)
	{
		roleNameWindow.Show(true, parameters);
	}

	/// <summary>
	/// 消息通知
	/// </summary>
	/// <param name="parameters"></param>
	public void ShowInsetsWindow(HashParameters parameters)
	{
		// Both values come from ServerGridItem's new player step; the slides play first, and the
		// reply is handed back only when they finish.
		newPlayerParameter = parameters.Get<Hashtable>("parameter", null);
		onNewPlayer = parameters.Get<Action<Hashtable>>("onNewPlayer", null);

		GeneralUtils.Assert(null != newPlayerParameter);
		GeneralUtils.Assert(null != onNewPlayer);

		NGUITools.SetActiveSelf(slidesShow._CachedGameObject, true);
		slidesShow._OnFinished = ShowInsetsFinished;
		slidesShow.StartShow();
	}

	private static int SortByID(ServerData a, ServerData b)
	{
		// Sorts the highest id first: ids 3, 10, 7 become 10, 7, 3.
		if (a.id > b.id)
			return -1;
		else if (a.id < b.id)
			return 1;
		return 0;
	}

	private void ShowInsetsFinished()
	{
		GeneralUtils.Invoke(ref onNewPlayer, newPlayerParameter, true);
		newPlayerParameter = null;
	}

	private void FillLastServer()
	{
		var lastServerID = GlobalConfigs._LastServerID;
		// -1 means no server has been used yet.
		NGUITools.SetActiveSelf(lastServerGrid._CachedGameObject, lastServerID != -1);
		if (lastServerID != -1)
		{
			// If the saved id is missing from the list, the last server row is hidden.
			var lastServerIndex = serverList.FindIndex((obj) => { return obj.id == lastServerID; });
			if (lastServerIndex >= 0)
			{
				var lastServerData = serverList[lastServerIndex];
				lastServerGrid.SetServer(ref lastServerData);
			}
			else
				NGUITools.SetActiveSelf(lastServerGrid._CachedGameObject, false);
		}
	}

	private void OnNextStep()
	{
		slidesShow.NextStep();
	}

	private void OnSkip()
	{
		slidesShow.Skip();
	}

	private void OnPrevWindow()
	{
		// Returns to login with the flag that asks for the account window.
		InterfaceManager.DispatchEvent("Activate.LoginWindow", HashParameters.Build(
			"activateAccountWindow", true
		));
	}

	private void OnFillGridItem(UIGridItem gridItem)
	{
		var item = gridItem.GetComponent<ServerGridItem>();
		// The grid index maps straight into the sorted list.
		var itemData = serverList[gridItem.index];
		item.SetServer(ref itemData);
	}
}
