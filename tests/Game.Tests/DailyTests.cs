using Game.Context.Chat;
using Game.Context.Friend;
using Game.Context.Mission;
using Game.Data;
using Game.Extension;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The lobby's daily things in guest play: the notice board, the sign-in calendar with its paid
	/// make-up sign, the new role's login reward, and mission rewards.
	/// </summary>
	[Collection("Game")]
	public class DailyTests
	{
		const string Lobby = GameFixture.Lobby;
		const string Notice = "_InterfaceManager/NoticeInterface(Clone)";
		const string Message = "_InterfaceManager/MessageInterface(Clone)/MessageBox";
		const string Dungeon = "_InterfaceManager/LobbyDungeonInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";

		readonly GameFixture game;

		public DailyTests(GameFixture game)
		{
			this.game = game;
		}

		UserData User { get { return FriendManager._Get.userData; } }

		/// <summary>
		/// The offline role is on its second day, so the first login reward (the hero 18) is due;
		/// a hero more completes the mission "Own 3 heroes".
		/// </summary>
		void TakeLoginReward()
		{
			if ((User._Records._FLStep & 1) != 0)
				return;
			game.Send(Lobby + "/LoginRewards/Item1/Sprite1", "OnClick");
			Assert.True(game.WaitFor(() => (User._Records._FLStep & 1) != 0), "no login reward");
		}

		[Fact]
		public void TheNoticeBoardShowsItsNoticesAndCloses()
		{
			game.TakeErrors();
			game.ToLogin();
			game.ToLobby();

			// GameNotice.txt's rows, one grid item each.
			string row = Notice + "/Content/ScrollView/Grid/NoticeGridItem(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(row)), "no notice row");
			Assert.Contains(game.Find(row).GetComponentsInChildren<UILabel>(), l => l.text.Contains("offline"));

			game.Send(Notice + "/Content/Close", "OnClick");
			game.Wait(1f);
			Assert.False(InterfaceManager.IsInterfaceShown<NoticeInterface>());
			Assert.True(InterfaceManager.IsInterfaceShown<LobbyInterface>());
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void SignInShowsTodaySignedAndTheLoginRewardGivesAHero()
		{
			game.TakeErrors();
			game.ToLobby();

			game.Send(Lobby + "/MySelfMenu/SignInButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Lobby + "/SignInWindow")), "no sign-in window");
			// Day 2 (today) is signed by the login; day 3 lies ahead and shows nothing.
			Assert.True(game.IsShown(Lobby + "/SignInWindow/Day2/Complete"));
			Assert.False(game.IsShown(Lobby + "/SignInWindow/Day3/Complete"));
			Assert.False(game.IsShown(Lobby + "/SignInWindow/Day3/Resign"));

			TakeLoginReward();
			Assert.True(User._MyHeros.ContainsCharacterWithConfigId(18));
			// The first slot now offers the equipment of the third day.
			EquipData equipment = DataManager._Get.GetEquipData(9);
			Assert.Equal(equipment.spriteName, game.Find(Lobby + "/LoginRewards/Item1/Sprite1").GetComponent<UISprite>().spriteName);

			// Yesterday was missed: a make-up sign costs 10 gold (the chat's GM command gives them)
			// and pays the day's 5000 coins.
			if (User._Records.IsSigned(1) == false)
			{
				TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 10");
				game.Wait(1f);
				uint silver = User.GetMoney(MONEY_TYPE.MT_SLIVER);
				Assert.True(game.IsShown(Lobby + "/SignInWindow/Day1/Resign"));
				game.Send(Lobby + "/SignInWindow/Day1/Resign", "OnClick");
				game.Send(Message + "/ConfirmButton", "OnClick");
				game.Wait(1f);
				Assert.True(game.IsShown(Lobby + "/SignInWindow/Day1/Complete"));
				Assert.Equal(0u, User.GetMoney(MONEY_TYPE.MT_GOLD));
				Assert.Equal(silver + 5000, User.GetMoney(MONEY_TYPE.MT_SLIVER));
			}

			if (game.IsShown(Lobby + "/SignInWindow"))
				game.Send(Lobby + "/SignInWindow/Close", "OnClick");
			game.Wait(0.5f);
			Assert.False(game.IsShown(Lobby + "/SignInWindow"));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheDailyRaidIsClaimedAfterADungeon()
		{
			game.TakeErrors();
			game.ToLobby();
			if (game.IsShown(Lobby + "/SignInWindow"))
				game.Send(Lobby + "/SignInWindow/Close", "OnClick");
			// Raid keys, and gold for a one-shot item left chosen (the chat's GM commands).
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 0 5");
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 1000");
			game.Wait(1f);

			// Into level 1-1 and out again by the pause menu.
			game.ToPrebattle(1, 0);
			game.EnterWithoutFriend();
			game.Send(Level + "/Pause", "OnClick");
			game.Send(Level + "/PauseWindow/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list");
			game.Send(Dungeon + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Lobby)), "no lobby");

			// The daily tab: the raid done, its 2000 coins claimed.
			game.Send(Lobby + "/MySelfMenu/MissionButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Lobby + "/MissionWindow")), "no mission window");
			game.Send(Lobby + "/MissionWindow/Tab2", "OnClick");
			string row = Lobby + "/MissionWindow/ScrollView/Grid/MissionGridItem(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(row)), "no daily mission");
			MissionGridItem item = game.Find(row).GetComponent<MissionGridItem>();
			Assert.Equal("Daily Raid", item.missionNameLabel.text);
			Assert.True(item.completeObject.activeSelf);
			uint silver = User.GetMoney(MONEY_TYPE.MT_SLIVER);
			game.Send(row, "OnSelectItem");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<RewardInterface>()), "no reward page");
			game.Wait(0.5f);
			Assert.Equal(silver + 2000, User.GetMoney(MONEY_TYPE.MT_SLIVER));

			game.Send("_InterfaceManager/RewardInterface(Clone)/RewardMoneyWindow/Ok", "OnClick");
			game.Send(Lobby + "/MissionWindow/Close", "OnClick");
			game.Wait(0.5f);
			Assert.False(game.IsShown(Lobby + "/MissionWindow"));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void AClaimedMissionPaysItsReward()
		{
			game.TakeErrors();
			game.ToLobby();
			TakeLoginReward();

			game.Send(Lobby + "/MySelfMenu/MissionButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Lobby + "/MissionWindow")), "no mission window");
			game.Send(Lobby + "/MissionWindow/Tab1", "OnClick");
			string row = Lobby + "/MissionWindow/ScrollView/Grid/MissionGridItem(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(row)), "no main mission");
			MissionGridItem item = game.Find(row).GetComponent<MissionGridItem>();
			Assert.Equal("Gather Heroes", item.missionNameLabel.text);
			Assert.True(item.completeObject.activeSelf);

			// Claiming it: 20 diamonds, shown on the reward page, and the row leaves the main tab.
			uint gold = User.GetMoney(MONEY_TYPE.MT_GOLD);
			game.Send(row, "OnSelectItem");
			Assert.True(game.WaitFor(() => InterfaceManager.IsInterfaceShown<RewardInterface>()), "no reward page");
			game.Wait(0.5f);
			Assert.Equal(gold + 20, User.GetMoney(MONEY_TYPE.MT_GOLD));
			Assert.False(TSingleton<MissionManager>._Get.HasRewardsNotReceived(MISSION_CATEGORY.MAIN));
			Assert.False(game.IsShown(row));

			game.Send("_InterfaceManager/RewardInterface(Clone)/RewardMoneyWindow/Ok", "OnClick");
			game.Send(Lobby + "/MissionWindow/Close", "OnClick");
			game.Wait(0.5f);
			Assert.False(InterfaceManager.IsInterfaceShown<RewardInterface>());
			Assert.False(game.IsShown(Lobby + "/MissionWindow"));
			Assert.Empty(game.TakeErrors());
		}
	}
}
