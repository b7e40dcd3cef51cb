using Game.Context;
using Game.Context.Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The newcomer PVP match: a full team of heroes of at most four stars, the challenge modes,
	/// the rank list, the prebattle page, the arena's fight of three against three (the AI plays
	/// both sides), the result, the summary and back to the lobby.
	/// </summary>
	[Collection("Game")]
	public class PVPTests
	{
		const string Embattle = "_InterfaceManager/EmbattleInterface(Clone)";
		const string Selection = "_InterfaceManager/PVPSelectionInterface(Clone)";
		const string PrePVP = "_InterfaceManager/PrePVPInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Arena = "_InterfaceManager/PVPInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";

		readonly GameFixture game;

		public PVPTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>Sun Ce (three stars) into the team's third slot, or out of it again.</summary>
		void SetThirdHero(bool on)
		{
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
			foreach (CharacterGridItem item in game.Find(Embattle + "/ScrollView/Grid").GetComponentsInChildren<CharacterGridItem>())
				if (null != item.characterData && item.characterData._UniqueID == 58u)
					game.Send(item.gameObject, "OnSelectItem");
			game.Wait(1f);
			if (on)
			{
				game.Send(Embattle + "/CharacterWindow/Prepare", "OnClick");
				game.Send(Embattle + "/Team/Slot3/Equip", "OnClick");
			}
			else
			{
				game.Send(Embattle + "/CharacterWindow/OffCharacter", "OnClick");
				game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/ConfirmButton", "OnClick");
			}
			game.Wait(1f);
			game.Send(Embattle + "/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			game.Wait(1f);
		}

		/// <summary>The newcomer mode, its rank list, the prebattle page with the team's bonuses, then in.</summary>
		void EnterNewcomerMatch()
		{
			game.Send(GameFixture.Lobby + "/MySelfMenu/PVPButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Selection)));
			game.Wait(1f);
			game.Send(Selection + "/NewPlayer", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP + "/ScrollView/Grid/PVPTargetGridItem(Clone)")), "no rank list");
			game.Send(PrePVP + "/EnterBattle", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle + "/PVP/Slot3/PVPInfoSlot(Clone)")), "no prebattle page");
			Assert.Equal("Sun Ce", game.Find(Prebattle + "/PVP/Slot3/PVPInfoSlot(Clone)/Name").GetComponent<UILabel>().text);
			game.Send(Prebattle + "/EnterChallenge/Start", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Arena)), "no arena");
		}

		/// <summary>After the leave-battle reply, back to the challenge's page, then the lobby; the team as it was.</summary>
		void LeaveSummary()
		{
			game.Wait(1f);
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(PrePVP)), "no challenge page after the match");
			Assert.Equal("Launch", Application.loadedLevelName);
			game.Send(PrePVP + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			SetThirdHero(false);
			Assert.Equal(0u, FriendManager._Get.userData._MyTeams._BattleTeam.GetTeamMember(2));
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void ANewcomerMatchIsFoughtToItsEndAndTheSummaryLeadsBackToTheLobby()
		{
			game.ToLobby();
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			SetThirdHero(true);
			Assert.True(user._MyTeams._BattleTeam.IsFull());
			int matches = user.GetSpecialEvent(SPECIAL_EVENT.PVPNEW)._EventCount;
			int streak = user._Records._PNCWNum;
			uint score = user.GetMoney(MONEY_TYPE.MT_NEW);

			EnterNewcomerMatch();

			// The arena: the opponent the offline server chose, three against three on auto play.
			Assert.Equal("Map_T_CQ_pvp", Application.loadedLevelName);
			Assert.Equal(matches - 1, user.GetSpecialEvent(SPECIAL_EVENT.PVPNEW)._EventCount);
			Assert.Equal(FriendManager._Get.enemyData.roleName, game.Find(Arena + "/CounterName").GetComponent<UILabel>().text);
			Assert.True(FriendManager._Get.enemyData._MyTeams._BattleTeam.IsFull());
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 120f), "no summary");

			// The result: won when the opponent's three fell, lost when ours did; the score (a win
			// scores 10 in the newcomer arena) and the win streak.
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			bool won = LEVEL_END_REASON.LEVEL_CLEAR == (LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelSummaryInterface>("endReason");
			Assert.Empty(won ? LevelManager._Controller.GetEnemys() : LevelManager._Controller.GetPlayers());
			Assert.True(summary.PVPObj.activeSelf);
			Assert.Equal(won ? "shengli" : "shibai", summary.prizeSprite.spriteName);
			Assert.Equal(score + (won ? 10u : 0u), user.GetMoney(MONEY_TYPE.MT_NEW));
			Assert.Equal(user.GetMoney(MONEY_TYPE.MT_NEW).ToString(), summary.totalScore.text);
			Assert.Equal((won ? streak + 1 : 0).ToString(), summary.winCombo.text);

			LeaveSummary();
		}

		[Fact]
		public void AMatchThatRunsOutOfTimeIsLost()
		{
			game.ToLobby();
			game.TakeErrors();
			SetThirdHero(true);
			EnterNewcomerMatch();
			Assert.True(game.WaitFor(() => LevelManager._IsLevelControlEnable), "no match");

			// The match's five minutes run out (its clock set there: no fight in a test lasts as long)
			// with both teams standing: it is lost, and reported.
			LevelManager._Controller.totalTime = 300f;
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 30f), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_FAILED, (LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelSummaryInterface>("endReason"));
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			Assert.Equal("shibai", summary.prizeSprite.spriteName);
			Assert.Equal("0", summary.winCombo.text);
			LeaveSummary();
		}
	}
}
