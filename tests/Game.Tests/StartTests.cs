using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start, from Launch through the title flow to the lobby, as a guest (offline play).
	/// </summary>
	[Collection("Game")]
	public class StartTests
	{
		readonly GameFixture game;

		public StartTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void GuestLoginEndsInTheLobbyWithTheOfflinePlayer()
		{
			// From the logos (or back from the lobby, if an earlier test went there) through the
			// patch, the guest login, the server list and the loading page.
			game.TakeErrors();
			game.ToLogin();
			game.ToLobby();

			// The offline server's player: its name, and its battle team of Zhao Yun and Zhuge Liang.
			Assert.True(InterfaceManager.IsInterfaceShown<LobbyInterface>());
			Assert.True(InterfaceManager.IsInterfaceShown<ToolsetInterface>());
			LobbyInterface lobby = InterfaceManager.GetInterface<LobbyInterface>();
			Assert.Equal("MyAccount", lobby.nameLabel.text);
			Assert.Equal("[ffc600]LV1[-] [FFFFFF]Zhao Yun[-]", lobby.characterNameLabels[0].text);
			Assert.Equal("[ffc600]LV1[-] [FFFFFF]Zhuge Liang[-]", lobby.characterNameLabels[1].text);
			Assert.False(lobby.characterNameLabels[2].gameObject.activeSelf);
			// The money bar: the offline server starts every currency at 3.
			GameMoney money = lobby.GetComponentInChildren<GameMoney>();
			Assert.Equal("3", money.silverLabel.text);
			Assert.Equal("3", money.goldLabel.text);
			Assert.Empty(game.StartErrors);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void ASavedServerTheListNoLongerHoldsShowsNoLastServer()
		{
			game.TakeErrors();
			game.ToLogin();
			GlobalConfigs._LastServerID = 99;
			game.Send(GameFixture.Title + "/LoginWindow/VisitorEnter", "OnClick");
			game.Send(GameFixture.Title + "/LoginWindow/PromptWindow/Ok", "OnClick");
			string row = GameFixture.Title + "/ServerSelectionWindow/ScrollView/Grid/ServerGridItem(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(row)), "no server list");
			Assert.False(game.IsShown(GameFixture.Title + "/ServerSelectionWindow/LastServer"));
			game.Send(GameFixture.Title + "/ServerSelectionWindow/Back", "OnClick");

			// The list's row still enters, and is the last server from then on.
			game.ToLobby();
			Assert.Equal(1, GlobalConfigs._LastServerID);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void AnEmptyAccountIsRefused()
		{
			game.ToLogin();
			game.Type(GameFixture.Title + "/LoginWindow/AccountWindow/AccountInput", "");

			// AccountWindow.OnSubmit refuses it with a message box and stays open.
			Assert.True(InterfaceManager.IsInterfaceShown<MessageInterface>());
			MessageInterface message = InterfaceManager.GetInterface<MessageInterface>();
			Assert.Equal(Localization.Localize("UI_LOGIN_ACCOUNT"), message.messageBox.textLabel.text);
			Assert.True(game.IsShown(GameFixture.Title + "/LoginWindow/AccountWindow"));

			game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/OkButton", "OnClick");
			game.Wait(1f);
			Assert.False(InterfaceManager.IsInterfaceShown<MessageInterface>());
		}
	}
}
