using Game.Context;
using Game.Context.Friend;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The dungeon battle: from the lobby's dungeon list through the prebattle page, the level's
	/// scene and the fight (auto play) to the result, the summary and back to the lobby.
	/// </summary>
	[Collection("Game")]
	public class BattleTests
	{
		const string Dungeon = "_InterfaceManager/LobbyDungeonInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";

		readonly GameFixture game;

		public BattleTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void LevelOneIsFoughtToItsEndAndTheSummaryLeadsBackToTheLobby()
		{
			game.TakeErrors();
			game.ToLobby();
			UserData user = FriendManager._Get.userData;
			uint keys = user.GetMoney(MONEY_TYPE.MT_RAIDSKEY);

			// Theme 1, its first level, then the prebattle page with the battle team.
			game.Send(GameFixture.Lobby, "OnEnterDungeon");
			game.Wait(1f);
			game.Send(Dungeon + "/Tab1", "OnClick");
			game.Wait(1f);
			game.Send(Dungeon + "/ScrollView/Grid/00", "OnSelectItem");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle)), "no prebattle page");
			Assert.Equal("LV1 Zhao Yun", InterfaceManager.GetInterface<PrebattleInterface>().nameLabel.text);

			// The defence one-shot item, then Start: the friend window, and enter without a friend.
			if (!CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF))
				game.Send(Prebattle + "/Normal/OneShot3", "OnClick");
			game.Send(Prebattle + "/EnterDungeon/Start", "OnClick");
			game.Wait(1f);
			Assert.True(game.IsShown(Prebattle + "/InviteFriendWindow"));
			game.Send(Prebattle + "/InviteFriendWindow/Enter", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level)), "no battle screen");
			Assert.Equal(keys - 1, user.GetMoney(MONEY_TYPE.MT_RAIDSKEY));
			Assert.True(CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF));
			Assert.Equal("Dungeon01", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("PLAYER_162_Zhao Yun"));

			// The heroes fight on auto play until the level is clear.
			if (!CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 120f), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_CLEAR,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			Assert.Null(GameObject.Find("MONSTER_1001_Yellow Turban Soldier"));
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			// The summary shows after the leave-battle reply.
			Assert.True(game.WaitFor(() => summary.PVEObj.activeSelf), "no dungeon summary");
			Assert.Equal("Zhao Yun", summary.characterSlots[0].nameLabel.text);
			Assert.Equal("Zhuge Liang", summary.characterSlots[1].nameLabel.text);

			// Back to the lobby's dungeon list, then the lobby.
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list after the battle");
			Assert.Equal("Launch", Application.loadedLevelName);
			game.Send(Dungeon, "OnReturnToLobby");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Empty(game.TakeErrors());
		}
	}
}
