using Game.Context;
using Game.Context.Friend;
using Game.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The bounty battle: the equipment hunter's mission (a hidden chest), its dungeon level, the
	/// chest tapped and broken open (the mission done, its window), the level fought to its end on
	/// auto play, the summary and back to the lobby.
	/// </summary>
	[Collection("Game")]
	public class BountyTests
	{
		const string Bounty = "_InterfaceManager/BountyHunterInterface(Clone)";
		const string Dungeon = "_InterfaceManager/LobbyDungeonInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";

		readonly GameFixture game;

		public BountyTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void TheBountyChestIsOpenedInTheMissionsLevel()
		{
			game.ToLobby();
			game.Wait(1f);
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			BountyHunters hunters = user._BountyHunters;

			// The equipment hunter's mission costs 5 knives: a GM command (as typed in chat) gives them.
			if (!hunters.IsBountyMissionAccepted(BOUNTY_HUNTERS.EQUIPMENT))
			{
				Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGMCommand(
					HashParameters.Build("command", "@gm m m " + (int)MONEY_TYPE.MT_DAO + " 10"));
				Assert.True(game.WaitFor(() => user.GetMoney(MONEY_TYPE.MT_DAO) == 10u));
			}
			game.Send(GameFixture.Lobby + "/MySelfMenu/BountyHunterButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Bounty)), "no bounty hunter");
			game.Send(Bounty + "/Equipment/Enabled", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Bounty + "/BountyMissionWindow")), "no mission");
			Assert.Equal(BOUNTY_TASK_TYPE.KILL_CHEST, hunters.GetTaskType(BOUNTY_HUNTERS.EQUIPMENT));
			uint silver = user.GetMoney(MONEY_TYPE.MT_SLIVER);

			// Its level (the row with the bounty mark): the theme's tab, the row, the prebattle page.
			game.Send(Bounty + "/BountyMissionWindow/Try", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list");
			LevelData level = DataManager._Get.GetLevelData(hunters.GetStage(BOUNTY_HUNTERS.EQUIPMENT));
			game.Send(Dungeon + "/Tab" + level.levelTheme, "OnClick");
			game.Wait(1f);
			string row = Dungeon + "/ScrollView/Grid/" + (level.levelId - DataManager._Get.GetLevelFromTheme((uint)level.levelTheme)[0].levelId).ToString("00");
			Assert.True(game.IsShown(row + "/Bounty"));
			game.Send(row, "OnSelectItem");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle)), "no prebattle page");
			game.Send(Prebattle + "/EnterDungeon/Start", "OnClick");
			game.Wait(1f);
			game.Send(Prebattle + "/InviteFriendWindow/Enter", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level) && LevelManager._IsLevelControlEnable), "no battle");
			Assert.True(LevelManager._Controller is BountyHunterDungeonController);

			// Auto play fights the enemies; it seeks no chest, so then the player turns it off and
			// taps the chest (the hero goes for it).
			if (!CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");
			Assert.True(game.WaitFor(() => System.Array.TrueForAll(Object.FindObjectsOfType<Actor>(), a => !a.IsEnemy() || a.IsDead()), 120f), "enemies left");
			game.Send(Level + "/Auto", "OnClick");
			Chest chest = Object.FindObjectOfType<Chest>();
			game.Tap(game.PathOf(chest.gameObject));
			Assert.Same(chest, LevelManager._Controller.GetControlledPlayer()._Target);

			// Opened: the mission is done, its reward paid, its window pauses the fight until Continue.
			Assert.True(game.WaitFor(() => game.IsShown(Level + "/BountyResultWindow/Function"), 30f), "no bounty result");
			Assert.True(chest.IsDead());
			Assert.True(hunters.IsBountyMissionCompleted(BOUNTY_HUNTERS.EQUIPMENT));
			Assert.False(hunters.IsBountyDungeon(level.levelId));
			Assert.Equal(silver + 3000, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			Assert.Equal(0f, Time.timeScale);
			game.Send(Level + "/BountyResultWindow/Function/Continue", "OnClick");
			Assert.Equal(1f, Time.timeScale);

			// The level is cleared: the result, its reward boxes (skipped), the summary, the dungeon
			// list, the lobby.
			Assert.True(game.WaitFor(() => game.IsShown(Level + "/ResultWindow/Reward/Skip"), 120f), "no reward boxes");
			game.Send(Level + "/ResultWindow/Reward/Skip", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_CLEAR,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			Assert.True(game.WaitFor(() => summary.PVEObj.activeSelf), "no dungeon summary");
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list after the battle");
			game.Send(Dungeon + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			// The dropped reward of silver has no icon: its empty atlas is let pass.
			Assert.All(game.TakeErrors(), e => Assert.Contains("Cannot load GUI/Atlas/", e));
		}
	}
}
