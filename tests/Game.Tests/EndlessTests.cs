using Game.Context;
using Game.Context.Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The endless battle: from the lobby's challenge modes through the endless page and the
	/// prebattle page to the waves (auto play) until the team falls, the result, the endless
	/// summary and back to the lobby.
	/// </summary>
	[Collection("Game")]
	public class EndlessTests
	{
		const string Selection = "_InterfaceManager/PVPSelectionInterface(Clone)";
		const string PrePVP = "_InterfaceManager/PrePVPInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";

		readonly GameFixture game;

		public EndlessTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void TheWavesAreFoughtUntilTheTeamFallsAndTheScoreIsSummedUp()
		{
			game.ToLobby();
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			uint points = user.GetMoney(MONEY_TYPE.MT_SURVIVE), silver = user.GetMoney(MONEY_TYPE.MT_SLIVER);
			int joins = user._Records._JionRNum[0];

			// The endless mode (dungeon 1-4 passed), its page, then the prebattle page's Start.
			game.Send(GameFixture.Lobby + "/MySelfMenu/PVPButton", "OnClick");
			game.Wait(1f);
			game.Send(Selection + "/Survivior", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP + "/EndlessInfo")), "no endless page");
			game.Wait(1f);
			game.Send(PrePVP + "/EnterBattle", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle + "/EnterChallenge")), "no prebattle page");
			game.Wait(1f);
			game.Send(Prebattle + "/EnterChallenge/Start", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level)), "no battle screen");
			Assert.Equal("Endless01", Application.loadedLevelName);
			Assert.Equal(joins + 1, user._Records._JionRNum[0]);

			// Endless only ends when the team falls; the score and the coins go to the offline server.
			if (!CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary + "/Endless"), 120f), "no endless summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_FAILED,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			int score = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainScore");
			int coin = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainCoin");
			Assert.True(score > 0);
			Assert.Equal(points + (uint)score, user.GetMoney(MONEY_TYPE.MT_SURVIVE));
			Assert.Equal(silver + (uint)coin, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			Assert.Equal(string.Format("{0:#,###0}", score), summary.scoreLabel.text);
			Assert.Equal(string.Format("{0:#,###0}", user.GetMoney(MONEY_TYPE.MT_SURVIVE)), summary.historyScoreLabel.text);
			Assert.Equal(InterfaceManager.RequestVariable<LevelInterface>("endlessRound").ToString(), summary.roundLabel.text);

			// Back to the endless page, then the lobby.
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP)), "no endless page after the battle");
			Assert.Equal("Launch", Application.loadedLevelName);
			game.Wait(1f);
			game.Send(PrePVP + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Empty(game.TakeErrors());
		}
	}
}
