using System.Net.Sockets;
using System.Text;
using Game.Context.Chat;
using Game.Context.Friend;
using Game.Extension;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Chat in a battle (LevelInterface's Chat button) against the chat-server stand-in, which each
	/// test starts just before the chat page opens and stops as soon as it is closed: other test runs
	/// on this machine wait for the chat connection's failure.
	/// </summary>
	[Collection("Game")]
	public class ChatTests
	{
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Chat = "_InterfaceManager/ChatInterface(Clone)";

		readonly GameFixture game;

		public ChatTests(GameFixture game)
		{
			this.game = game;
		}

		bool Shows(string text)
		{
			foreach (UILabel label in game.Find(Chat).GetComponentsInChildren<UILabel>())
				if (label.gameObject.activeInHierarchy && label.text == text)
					return true;
			return false;
		}

		/// <summary>
		/// Level 1-1 without a friend, paused before the fight starts (leaving in mid-fight can land a
		/// blow on the torn-down level); the chat server runs while the chat page is open.
		/// </summary>
		void InBattleChat(System.Action<string> chat)
		{
			game.ToLobby();
			game.TakeErrors();
			game.ToPrebattle(1, 0);
			game.EnterWithoutFriend();
			game.Send(Level + "/Pause", "OnClick");

			ChatServer.Server server = new ChatServer.Server();
			server.Start();
			try
			{
				game.Send(Level + "/Chat", "OnClick");
				// The chat login puts the player in channel 1.
				Assert.True(game.WaitFor(() => game.IsShown(Chat) && Shows(string.Format(Localization.Localize("UI_CHAT_CHANNEL"), 1))));
				UserData user = FriendManager._Get.userData;
				chat(string.IsNullOrEmpty(user.roleName) ? user.account : user.roleName);
				game.Send(Level + "/Chat", "OnClick");
				Assert.True(game.WaitFor(() => !TSingleton<ChatManager>._Get._IsConnected));
			}
			finally
			{
				server.Stop();
			}

			game.Send(Level + "/PauseWindow/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown("_InterfaceManager/LobbyDungeonInterface(Clone)"), 20f));
			game.Send("_InterfaceManager/LobbyDungeonInterface(Clone)/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void ALineSentComesBackWithTheNameAndAnotherConnectionsLineShows()
		{
			InBattleChat(name =>
			{
				game.Type(Chat + "/Input", "hello world");
				Assert.True(game.WaitFor(() => Shows(name + ": hello world")));

				// Another player's line, framed as Protocol_Chat_Message: u16 id, u16 length, the
				// three lengths, then account, name and message.
				using (TcpClient other = new TcpClient("127.0.0.1", ChatServer.Server.Port))
				{
					byte[] account = Encoding.UTF8.GetBytes("guan"), who = Encoding.UTF8.GetBytes("Guan Yu"), text = Encoding.UTF8.GetBytes("well met");
					int length = 7 + account.Length + who.Length + text.Length;
					byte[] frame = new byte[length];
					frame[0] = 1001 >> 8; frame[1] = 1001 & 0xff; frame[2] = (byte)(length >> 8); frame[3] = (byte)length;
					frame[4] = (byte)account.Length; frame[5] = (byte)who.Length; frame[6] = (byte)text.Length;
					account.CopyTo(frame, 7); who.CopyTo(frame, 7 + account.Length); text.CopyTo(frame, 7 + account.Length + who.Length);
					other.GetStream().Write(frame, 0, length);
					Assert.True(game.WaitFor(() => Shows("Guan Yu: well met")));
				}
			});
		}

		[Fact]
		public void ALineWithABannedWordShowsTheWarningAndIsNotSent()
		{
			InBattleChat(name =>
			{
				game.Type(Chat + "/Input", "ask the admin");
				Assert.True(game.WaitFor(() => Shows(Localization.Localize("UI_CHAT_CHAT_BANWORDS"))));
				game.Wait(1f);
				Assert.False(Shows(name + ": ask the admin"));
			});
		}
	}
}
