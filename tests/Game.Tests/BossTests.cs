using Game.Context;
using Game.Context.Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The world boss: from the lobby's challenges through the boss page, the prebattle page, the
	/// boss's entrance and the fight (auto play) until the hero falls, to the summary and back to
	/// the lobby.
	/// </summary>
	[Collection("Game")]
	public class BossTests
	{
		const string Selection = "_InterfaceManager/PVPSelectionInterface(Clone)";
		const string PrePVP = "_InterfaceManager/PrePVPInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";

		readonly GameFixture game;

		public BossTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void TheWorldBossIsFoughtUntilTheHeroFallsAndTheSummaryLeadsBackToTheLobby()
		{
			game.TakeErrors();
			game.ToLobby();
			UserData user = FriendManager._Get.userData;
			int tries = user.GetSpecialEvent(SPECIAL_EVENT.WORLDBOSS)._EventCount;
			uint total = user.GetMoney(MONEY_TYPE.MT_WORLDBOSS);
			uint joins = user._Records._JionRNum[1];

			// The challenges, the boss (open after dungeon 1-9), its page, then Start on the prebattle page.
			game.Send(GameFixture.Lobby + "/MySelfMenu/PVPButton", "OnClick");
			game.Wait(1f);
			game.Send(Selection + "/Boss", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP)), "no boss page");
			game.Wait(1f);
			game.Send(PrePVP + "/EnterBattle", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle)), "no prebattle page");
			game.Wait(1f);
			game.Send(Prebattle + "/EnterChallenge/Start", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level)), "no battle screen");
			Assert.Equal("BossBoat", Application.loadedLevelName);
			Assert.Equal(tries - 1, user.GetSpecialEvent(SPECIAL_EVENT.WORLDBOSS)._EventCount);
			Assert.Equal(joins + 1, user._Records._JionRNum[1]);
			Boss boss = GameObject.Find("BOSS_1279_Lu Bu").GetComponent<Boss>();

			// The hero fights on its own (no auto button here); only its fall ends the fight.
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 120f), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_FAILED,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			// The boss walked in to its end point and never lost HP (offline it has its full life).
			Assert.True(Vector3.Distance(GameObject.Find("BossMoveEnd").transform.position, boss.GetPosition()) < 0.01f);
			Assert.Equal(100000, boss._PropertyComponent._HP);

			// The summary after the leave-battle reply: the score, the new world boss total, the entries.
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			Assert.True(game.WaitFor(() => summary.bossObj.activeSelf), "no boss summary");
			int score = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainScore");
			Assert.True(score > 0);
			Assert.Equal(total + (uint)score, user.GetMoney(MONEY_TYPE.MT_WORLDBOSS));
			Assert.Equal(score.ToString("#,###0"), summary.bossScoreLabel.text);
			Assert.Equal((joins + 1).ToString(), summary.bossJoinCountLabel.text);

			// Back to the boss page, then the lobby.
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP)), "no boss page after the battle");
			Assert.Equal("Launch", Application.loadedLevelName);
			game.Send(PrePVP + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Empty(game.TakeErrors());
		}
	}
}
