using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Context.Mail;
using Game.Context.Mission;
using Game.Extension;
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
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Reward = Level + "/ResultWindow/Reward";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";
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
		public void ANewAccountNamesItsRoleAndTheGuideLeadsItThroughEveryTutorial()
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

			// A new player: the tutorial level and the base fight, each step a tap once it shows; the
			// hero of its reward box comes with the tutorial's completion.
			Assert.True(game.WaitFor(() => "GUIDE_BASE_FIGHT_1" == GuideText(), 20f), "no tutorial");
			Assert.Equal(Constant._TutorialLevelId, LevelManager._CurrentId);
			Tutorial("GUIDE_BASE_FIGHT_2", "GUIDE_BASE_FIGHT_3", "GUIDE_BASE_FIGHT_4", "GUIDE_BASE_FIGHT_5");
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(Boxes(), "the base fight was lost");
			UserData user = FriendManager._Get.userData;
			Assert.True(user._MyHeros.ContainsCharacterWithConfigId(274));

			// The lobby of the role; the first login's sign-in calendar closed, the guide takes the
			// hero into the team, one-shot item 128 (paid by the tutorial's 200 diamonds) into level 1.
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby + "/SignInWindow")), "no lobby");
			Assert.Equal("Newcomer", InterfaceManager.GetInterface<LobbyInterface>().nameLabel.text);
			game.Send(GameFixture.Lobby + "/SignInWindow/Close", "OnClick");
			Assert.True(game.WaitFor(() => "GUIDE_DUNGEON_1" == GuideText()), "no dungeon tutorial");
			Tutorial("GUIDE_DUNGEON_2", "GUIDE_DUNGEON_3", "GUIDE_DUNGEON_6", "GUIDE_DUNGEON_7", "GUIDE_DUNGEON_8",
				"GUIDE_DUNGEON_9", "GUIDE_DUNGEON_10");
			Assert.Equal(274u, FriendManager._Get.GetMyCharacterDataBySlotIndex(3)._ID);
			Tutorial("GUIDE_DUNGEON_1", "GUIDE_DUNGEON_2", "GUIDE_DUNGEON_3", "GUIDE_DUNGEON_12", "GUIDE_DUNGEON_13",
				"GUIDE_DUNGEON_14");
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level) && LevelManager._IsLevelControlEnable), "no battle");
			Assert.True(CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_ATT2));
			Assert.Equal(3u, user.GetMoney(MONEY_TYPE.MT_GOLD));
			// The heroes stand: the player taps the enemies' leader until the level is clear.
			for (int i = 0; i < 30 && !BoxesOpen(); i++)
			{
				if (null != GameObject.Find("BOSS_1002_Zhang Jiao"))
					game.Tap("BOSS_1002_Zhang Jiao");
				game.Wait(2f);
			}
			Assert.True(Boxes(), "level 1 was lost");
			Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
			game.Send(Summary + "/Buttons/Submit", "OnClick");

			// The first clear's achievement, claimed by the guide; a hero from the shop, set as the
			// team's leader; the second level, then the auto button.
			Assert.True(game.WaitFor(() => "GUIDE_MISSION_1" == GuideText()), "no mission tutorial");
			Assert.True(TSingleton<MissionManager>._Get.HasRewardsNotReceived(MISSION_CATEGORY.ACCOMPLISHMENT));
			Tutorial("GUIDE_MISSION_2", "GUIDE_MISSION_3", "GUIDE_MISSION_4", "GUIDE_SHOP_1", "GUIDE_SHOP_2", "GUIDE_SHOP_3",
				"GUIDE_SHOP_4", "GUIDE_SHOP_5", "GUIDE_SHOP_6", "GUIDE_TEAM_1");
			Assert.False(TSingleton<MissionManager>._Get.HasRewardsNotReceived(MISSION_CATEGORY.ACCOMPLISHMENT));
			Tutorial("GUIDE_TEAM_2", "GUIDE_TEAM_3", "GUIDE_TEAM_4", "GUIDE_TEAM_5", "GUIDE_TEAM_6", "GUIDE_TEAM_7",
				"GUIDE_TEAM_8", "GUIDE_TEAM_9", "GUIDE_TEAM_10", "GUIDE_NEXT_DUNGEON_1");
			Assert.True(TSingleton<DataManager>._Get.IsHeroFromTutorialShop((int)FriendManager._Get.GetMyCharacterDataBySlotIndex(1)._ID));
			Tutorial("GUIDE_NEXT_DUNGEON_2", "GUIDE_NEXT_DUNGEON_3", "GUIDE_NEXT_DUNGEON_4", "GUIDE_NEXT_DUNGEON_5",
				"GUIDE_NEXT_DUNGEON_6", "GUIDE_NEXT_DUNGEON_7", "GUIDE_NEXT_DUNGEON_8");
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(Boxes(), "level 2 was lost");
			Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
			Assert.False(game.IsShown(Guide));
			game.Send(Summary + "/Buttons/Submit", "OnClick");

			// Friends: the tutorial's friend request accepted; its friend summoned in the third level.
			Assert.True(game.WaitFor(() => "GUIDE_FRIEND_1" == GuideText()), "no friend tutorial");
			Tutorial("GUIDE_FRIEND_2", "GUIDE_FRIEND_3", "GUIDE_FRIEND_4", "GUIDE_FRIEND_5", "GUIDE_FRIEND_6", "GUIDE_FRIEND_7",
				"GUIDE_FRIEND_8", "GUIDE_FRIEND_9", "GUIDE_FRIEND_10", "GUIDE_FRIEND_11", "GUIDE_FRIEND_DUNGEON_1",
				"GUIDE_FRIEND_DUNGEON_2", "GUIDE_FRIEND_DUNGEON_3", "GUIDE_FRIEND_DUNGEON_4", "GUIDE_FRIEND_DUNGEON_5",
				"GUIDE_FRIEND_DUNGEON_6", "GUIDE_FRIEND_DUNGEON_7");
			Assert.Equal("GM", CoreContext._Get._SummonFriendData.account);
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(Boxes(), "level 3 was lost");
			Assert.True(game.WaitFor(() => "GUIDE_FRIEND_DUNGEON_8" == GuideText()), "no summary step");

			// The fourth level's box gives the material hero, enhanced into the first hero; the fifth's
			// the equipment it wears; then a hero composed.
			Tutorial("GUIDE_ENHANCE_MATERIAL_1", "GUIDE_ENHANCE_MATERIAL_2", "GUIDE_ENHANCE_MATERIAL_3");
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(Boxes(), "level 4 was lost");
			Assert.True(user._MyHeros.ContainsCharacterWithConfigId(367));
			Assert.True(game.WaitFor(() => "GUIDE_ENHANCE_MATERIAL_4" == GuideText()), "no summary step");
			Tutorial("GUIDE_ENHANCE_1", "GUIDE_ENHANCE_2", "GUIDE_ENHANCE_3", "GUIDE_ENHANCE_4", "GUIDE_ENHANCE_5",
				"GUIDE_ENHANCE_6", "GUIDE_ENHANCE_7");
			Assert.False(user._MyHeros.ContainsCharacterWithConfigId(367));
			Tutorial("GUIDE_ENHANCE_DUNGEON_1", "GUIDE_ENHANCE_DUNGEON_2", "GUIDE_ENHANCE_DUNGEON_3");
			Assert.Equal(1u, Hero(274)._StrengthenLevel);
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(Boxes(), "level 5 was lost");
			Assert.True(game.WaitFor(() => "GUIDE_ENHANCE_DUNGEON_4" == GuideText()), "no summary step");
			// The clear opened the endless challenge: its page shows on the way to the lobby.
			game.Wait(0.5f);
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<FunctionUnlockInterface>()), "no function unlock");
			Assert.Equal("UI_FUNCTIONUNLOCK_CONTENT1", InterfaceManager.GetInterface<FunctionUnlockInterface>().contentLabel.text);
			Assert.True(game.WaitFor(() => "GUIDE_EQUIP_1" == GuideText()), "no equipment tutorial");
			Tutorial("GUIDE_EQUIP_2", "GUIDE_EQUIP_3", "GUIDE_EQUIP_4", "GUIDE_COMPOSITE_1");
			Assert.Equal(7u, user._MyEquipments.GetEquipment(Hero(274)._Equipments[0])._ID);
			Tutorial("GUIDE_COMPOSITE_2", "GUIDE_COMPOSITE_4", "GUIDE_COMPOSITE_5", "GUIDE_COMPOSITE_6", "GUIDE_CHALLENGE_3");

			// The challenges: each opens at its level's clear and is entered by the guide.
			ChallengeTutorial("CHALLENGE");
			for (int row = 5; row < 7; row++)
				Clear(1, row, null);
			Clear(1, 7, "GUIDE_PVP_1");
			Tutorial("GUIDE_PVP_3");
			ChallengeTutorial("PVP");
			Clear(1, 8, null);
			Clear(1, 9, "GUIDE_BOSS_1");
			Tutorial("GUIDE_BOSS_3");
			ChallengeTutorial("BOSS");
			for (int row = 0; row < 14; row++)
				Clear(2, row, null);
			Clear(2, 14, "GUIDE_MASTER_1");
			Tutorial("GUIDE_MASTER_3");
			ChallengeTutorial("MASTER");

			// No tutorial is left: the lobby's buttons answer, and the next login goes to the lobby.
			Assert.Equal(TUTORIAL_ID.NONE, CoreContext._Get._TutorialId);
			game.Send(GameFixture.Lobby + "/MySelfMenu/MailButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Mail)), "no mailbox");
			game.Send(Mail + "/Back", "OnClick");
			Lobby();
			game.Send(GameFixture.Lobby + "/MySelfMenu/ConfigButton", "OnClick");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<SystemConfigInterface>()), "no settings");
			game.Send("_InterfaceManager/SystemConfigInterface(Clone)/Audio/Sounds/Off", "OnClick");
			Assert.False(GlobalConfigs._SoundsEnabled);
			game.Send("_InterfaceManager/SystemConfigInterface(Clone)/Audio/Sounds/On", "OnClick");
			Assert.True(GlobalConfigs._SoundsEnabled);
			Logout();
			game.Type(GameFixture.Title + "/LoginWindow/AccountWindow/AccountInput", "newcomer");
			Assert.True(game.WaitFor(() => game.IsShown(Row)), "no server list");
			game.Send(Row, "OnSelectServer");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			game.Wait(3f);
			Assert.False(game.IsShown(Guide));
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

		/// <summary>The text the guide shows: its dialog's, tip's or bubble's.</summary>
		static string GuideText()
		{
			GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
			foreach (UILabel label in new UILabel[] { guide.dialogLabel, guide.tipLabel, guide.bubbleLabel })
			{
				if (label.gameObject.activeInHierarchy)
					return label.text;
			}
			return null;
		}

		/// <summary>A tap on the guide for each step, once the one before shows; the guide then shows the step.</summary>
		void Tutorial(params string[] steps)
		{
			foreach (string step in steps)
			{
				game.Wait(0.5f);
				game.Send(Guide + "/Mask", "OnClick");
				Assert.True(game.WaitFor(() => step == GuideText(), 60f), "no step " + step + ": the guide shows " + GuideText());
			}
		}

		bool BoxesOpen()
		{
			return game.IsShown(Reward + "/Box2") && game.Find(Reward + "/Box2").GetComponent<BoxCollider>().enabled;
		}

		/// <summary>
		/// The end of a dungeon level: a clear's reward boxes, the second picked, then Next; false when
		/// the summary came without boxes, a lost level.
		/// </summary>
		bool Boxes()
		{
			Assert.True(game.WaitFor(() => BoxesOpen() || game.IsShown(Summary), 240f), "the level did not end");
			if (!BoxesOpen())
				return false;
			game.Send(Reward + "/Box2", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/Next")), "no next button");
			game.Send(Reward + "/Next", "OnClick");
			return true;
		}

		/// <summary>
		/// A level of the dungeon list, from the lobby, fought on auto until it is cleared, as a player
		/// does, with keys from the shop's free refill when they run low. The clear's summary is left
		/// where the guide takes it over with its STEP, and goes back to the lobby otherwise.
		/// </summary>
		void Clear(int theme, int row, string step)
		{
			for (bool clear = false; !clear; )
			{
				if (FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY) < 2)
				{
					const string Shop = "_InterfaceManager/ShopInterface(Clone)";
					game.Send(GameFixture.Lobby + "/MySelfMenu/ShopButton", "OnClick");
					Assert.True(game.WaitFor(() => game.IsShown(Shop)), "no shop");
					game.Send(Shop + "/Tabs/RaidsKey", "OnClick");
					game.Send(Shop + "/ScrollView/Grid/ShopItemGridItem(Clone)[1]/Buy", "OnClick");
					game.Wait(0.5f);
					game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/ConfirmButton", "OnClick");
					Assert.True(game.WaitFor(() => Constant._Max_RaidsKey == FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY)), "no keys");
					game.Send(Shop + "/Back", "OnClick");
					Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
				}
				game.ToPrebattle(theme, row);
				game.EnterWithoutFriend();
				if (!CoreContext._Get._AutoPlay)
					game.Send(Level + "/Auto", "OnClick");
				clear = Boxes();
				Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
				if (clear && null != step)
				{
					Assert.True(game.WaitFor(() => step == GuideText()), "no step " + step);
					return;
				}
				game.Wait(1f);
				game.SummaryToLobby();
			}
		}

		/// <summary>
		/// A challenge's tutorial from its step in the lobby: the challenge it enters, fought to its summary,
		/// then back to the lobby.
		/// </summary>
		void ChallengeTutorial(string name)
		{
			Tutorial("GUIDE_" + name + "_4", "GUIDE_" + name + "_5", "GUIDE_" + name + "_6", "GUIDE_" + name + "_8");
			game.Wait(0.5f);
			game.Send(Guide + "/Mask", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 300f), "the challenge did not end");
			game.Wait(3f);
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown("_InterfaceManager/PrePVPInterface(Clone)")), "no challenge page");
			game.Wait(1f);
			game.Send("_InterfaceManager/PrePVPInterface(Clone)/Back", "OnClick");
			Lobby();
		}

		/// <summary>
		/// The lobby shown; until the next dungeon clear it tells again of the mode the last one opened, and
		/// the player waits for that page to close.
		/// </summary>
		void Lobby()
		{
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			game.Wait(1f);
			Assert.True(game.WaitFor(() => !InterfaceManager.IsInterfaceShown<FunctionUnlockInterface>()), "the function unlock stays");
		}

		static HeroDataBase Hero(uint id)
		{
			foreach (HeroDataBase hero in FriendManager._Get.userData._MyHeros.Values)
			{
				if (id == hero._ID)
					return hero;
			}
			return null;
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
