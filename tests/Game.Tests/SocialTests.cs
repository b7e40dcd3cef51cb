using Game.Context.Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Friends (the lobby's FriendButton) and visiting another player's lobby, against the offline
	/// server's 200 fake players, as a guest.
	/// </summary>
	[Collection("Game")]
	public class SocialTests
	{
		const string Friends = "_InterfaceManager/FriendInterface(Clone)";
		const string Requests = Friends + "/Invitation/Requests/Grid";
		const string Suggested = Friends + "/Invitation/Suggested/Grid";
		const string GameFriends = Friends + "/GameFriends/ScrollView/Grid";
		const string MessageBox = "_InterfaceManager/MessageInterface(Clone)/MessageBox";

		readonly GameFixture game;

		public SocialTests(GameFixture game)
		{
			this.game = game;
		}

		UserData User { get { return FriendManager._Get.userData; } }

		/// <summary>The first shown row of a grid (rows share one name, so a path finds the first, shown or not).</summary>
		GameObject Row(string grid)
		{
			Transform parent = game.Find(grid).transform;
			for (int i = 0; i < parent.childCount; ++i)
				if (parent.GetChild(i).gameObject.activeSelf && null != parent.GetChild(i).GetComponent<UIGridItem>())
					return parent.GetChild(i).gameObject;
			return null;
		}

		string RowName(string grid)
		{
			GameObject row = Row(grid);
			return null == row ? null : row.transform.Find("Name").GetComponent<UILabel>().text;
		}

		/// <summary>A button of a grid's first shown row, clicked as the player's "send" does.</summary>
		void Click(string grid, string button)
		{
			game.Send(Row(grid).transform.Find(button).gameObject, "OnClick");
			game.Wait(GameFixture.FrameTime);
		}

		/// <summary>The lobby with its first-login sign-in window closed, then the friends page.</summary>
		void OpenFriends()
		{
			game.ToLobby();
			if (game.IsShown(GameFixture.Lobby + "/SignInWindow"))
				game.Send(GameFixture.Lobby + "/SignInWindow/Close", "OnClick");
			game.Wait(1f);
			game.Send(GameFixture.Lobby + "/MySelfMenu/FriendButton", "OnClick");
			Assert.True(game.WaitFor(() => null != Row(Requests) && null != Row(Suggested)), "no friend requests");
			// The page takes no input while its requests are answered.
			game.Wait(1f);
		}

		[Fact]
		public void AcceptRefuseSearchRequestGiveAndDeleteFriends()
		{
			game.TakeErrors();
			OpenFriends();

			// Accept the first request: the player becomes a friend and leaves the requests.
			int requests = User._GameFriendsRequestCount;
			string accepted = RowName(Requests);
			Click(Requests, "Accept");
			Assert.True(game.WaitFor(() => null != FriendManager._Get.FindFriend(accepted)));
			Assert.Equal(requests - 1, User._GameFriendsRequestCount);

			// Refuse the next one.
			string refused = RowName(Requests);
			Click(Requests, "Refuse");
			Assert.True(game.WaitFor(() => User._GameFriendsRequestCount == requests - 2));
			Assert.Null(FriendManager._Get.FindFriend(refused));

			// Search a player by account: the suggestions show just them; clearing the box brings the
			// suggestions back. Found again, they are asked to be a friend.
			game.Type(Friends + "/Invitation/Search", "projectSG150");
			Assert.True(game.WaitFor(() => RowName(Suggested) == "projectSG150"));
			game.Type(Friends + "/Invitation/Search", "");
			Assert.True(game.WaitFor(() => null != RowName(Suggested) && RowName(Suggested) != "projectSG150"));
			game.Type(Friends + "/Invitation/Search", "projectSG150");
			Assert.True(game.WaitFor(() => RowName(Suggested) == "projectSG150"));
			Click(Suggested, "Request");
			Assert.True(game.WaitFor(() => game.IsShown(MessageBox)));
			game.Send(MessageBox + "/OkButton", "OnClick");
			Assert.True(game.WaitFor(() => RowName(Suggested) != "projectSG150"));

			// The friends tab lists the offline server's friend and the accepted one.
			game.Send(Friends + "/Tabs/GameFriends", "OnClick");
			Assert.True(game.WaitFor(() => null != Row(GameFriends) && FriendManager._Get._GameFriendsCount == 2));

			// Give friendship points to the first row: its give button cools down for a day.
			GameObject row = Row(GameFriends);
			string given = RowName(GameFriends);
			Assert.False(row.transform.Find("Give/CoolTime").gameObject.activeSelf);
			Click(GameFriends, "Give");
			Assert.True(game.WaitFor(() => row.transform.Find("Give/CoolTime").gameObject.activeSelf));
			Assert.True(FriendManager._Get.FindFriend(given)._FriendPointCoolTime > 0);
			Assert.False(row.transform.Find("Give").GetComponent<BoxCollider>().enabled);

			// Delete the first row after confirming.
			Click(GameFriends, "Delete");
			Assert.True(game.WaitFor(() => game.IsShown(MessageBox)));
			game.Send(MessageBox + "/ConfirmButton", "OnClick");
			Assert.True(game.WaitFor(() => null == FriendManager._Get.FindFriend(given)));
			Assert.Equal(1, FriendManager._Get._GameFriendsCount);

			game.Send(Friends + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void SearchingAnUnknownAccountIsRefused()
		{
			game.TakeErrors();
			OpenFriends();

			game.Type(Friends + "/Invitation/Search", "nobody");
			Assert.True(game.WaitFor(() => game.IsShown(MessageBox)));
			MessageInterface message = InterfaceManager.GetInterface<MessageInterface>();
			Assert.Equal("[ff0000]" + Localization.Localize("MSG_ERROR_NOEXIST_PLAYER") + "[-]", message.messageBox.textLabel.text);
			game.Send(MessageBox + "/OkButton", "OnClick");
			Assert.True(game.WaitFor(() => !game.IsShown(MessageBox)));
			Assert.NotEqual("nobody", RowName(Suggested));

			game.Send(Friends + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void ASecondVisitListsTheSecondPlayersHeroes()
		{
			game.TakeErrors();
			OpenFriends();
			// Two players asking to be friends, visited in turn: each time the list holds the visited
			// player's heroes.
			for (int n = 1; n <= 2; ++n)
			{
				game.Send(Requests + "/GFRequestGridItem(Clone)[" + n + "]/Visit", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby + "/OthersMenu")));
				game.Wait(0.5f);
				game.Send(GameFixture.Lobby + "/OthersMenu/OthersHerosButton", "OnClick");
				Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby + "/OthersHerosWindow")));
				game.Wait(0.5f);
				CharacterData visited = (CharacterData)InterfaceManager.RequestVariable<LobbyInterface>("character", null);
				CharacterGridItem[] rows = game.Find(GameFixture.Lobby + "/OthersHerosWindow/ScrollView/Grid").GetComponentsInChildren<CharacterGridItem>();
				Assert.Equal(visited._MyHeros.Count, rows.Length);
				Assert.All(rows, row => Assert.Same(visited, row.characterData._Owner));
				game.Send(GameFixture.Lobby + "/OthersHerosWindow/Close", "OnClick");
				game.Send(GameFixture.Lobby + "/OthersMenu/ReturnButton", "OnClick");
				game.Wait(1f);
				game.Send(GameFixture.Lobby + "/MySelfMenu/FriendButton", "OnClick");
				Assert.True(game.WaitFor(() => null != Row(Requests)));
				game.Wait(1f);
			}
			game.Send(Friends + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void VisitAFriendsLobbyAndViewTheirHeroes()
		{
			game.TakeErrors();
			OpenFriends();
			game.Send(Friends + "/Tabs/GameFriends", "OnClick");
			Assert.True(game.WaitFor(() => null != Row(GameFriends)));
			game.Wait(1f);
			PlayerData friend = FriendManager._Get.FindFriend(RowName(GameFriends));

			// The lobby shows the friend's name and battle team, with the visitor's menu.
			Click(GameFriends, "Visit");
			LobbyInterface lobby = InterfaceManager.GetInterface<LobbyInterface>();
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby) && null != friend._MyTeams._BattleTeam));
			game.Wait(0.5f);
			Assert.Equal(friend.roleName, lobby.nameLabel.text);
			for (int i = 0; i < 3; ++i)
			{
				var hero = friend._MyHeros.GetCharacter(friend._MyTeams._BattleTeam.GetTeamMember(i));
				Assert.Equal("[ffc600]LV1[-] [FFFFFF]" + hero._ActorData.RoleName + "[-]", lobby.characterNameLabels[i].text);
			}
			Assert.True(lobby.othersFuncMenu.activeSelf);
			Assert.False(lobby.mySelfFuncMenu.activeSelf);

			// Their heroes: the list holds all three, the first is shown in detail.
			game.Send(GameFixture.Lobby + "/OthersMenu/OthersHerosButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby + "/OthersHerosWindow")));
			game.Wait(0.5f);
			OthersHerosWindow heros = (OthersHerosWindow)lobby.otherHerosWindow;
			Assert.Equal(3, heros.itemGrid._TotalItemCount);
			Assert.StartsWith("LV1 ", heros.nameLevelLabel.text);
			game.Send(GameFixture.Lobby + "/OthersHerosWindow/Close", "OnClick");

			// Back home.
			game.Send(GameFixture.Lobby + "/OthersMenu/ReturnButton", "OnClick");
			game.Wait(1f);
			Assert.Equal("MyAccount", lobby.nameLabel.text);
			Assert.True(lobby.mySelfFuncMenu.activeSelf);
			Assert.False(game.IsShown(GameFixture.Lobby + "/OthersHerosWindow"));
			Assert.Empty(game.TakeErrors());
		}
	}
}
