using Game.Context;
using Game.Context.Chat;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rankings, as a guest: the challenge modes (the lobby's OnPVP), the endless world and friends'
	/// rankings with the reward list, and a dungeon level's fastest clears; a GM command typed in the
	/// battle's chat. (SystemConfigInterface and the debug panel have no opener a player reaches, so
	/// they have no test here.)
	/// </summary>
	[Collection("Game")]
	public class RankTests
	{
		const string Selection = "_InterfaceManager/PVPSelectionInterface(Clone)";
		const string PrePVP = "_InterfaceManager/PrePVPInterface(Clone)";
		const string Dungeons = "_InterfaceManager/LobbyDungeonInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Chat = "_InterfaceManager/ChatInterface(Clone)";
		const string Shop = "_InterfaceManager/ShopInterface(Clone)";

		readonly GameFixture game;

		public RankTests(GameFixture game)
		{
			this.game = game;
		}

		static string Text(GameFixture game, string path)
		{
			return game.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void TheEndlessRankingItsRewardsAndADungeonsFastestClearsAreShown()
		{
			game.ToLobby();
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;

			// The modes, each with the player's score once the offline server told the ranks.
			game.Send(GameFixture.Lobby + "/MySelfMenu/PVPButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Selection) && Text(game, Selection + "/Survivior/Score") != ""));
			Assert.Equal(user.GetMoney(MONEY_TYPE.MT_SURVIVE).ToString(), Text(game, Selection + "/Survivior/Score"));
			Assert.Equal(user.GetMoney(MONEY_TYPE.MT_WORLDBOSS).ToString(), Text(game, Selection + "/Boss/Score"));

			// The endless mode: the player's rank (100th, in tenths of a percent) and the world's first 50.
			game.Send(Selection + "/Survivior", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP + "/ScrollView/Grid/PVPTargetGridItem(Clone)")));
			MyRankData mine = FriendManager._Get.GetMyRankData(RANK_TYPE.ENDLESS);
			Assert.Equal(100u, mine.rank);
			Assert.Equal(string.Format("100({0}%)", mine.rankPercent / 10.0f), Text(game, PrePVP + "/EndlessInfo/Rank"));
			Assert.Equal(50, FriendManager._Get.GetRankDataCount(RANK_TYPE.ENDLESS, RANK_CATEGORY.WORLD));
			BaseRankData first = FriendManager._Get.GetRankData(0, RANK_TYPE.ENDLESS, RANK_CATEGORY.WORLD);
			Assert.Equal(first.name, Text(game, PrePVP + "/ScrollView/Grid/PVPTargetGridItem(Clone)/Name"));
			Assert.Equal(string.Format(Localization.Localize("UI_PREPVP_RANK"), 1), Text(game, PrePVP + "/ScrollView/Grid/PVPTargetGridItem(Clone)/Rank"));

			// The player's place: ranks 51 to 100 are loaded and the rows near the 100th are shown.
			game.Send(PrePVP + "/Location2", "OnClick");
			Assert.True(game.WaitFor(() => 100 <= FriendManager._Get.GetRankDataCount(RANK_TYPE.ENDLESS, RANK_CATEGORY.WORLD)));
			game.Wait(1f);
			Assert.Contains(game.Find(PrePVP + "/ScrollView/Grid").GetComponentsInChildren<PVPTargetGridItem>(), row => row.nameLabel.text == user.roleName);
			game.Send(PrePVP + "/Location1", "OnClick");
			game.Wait(1f);

			// The friends' ranking: the player's game friends first, then the player at 100th.
			game.Send(PrePVP + "/Category2", "OnClick");
			game.Wait(1f);
			int friends = FriendManager._Get.GetRankDataCount(RANK_TYPE.ENDLESS, RANK_CATEGORY.FRIEND);
			Assert.True(friends >= 1);
			BaseRankData last = FriendManager._Get.GetRankData(friends - 1, RANK_TYPE.ENDLESS, RANK_CATEGORY.FRIEND);
			Assert.Equal(user.roleName, last.name);
			Assert.Equal(100u, last.rank);
			Assert.Equal(friends, game.Find(PrePVP + "/ScrollView/Grid").GetComponent<UIGridEx>()._TotalItemCount);

			// The reward list of the endless ranking, from the prize table.
			game.Send(PrePVP + "/ViewRewardList", "OnClick");
			game.Send(PrePVP + "/ChallengeRewardWindow/RankTab", "OnClick");
			game.Wait(1f);
			PrizeData[] prizes = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.RANK, PRIZE_RANK_TYPE.ENDLESS);
			UIGridEx rankGrid = game.Find(PrePVP + "/ChallengeRewardWindow/ScrollView/RankGrid").GetComponent<UIGridEx>();
			Assert.Equal(prizes.Length, rankGrid._TotalItemCount);
			Assert.Equal("zuanshi1", game.Find(PrePVP + "/ChallengeRewardWindow/ScrollView/RankGrid/ChallengeRankRewardsGridItem(Clone)/Reward1/Sprite").GetComponent<UISprite>().spriteName);
			game.Send(PrePVP + "/ChallengeRewardWindow/Close", "OnClick");
			game.Send(PrePVP + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));

			// Level 1-1's fastest clears: the fastest first with the gold badge, the player's own row apart.
			game.Send(GameFixture.Lobby + "/MySelfMenu/DungeonButton", "OnClick");
			game.Wait(1f);
			game.Send(Dungeons + "/Tab1", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeons + "/ScrollView/Grid/00")));
			game.Send(Dungeons + "/ScrollView/Grid/00/Rank", "OnClick");
			string grid = Dungeons + "/DungeonRankWindow/ScrollView/Grid";
			Assert.True(game.WaitFor(() => game.IsShown(grid + "/DungeonRankGridItem(Clone)")));
			Transform fastest = game.Find(grid).transform.GetChild(0), second = game.Find(grid).transform.GetChild(1);
			Assert.Equal("guanjun", fastest.Find("Rank").GetComponent<UISprite>().spriteName);
			Assert.StartsWith("projectSG", fastest.Find("Name").GetComponent<UILabel>().text);
			Assert.True(string.CompareOrdinal(fastest.Find("Time").GetComponent<UILabel>().text, second.Find("Time").GetComponent<UILabel>().text) <= 0);
			Assert.Equal(user.roleName, Text(game, Dungeons + "/DungeonRankWindow/MyRank/DungeonRankGridItem(Clone)/Name"));
			game.Send(Dungeons + "/DungeonRankWindow/Close", "OnClick");
			game.Send(Dungeons + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheEndlessRewardIsClaimedOnceAndItsHonorBuysGoods()
		{
			game.ToLobby();
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			uint silver = user.GetMoney(MONEY_TYPE.MT_SLIVER), gold = user.GetMoney(MONEY_TYPE.MT_GOLD), honor = user.GetMoney(MONEY_TYPE.MT_HONOR);

			// The offline role played the endless mode once yesterday: its reward for the 100th
			// place (20 diamonds, 300 honor) and the day joined (5000 coins).
			game.Send(GameFixture.Lobby + "/MySelfMenu/PVPButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Selection) && Text(game, Selection + "/Survivior/Score") != ""));
			game.Send(Selection + "/Survivior", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP + "/ReceiveReward")), "no reward to claim");
			// The page takes no input while its rank requests are answered.
			game.Wait(1f);
			game.Send(PrePVP + "/ReceiveReward", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP + "/RankRewardWindow")), "no reward window");
			Assert.Equal("100", Text(game, PrePVP + "/RankRewardWindow/MyRank"));
			Assert.Equal("x20", Text(game, PrePVP + "/RankRewardWindow/MyRankRewardCount"));
			Assert.Equal("x5000", Text(game, PrePVP + "/RankRewardWindow/MyJoinRewardCount"));
			Assert.Equal(silver + 5000, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			Assert.Equal(gold + 20, user.GetMoney(MONEY_TYPE.MT_GOLD));
			Assert.Equal(honor + 300, user.GetMoney(MONEY_TYPE.MT_HONOR));
			game.Send(PrePVP + "/RankRewardWindow/Close", "OnClick");
			// Claimed once: the claim stays away past its 5-second check.
			game.Wait(6f);
			Assert.False(game.IsShown(PrePVP + "/ReceiveReward"));

			// The honor buys a senior level card in the shop's honor tab.
			uint cards = user.GetMoney(MONEY_TYPE.MT_SENIOR_CARD);
			game.Send(PrePVP + "/MedalOfHonor", "OnClick");
			Assert.True(game.WaitFor(() => game.Find(Shop + "/Tabs/Honor").GetComponent<UIToggle>().value
				&& game.IsShown(Shop + "/ScrollView/Grid/ShopItemGridItem(Clone)/Buy")), "no honor goods");
			game.Send(System.Array.Find(game.Find(Shop).GetComponentsInChildren<ShopGridIem>(), goods => "Honor Senior Level Card" == goods.nameLabel.text).buyButton, "OnClick");
			game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/ConfirmButton", "OnClick");
			Assert.True(game.WaitFor(() => user.GetMoney(MONEY_TYPE.MT_SENIOR_CARD) == cards + 1), "no card");
			Assert.Equal(honor + 200, user.GetMoney(MONEY_TYPE.MT_HONOR));
			game.Send(Shop + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void AGMCommandTypedInTheBattleChatSetsTheMoney()
		{
			game.ToLobby();
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;

			// Chat opens only in battle: level 1-1, without a friend.
			game.ToPrebattle(1, 0);
			game.EnterWithoutFriend();
			// The chat page connects to the login reply's chat server (the stand-in, for this test).
			ChatServer.Server server = new ChatServer.Server();
			server.Start();
			try
			{
				game.Send(Level + "/Chat", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(Chat) && TSingleton<ChatManager>._Get._IsConnected), "no chat connection");

				// "@gm m m <MONEY_TYPE> <count>": the offline server sets that money.
				game.Type(Chat + "/Input", "@gm m m " + (int)MONEY_TYPE.MT_HONOR + " 4321");
				Assert.True(game.WaitFor(() => user.GetMoney(MONEY_TYPE.MT_HONOR) == 4321u));
				Assert.Equal("", game.Find(Chat + "/Input").GetComponent<UIInput>().value);
				game.Send(Level + "/Chat", "OnClick");
				Assert.True(game.WaitFor(() => !TSingleton<ChatManager>._Get._IsConnected));
			}
			finally
			{
				server.Stop();
			}
			game.Send(Level + "/Pause", "OnClick");
			game.Send(Level + "/PauseWindow/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeons), 20f));
			game.Send(Dungeons + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}
	}
}
