using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Context.Mail;
using Game.Data;
using Game.Extension.Utils;
using Game.Net.HTTP;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Online play: the account login and the server list, against the game-server stand-in
	/// (stubs/GameServer), which each test starts as a process of its own and ends. Another
	/// player's client is a plain request to it.
	/// </summary>
	[Collection("Game")]
	public class OnlineTests : IDisposable
	{
		const string Row = GameFixture.Title + "/ServerSelectionWindow/ScrollView/Grid/ServerGridItem(Clone)";
		const string RoleName = GameFixture.Title + "/ServerSelectionWindow/RoleNameWindow";
		const string Guide = "_InterfaceManager/GuideInterface(Clone)";
		const string Reward = "_InterfaceManager/LevelInterface(Clone)/ResultWindow/Reward";
		const string Mail = "_InterfaceManager/MailInterface(Clone)";

		readonly GameFixture game;
		readonly Process server;
		readonly StringBuilder serverLog = new StringBuilder();
		readonly string mailFile = Path.Combine(AppContext.BaseDirectory, "Mail.json");
		string serverUrl;

		public OnlineTests(GameFixture game)
		{
			this.game = game;
			File.Delete(mailFile);
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\"");
			start.RedirectStandardOutput = true;
			start.Environment["UNITY_PERSISTENT_PATH"] = Path.Combine(AppContext.BaseDirectory, "persistent-server");
			server = Process.Start(start);
			server.OutputDataReceived += (sender, e) =>
			{
				lock (serverLog) serverLog.AppendLine(e.Data);
				if (null != e.Data && e.Data.StartsWith("# Game server at "))
					serverUrl = e.Data.Substring(17).Split(',')[0];
			};
			server.BeginOutputReadLine();
			for (int i = 0; i < 300 && null == serverUrl && !server.HasExited; i++)
				System.Threading.Thread.Sleep(100);
			Assert.True(null != serverUrl, "no game server: " + serverLog);
		}

		public void Dispose()
		{
			server.Kill();
			server.WaitForExit();
			File.Delete(mailFile);
		}

		[Fact]
		public void ANewAccountNamesItsRolePlaysTheTutorialAndReachesTheLobby()
		{
			// Another player's role holds the name "Taken".
			Post("holder", 11, "name", "Taken");

			game.ToLogin();
			game.TakeErrors();
			game.Type(GameFixture.Title + "/LoginWindow/AccountWindow/AccountInput", "newcomer");
			Assert.True(game.WaitFor(() => game.IsShown(Row)), "no server list");
			game.Send(Row, "OnSelectServer");
			Assert.True(game.WaitFor(() => game.IsShown(RoleName)), "no role name window");
			game.Type(RoleName + "/RoleNameInput", "Taken");
			game.Send(RoleName + "/EnterGame", "OnClick");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<MessageInterface>()), "the taken name passed");
			Assert.Equal("[ff0000]" + Localization.Localize("MSG_ERROR_HADNEWROLE_NAME") + "[-]",
				InterfaceManager.GetInterface<MessageInterface>().messageBox.textLabel.text);
			game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/OkButton", "OnClick");

			// The server row again: still no role, so the name is asked again.
			game.Send(Row, "OnSelectServer");
			Assert.True(game.WaitFor(() => game.IsShown(RoleName)), "no role name window");
			game.Type(RoleName + "/RoleNameInput", "Newcomer");
			game.Send(RoleName + "/EnterGame", "OnClick");

			// A new player: the tutorial level, and the guide's first step.
			GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
			Assert.True(game.WaitFor(() => game.IsShown(Guide) && guide.dialogLabel.gameObject.activeInHierarchy, 20f), "no tutorial");
			Assert.Equal("GUIDE_BASE_FIGHT_1", guide.dialogLabel.text);
			Assert.Equal(Constant._TutorialLevelId, LevelManager._CurrentId);

			// Its steps, each a tap once it shows: move, attack, the skill, the end of the fight.
			string[] tips = { "GUIDE_BASE_FIGHT_2", "GUIDE_BASE_FIGHT_3", "GUIDE_BASE_FIGHT_4" };
			foreach (string tip in tips)
			{
				game.Send(Guide + "/Mask", "OnClick");
				Assert.True(game.WaitFor(() => guide.tipLabel.gameObject.activeInHierarchy && guide.tipLabel.text == tip, 60f), "no step " + tip);
			}
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(game.WaitFor(() => guide.dialogLabel.gameObject.activeInHierarchy && guide.dialogLabel.text == "GUIDE_BASE_FIGHT_5", 60f), "the fight did not end");
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/Box2") && game.Find(Reward + "/Box2").GetComponent<BoxCollider>().enabled, 30f), "no reward boxes");
			game.Send(Reward + "/Box2", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/Next")), "no next button");
			game.Send(Reward + "/Next", "OnClick");

			// The lobby of the role, its tutorial at the dungeon now; then the settings' logout.
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Equal("Newcomer", InterfaceManager.GetInterface<LobbyInterface>().nameLabel.text);
			Assert.True(game.WaitFor(() => CoreContext._Get._TutorialId == TUTORIAL_ID.DUNGEON));
			game.Send(GameFixture.Lobby + "/MySelfMenu/ConfigButton", "OnClick");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<SystemConfigInterface>()), "no settings");
			game.Send("_InterfaceManager/SystemConfigInterface(Clone)/Audio/Sounds/Off", "OnClick");
			Assert.False(GlobalConfigs._SoundsEnabled);
			game.Send("_InterfaceManager/SystemConfigInterface(Clone)/Audio/Sounds/On", "OnClick");
			Assert.True(GlobalConfigs._SoundsEnabled);
			Logout();
			Assert.Empty(game.TakeErrors());
			Assert.DoesNotContain("Exception: ", serverLog.ToString());
		}

		[Fact]
		public void AMailInTheServersFileIsCollected()
		{
			// A role that played its tutorial through, and 500 silver in its mail.
			Post("postman", 11, "name", "Postman");
			Post("postman", 42, "guid", (int)TUTORIAL_ID.MASTER);
			File.WriteAllText(mailFile, "{\"postman\": [{\"MailID\": 1, \"ItemType\": 0, \"Param1\": 1, \"Param2\": 500, \"Days\": 7}]}");

			game.ToLogin();
			game.TakeErrors();
			game.Type(GameFixture.Title + "/LoginWindow/AccountWindow/AccountInput", "postman");
			Assert.True(game.WaitFor(() => game.IsShown(Row)), "no server list");
			game.Send(Row, "OnSelectServer");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			uint silver = Game.Context.Friend.FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SLIVER);

			game.Send(GameFixture.Lobby + "/MySelfMenu/MailButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Mail + "/ScrollView/Grid/MailGridItem(Clone)")), "no mail");
			game.Send(Mail + "/ScrollView/Grid/MailGridItem(Clone)/Get", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown("_InterfaceManager/RewardInterface(Clone)/RewardMoneyWindow")), "no reward");
			game.Send("_InterfaceManager/RewardInterface(Clone)/RewardMoneyWindow/Ok", "OnClick");
			Assert.Empty(MailManager._Get.GetMailList());
			Assert.Equal("{\"postman\":[]}", File.ReadAllText(mailFile));

			game.Send(Mail + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			GameMoney money = InterfaceManager.GetInterface<LobbyInterface>().GetComponentInChildren<GameMoney>();
			Assert.Equal((silver + 500).ToString(), money.silverLabel.text);
			Assert.Empty(game.TakeErrors());
			Logout();
			Assert.DoesNotContain("Exception: ", serverLog.ToString());
		}

		[Fact]
		public void TheFGwanPluginSignsInToTheGameLoginAndAPaymentAnswersUnpaid()
		{
			const string Shop = "_InterfaceManager/ShopInterface(Clone)";
			game.ToLogin();
			game.TakeErrors();
			// The FGwan platform's SDK, as PlatformManager creates it for that setting (the game runs on
			// the INTERNAL one); the login window, shown again by the server list's Back, signs in through
			// the plugin.
			PlatformManager._Get.Init(PLATFORM_PROVIDER.FGwan);
			try
			{
				game.Send(GameFixture.Title + "/LoginWindow/VisitorEnter", "OnClick");
				game.Send(GameFixture.Title + "/LoginWindow/PromptWindow/Ok", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(Row)), "no server list");
				game.Send(GameFixture.Title + "/ServerSelectionWindow/Back", "OnClick");
				UserData user = FriendManager._Get.userData;
				Assert.True(game.WaitFor(() => PLATFORM_PROVIDER.FGwan == user._PlatformUserData._Platform && game.IsShown(Row)), "no FGwan sign-in");
				Assert.NotEmpty(user.appId);

				// The plugin's account has a role that played its tutorial through: the game login
				// (plat 1, that account) reaches its lobby.
				string account = user._PlatformUserData._UserId;
				Post(account, 11, "name", "Payer");
				Post(account, 42, "guid", (int)TUTORIAL_ID.MASTER);
				game.Send(Row, "OnSelectServer");
				Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
				Assert.Equal("Payer", InterfaceManager.GetInterface<LobbyInterface>().nameLabel.text);

				// 60 diamonds for real money: unpaid, so no refresh of the payment is asked of the server.
				game.Send(GameFixture.Lobby + "/MySelfMenu/ShopButton", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(Shop)), "no shop");
				game.Send(Shop + "/Tabs/Diamond", "OnClick");
				game.Send(Shop + "/ScrollView/Grid/ShopItemGridItem(Clone)[3]/Buy", "OnClick");
				game.Wait(1f);
				HttpMessageHandlers.Handlers refresh;
				Assert.False(HttpMessageHandlers.GetHandlers(MessageIDDefine.TCPT_MONTHCARDSTATE_CG, out refresh), "a payment went through");
				// Paid (the test's own switch): the refresh is asked.
				FGwanActivity.Paid = true;
				game.Send(Shop + "/ScrollView/Grid/ShopItemGridItem(Clone)[3]/Buy", "OnClick");
				Assert.True(game.WaitFor(() => HttpMessageHandlers.GetHandlers(MessageIDDefine.TCPT_MONTHCARDSTATE_CG, out refresh)), "no refresh");

				// The settings' logout through the plugin, back to the title, which signs in again.
				game.Send(Shop + "/Back", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
				game.Logout();
				Assert.True(game.WaitFor(() => game.IsShown(Row)), "no title");
				Assert.Empty(game.TakeErrors());
			}
			finally
			{
				FGwanActivity.Paid = false;
				UnityUtils.Destroy(PlatformManager._SDK.gameObject);
				PlatformManager._Get.Init(PLATFORM_PROVIDER.INTERNAL);
			}
			// Back to the account login of the INTERNAL platform.
			game.Send(GameFixture.Title + "/ServerSelectionWindow/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Title + "/LoginWindow/AccountWindow")), "no account login");
			Assert.DoesNotContain("Exception: ", serverLog.ToString());
		}

		/// <summary>
		/// The settings' logout, back to the account login (the server is gone after the test).
		/// </summary>
		void Logout()
		{
			game.Logout();
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Title + "/LoginWindow/AccountWindow")), "no account login");
		}

		/// <summary>
		/// A request of another player's client: {mac, acc, msg, data} with one value.
		/// </summary>
		void Post(string account, int msg, string key, object value)
		{
			Hashtable data = new Hashtable();
			data.Add(key, value);
			Hashtable request = new Hashtable();
			request.Add("mac", "");
			request.Add("acc", account);
			request.Add("msg", msg);
			request.Add("data", data);
			using (HttpClient client = new HttpClient())
				client.PostAsync(serverUrl, new StringContent(MiniJSON.jsonEncode(request))).Result.EnsureSuccessStatusCode();
		}
	}
}
