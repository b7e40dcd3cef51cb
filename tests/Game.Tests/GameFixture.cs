using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game, started once per test process as the player stand-in starts it: the start scene's
	/// object with AppManager (its settings, in the DEBUG_INTERNAL mode) and Launch, on the engine
	/// stand-in's loop. Tests move it
	/// with the waits and messages a player sends. GlobalMonoSingleton's static "existed" outlives
	/// the objects, so the game cannot start twice in one process: every test that needs the game
	/// is in the collection "Game", and ToLogin/ToLobby reach a screen from wherever the game is.
	/// </summary>
	public sealed class GameFixture
	{
		public const float FrameTime = 1f / 30f;
		public const string Title = "_InterfaceManager/TitleInterface(Clone)";
		public const string Lobby = "_InterfaceManager/LobbyInterface(Clone)";

		readonly LogWriter log;

		/// <summary>The errors logged by the start's first frame (Launch, AppManager.Init, the title).</summary>
		public readonly List<string> StartErrors;

		public GameFixture()
		{
			log = new LogWriter(Console.Out);
			Console.SetOut(log);
			PlayerLoop.DataRoot = AppContext.BaseDirectory;

			Program.Start("mode=DEBUG_INTERNAL");
			PlayerLoop.Step(FrameTime);
			StartErrors = log.Take();
		}

		/// <summary>The errors and exceptions logged since the last call.</summary>
		public List<string> TakeErrors()
		{
			return log.Take();
		}

		/// <summary>The object at PATH (its path from its root), or null.</summary>
		public GameObject Find(string path)
		{
			return Program.FindPath(path);
		}

		public bool IsShown(string path)
		{
			GameObject go = Find(path);
			return null != go && go.activeInHierarchy;
		}

		public void Wait(float seconds)
		{
			PlayerLoop.Run(seconds, FrameTime);
		}

		/// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
		public bool WaitFor(Func<bool> condition, float seconds = 10f)
		{
			for (float t = 0; t < seconds && !condition(); t += 0.5f)
				Wait(0.5f);
			return condition();
		}

		/// <summary>An input event as UICamera delivers it (the player's "send").</summary>
		public void Send(string path, string message)
		{
			Program.Execute("send " + path + " " + message);
		}

		/// <summary>
		/// The path by which a player names a shown object: each name with its place among the
		/// shown objects of that name ("Grid/ShopItemGridItem(Clone)[3]").
		/// </summary>
		public string PathOf(GameObject go)
		{
			Assert.True(go.activeInHierarchy, "not shown: " + go.name);
			string path = null;
			for (Transform t = go.transform; null != t; t = t.parent)
			{
				List<Transform> siblings = new List<Transform>();
				if (null != t.parent)
					for (int i = 0; i < t.parent.childCount; i++)
						siblings.Add(t.parent.GetChild(i));
				else
					foreach (GameObject root in PlayerLoop.Roots)
						siblings.Add(root.transform);
				int nth = 0;
				foreach (Transform each in siblings)
				{
					if (each.name != t.name || !each.gameObject.activeInHierarchy)
						continue;
					nth++;
					if (each == t)
						break;
				}
				path = t.name + "[" + nth + "]" + (null == path ? "" : "/" + path);
			}
			return path;
		}

		/// <summary>An input event to a shown object, by the path a player names it with.</summary>
		public void Send(GameObject go, string message)
		{
			Send(PathOf(go), message);
		}

		/// <summary>The prebattle page of level ROW (from 0) of THEME, by the lobby's dungeon button and the list's tab.</summary>
		public void ToPrebattle(int theme, int row)
		{
			Send(Lobby + "/MySelfMenu/DungeonButton", "OnClick");
			Wait(1f);
			Send("_InterfaceManager/LobbyDungeonInterface(Clone)/Tab" + theme, "OnClick");
			Wait(1f);
			// A newly opened level's effect, or the page of a newly opened mode, holds the list back for a moment.
			Assert.True(WaitFor(() => InterfaceManager.CanHandleInput() && !InterfaceManager.IsInterfaceShown<FunctionUnlockInterface>()), "no input");
			Send("_InterfaceManager/LobbyDungeonInterface(Clone)/ScrollView/Grid/" + row.ToString("00"), "OnSelectItem");
			Assert.True(WaitFor(() => IsShown("_InterfaceManager/PrebattleInterface(Clone)")), "no prebattle page");
		}

		/// <summary>From the prebattle page into the dungeon level without a friend, until the player controls it.</summary>
		public void EnterWithoutFriend()
		{
			Send("_InterfaceManager/PrebattleInterface(Clone)/EnterDungeon/Start", "OnClick");
			Wait(1f);
			Send("_InterfaceManager/PrebattleInterface(Clone)/InviteFriendWindow/Enter", "OnClick");
			Assert.True(WaitFor(() => IsShown("_InterfaceManager/LevelInterface(Clone)") && LevelManager._IsLevelControlEnable), "no battle");
		}

		/// <summary>
		/// From a dungeon level's summary by its Submit to the dungeon list, and by its Back to the lobby once the
		/// list takes input (after a newly opened level's effect).
		/// </summary>
		public void SummaryToLobby()
		{
			Send("_InterfaceManager/LevelSummaryInterface(Clone)/Buttons/Submit", "OnClick");
			Assert.True(WaitFor(() => IsShown("_InterfaceManager/LobbyDungeonInterface(Clone)") && InterfaceManager.CanHandleInput()), "no dungeon list after the battle");
			Send("_InterfaceManager/LobbyDungeonInterface(Clone)/Back", "OnClick");
			Assert.True(WaitFor(() => IsShown(Lobby)), "no lobby");
		}

		/// <summary>A touch on the world (the player's "tap"): an object's path or a point "X Z", maybe "hold SECONDS".</summary>
		public void Tap(string what)
		{
			Program.Execute("tap " + what);
		}

		/// <summary>Text typed into a UIInput and submitted (the player's "type").</summary>
		public void Type(string path, string text)
		{
			Program.Execute("type " + path + " " + text);
		}

		/// <summary>The login window: after the logos and the patch, or back from the lobby by the settings' logout.</summary>
		public void ToLogin()
		{
			if (IsShown(Lobby))
				Logout();
			Assert.True(WaitFor(() => IsShown(Title + "/LoginWindow/AccountWindow")), "no login window");
		}

		/// <summary>The settings' logout, from the lobby or the settings page already shown.</summary>
		public void Logout()
		{
			const string Settings = "_InterfaceManager/SystemConfigInterface(Clone)";
			if (!IsShown(Settings))
				Send(Lobby + "/MySelfMenu/ConfigButton", "OnClick");
			Assert.True(WaitFor(() => IsShown(Settings)), "no settings");
			Send(Settings + "/Logout", "OnClick");
			// The title starts over from its logos.
			Wait(1f);
		}

		/// <summary>
		/// The lobby with its notice, by the guest login (offline play) and the first server row.
		/// Entering the lobby shows the page last pushed on the interface stack (a page that a
		/// pushed page left for the lobby); that page goes back to the lobby and the login is
		/// made again.
		/// </summary>
		public void ToLobby()
		{
			if (IsShown(Lobby))
				return;
			for (int i = 0; i < 4; i++)
			{
				ToLogin();
				Send(Title + "/LoginWindow/VisitorEnter", "OnClick");
				Send(Title + "/LoginWindow/PromptWindow/Ok", "OnClick");
				string row = Title + "/ServerSelectionWindow/ScrollView/Grid/ServerGridItem(Clone)";
				Assert.True(WaitFor(() => IsShown(row)), "no server list");
				Send(row, "OnClick");
				Assert.True(WaitFor(() => IsShown("_InterfaceManager/NoticeInterface(Clone)") || null != PushedPage()), "no lobby");
				InterfacePage page = PushedPage();
				if (null == page)
					return;
				// The page's own requests and the page switch hold input back for a moment.
				Wait(1f);
				Send("_InterfaceManager/" + page.name + "/Back", "OnClick");
				Wait(1f);
			}
			Assert.Fail("no lobby notice");
		}

		/// <summary>The page shown in the lobby state in the lobby's place, or null.</summary>
		InterfacePage PushedPage()
		{
			if (IsShown(Lobby) || !(GlobalMonoSingleton<AppManager>._Get._StateMachine.GetTop() is Game.Framework.LobbyState))
				return null;
			foreach (InterfacePage page in Find("_InterfaceManager").GetComponentsInChildren<InterfacePage>())
				if (!page.IsPermanent() && !(page is NoticeInterface || page is MessageInterface || page is CommunicationInterface || page is LoadingInterface))
					return page;
			return null;
		}

		/// <summary>Passes the program's output on and keeps the error lines.</summary>
		sealed class LogWriter : TextWriter
		{
			readonly TextWriter inner;
			readonly List<string> errors = new List<string>();

			public LogWriter(TextWriter inner)
			{
				this.inner = inner;
			}

			public override Encoding Encoding { get { return inner.Encoding; } }

			public override void Write(char value)
			{
				inner.Write(value);
			}

			public override void WriteLine(string value)
			{
				inner.WriteLine(value);
				if (null != value && (value.StartsWith("Error: ") || value.StartsWith("Exception: ")))
					lock (errors) errors.Add(value);
			}

			public List<string> Take()
			{
				lock (errors)
				{
					List<string> taken = new List<string>(errors);
					errors.Clear();
					return taken;
				}
			}
		}
	}

	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}
}
