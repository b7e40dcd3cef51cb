using System;
using System.Collections;
using Engine.Utility;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Extension;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Guest play as the program sets it up: the start scene's app settings, Launch's interface
	/// manager, AppManager's NetManager, CoreContext.InitManager after the patch, the local
	/// platform login of LoginWindow.OnPromptOk, and OnLoginVisitor's offline mode and server.
	/// </summary>
	public sealed class OfflinePlayFixture
	{
		public OfflinePlayFixture()
		{
			UnityEngine.PlayerLoop.Reset();

			AppSetting settings = new AppSetting();
			settings._Mode = APP_MODE.DEBUG;
			settings._Platform = PLATFORM_PROVIDER.INTERNAL;
			settings._AssetSource = ASSET_SOURCE.LOCAL;
			settings._DataSource = DATA_SOURCE.LOCAL;
			settings._AppVersion = "1.0";
			AppManager._Get.settings = settings;
			InterfaceManager._Get.isInitialised = true;
			NetManager._Get.Init();
			TSingleton<CoreContext>._Get.InitManager();

			Hashtable platformLogin = null;
			TSingleton<DataCommunicationManager>._Get.SendLoginPlatform(HashParameters.Build(
				"PlatformAccount", "guest",
				"phone", 1234567890,
				"plat", PLATFORM_PROVIDER.INTERNAL,
				"onSuccess", (Action<Hashtable>)(message => platformLogin = message)));
			Hashtable data = HashParameters.Get(platformLogin, "data", (Hashtable)null);
			FriendManager._Get.userData.ReadBaseInfo(data);
			FriendManager._Get.userData.ReadPlatformUserInfo(data);

			GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.OFFLINE;
			OfflineDataManager._Get.Init();
		}
	}

	[Collection("PlayerLoop")]
	public class ProtocolTests : IClassFixture<OfflinePlayFixture>
	{
		[Fact]
		public void OfflineRepliesReachTheirCallbacks()
		{
			Hashtable reply = null;
			TSingleton<DataCommunicationManager>._Get.SendGameLogin(HashParameters.Build(
				"onSuccess", (Action<Hashtable>)(message => reply = message)));
			// The offline server answers after 0.2 s of real time, never within the call.
			Assert.Null(reply);
			UnityEngine.PlayerLoop.Run(1f);

			Assert.NotNull(reply);
			Assert.Equal(MessageIDDefine.TCPT_GAMELOGIN_CG, HashParameters.Get(reply, TCPOutPacket.PARAM_MSG, 0));
			Hashtable data = HashParameters.Get(reply, TCPOutPacket.PARAM_DATA, (Hashtable)null);
			Assert.Equal(1u, HashParameters.Get(data, "RoleID", 0u));

			// Read as ServerSelectionWindow does: the battle team holds heroes the player owns.
			FriendManager._Get.OnUserLogin(reply);
			UserData userData = FriendManager._Get.userData;
			Assert.NotNull(userData._MyHeros.GetCharacter(userData._MyTeams._BattleTeam.GetTeamMember(0)));

			// The next request of the start, the task list, comes back as the columns MissionManager reads.
			Hashtable taskReply = null;
			TSingleton<DataCommunicationManager>._Get.SendGetInfo(HashParameters.Build(
				"infoType", (int)GET_INFO_TYPE.TASK_LIST,
				"onSuccess", (Action<Hashtable>)(message => taskReply = message)));
			UnityEngine.PlayerLoop.Run(1f);

			Assert.NotNull(taskReply);
			Assert.Equal(MessageIDDefine.TCPT_INFO_CG, HashParameters.Get(taskReply, TCPOutPacket.PARAM_MSG, 0));
			Hashtable taskData = HashParameters.Get(taskReply, TCPOutPacket.PARAM_DATA, (Hashtable)null);
			Assert.NotNull(HashParameters.Get(taskData, TCPOutPacket.PARAM_GENERAL_TASK_LIST, (Hashtable)null));
		}

		[Fact]
		public void ErrorReplyGoesToTheFailureCallbackAfterTheMessageBox()
		{
			Hashtable succeeded = null;
			Hashtable failed = null;
			ArrayList mailIDs = new ArrayList();
			mailIDs.Add(1);
			// The offline server has no mail, so it answers this request with an errorno.
			TSingleton<DataCommunicationManager>._Get.SendGetMailItem(HashParameters.Build(
				"mailIDList", mailIDs,
				"onSuccess", (Action<Hashtable>)(message => succeeded = message),
				"onFailed", (Action<Hashtable>)(message => failed = message)));
			UnityEngine.PlayerLoop.Run(1f);

			// DoResponse takes the reply as an error and shows it before it calls the caller.
			Assert.Null(succeeded);
			Assert.Null(failed);
			MessageInterface messageInterface = InterfaceManager.GetInterface<MessageInterface>();
			string expected = "[ff0000]" + Localization.Localize(HTTP_MSG_ERROR.MSG_ERROR_RECVMAIL_FAIL.ToString()) + "[-]";
			Assert.Equal(expected, messageInterface.messageBox.textLabel.text);

			// OK on the box hands the error to the failure callback.
			messageInterface.messageBox.okButton.SendMessage("OnClick");
			UnityEngine.PlayerLoop.Step(1f / 30f);

			Assert.Null(succeeded);
			Assert.NotNull(failed);
			Assert.Equal((int)HTTP_MSG_ERROR.MSG_ERROR_RECVMAIL_FAIL, HashParameters.Get(failed, "errorno", 0));
		}
	}
}
