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
	/// The offline server, reached in guest play as the program starts it (GameFixture).
	/// </summary>
	[Collection("Game")]
	public class ProtocolTests
	{
		public ProtocolTests(GameFixture game)
		{
			game.ToLobby();
		}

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
