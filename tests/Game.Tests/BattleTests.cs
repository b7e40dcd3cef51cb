using Game.Context;
using Game.Context.Chat;
using Game.Context.Friend;
using Game.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The dungeon battle: from the lobby's dungeon list through the prebattle page, the level's
	/// scene and the fight (auto play) to the result, the reward boxes, the summary and back to the
	/// lobby; the level failed when the controlled hero falls; the debug window and tap-to-move.
	/// </summary>
	[Collection("Game")]
	public class BattleTests
	{
		const string Dungeon = "_InterfaceManager/LobbyDungeonInterface(Clone)";
		const string Prebattle = "_InterfaceManager/PrebattleInterface(Clone)";
		const string Level = "_InterfaceManager/LevelInterface(Clone)";
		const string Summary = "_InterfaceManager/LevelSummaryInterface(Clone)";
		const string Reward = Level + "/ResultWindow/Reward";
		const string MessageBox = "_InterfaceManager/MessageInterface(Clone)/MessageBox";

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
			int items = user._MyHeros.Count + user._MyEquipments.Count;
			// A player who has only level 1 open (the guest login opens every level).
			ushort progress = CoreContext._Get._CurrentLevelID;
			CoreContext._Get._CurrentLevelID = CoreContext._Get._PrevLevelID = 0x0101;

			// Theme 1, its first level, then the prebattle page with the battle team.
			game.Send(GameFixture.Lobby + "/MySelfMenu/DungeonButton", "OnClick");
			game.Wait(1f);
			game.Send(Dungeon + "/Tab1", "OnClick");
			game.Wait(1f);
			Assert.True(game.Find(Dungeon + "/ScrollView/Grid/01").GetComponent<DungeonItem>().lockObject.activeSelf);
			game.Send(Dungeon + "/ScrollView/Grid/00", "OnSelectItem");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle)), "no prebattle page");
			// Its level is what earlier cleared battles left.
			Assert.Matches("^LV[0-9]+ Zhao Yun$", InterfaceManager.GetInterface<PrebattleInterface>().nameLabel.text);

			// The defence one-shot item (200 gold), then Start: the friend window, and enter without
			// a friend. With 3 gold (the chat's GM command) the server refuses; with 500 it takes 200.
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 3");
			game.Wait(1f);
			if (!CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF))
				game.Send(Prebattle + "/Normal/OneShot3", "OnClick");
			game.Send(Prebattle + "/EnterDungeon/Start", "OnClick");
			game.Wait(1f);
			Assert.True(game.IsShown(Prebattle + "/InviteFriendWindow"));
			// Read just before: a key comes back every 10 minutes of play.
			uint keys = user.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
			game.Send(Prebattle + "/InviteFriendWindow/Enter", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(MessageBox)), "no refusal");
			Assert.Equal("[ff0000]" + Localization.Localize("MSG_ERROR_MONEY_GOLD") + "[-]", InterfaceManager.GetInterface<MessageInterface>().messageBox.textLabel.text);
			game.Send(MessageBox + "/OkButton", "OnClick");
			Assert.Equal(keys, user.GetMoney(MONEY_TYPE.MT_RAIDSKEY));
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 500");
			game.Wait(1f);
			game.Send(Prebattle + "/InviteFriendWindow/Enter", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level)), "no battle screen");
			Assert.Equal(keys - 1, user.GetMoney(MONEY_TYPE.MT_RAIDSKEY));
			Assert.Equal(300u, user.GetMoney(MONEY_TYPE.MT_GOLD));
			Assert.True(CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF));
			Assert.Equal("Dungeon01", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("PLAYER_162_Zhao Yun"));

			// The heroes fight on auto play until the level is clear.
			if (!CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");
			// The clear's reward boxes, open to a pick.
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/Prompt") && game.Find(Reward + "/Box2").GetComponent<BoxCollider>().enabled, 120f), "no reward boxes");
			Assert.Equal(LEVEL_END_REASON.LEVEL_CLEAR,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			Assert.Null(GameObject.Find("MONSTER_1001_Yellow Turban Soldier"));
			Assert.Equal(0x0102, CoreContext._Get._CurrentLevelID);

			// The second box: its loot (a hero or an equipment) joins the player's, then Next.
			game.Send(Reward + "/Box2", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/Next")), "no next button");
			Assert.Equal(items + 1, user._MyHeros.Count + user._MyEquipments.Count);
			game.Send(Reward + "/Next", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			// The summary shows after the leave-battle reply.
			Assert.True(game.WaitFor(() => summary.PVEObj.activeSelf), "no dungeon summary");
			Assert.Equal("Zhao Yun", summary.characterSlots[0].nameLabel.text);
			Assert.Equal("Zhuge Liang", summary.characterSlots[1].nameLabel.text);
			Assert.True(summary.rewardItems[0]._CachedGameObject.activeSelf);

			// Back to the lobby's dungeon list, level 2 now open, then the lobby.
			game.Send(Summary + "/Buttons/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list after the battle");
			Assert.Equal("Launch", Application.loadedLevelName);
			Assert.True(game.WaitFor(() => !game.Find(Dungeon + "/ScrollView/Grid/01").GetComponent<DungeonItem>().lockObject.activeSelf), "level 2 still locked");
			CoreContext._Get._CurrentLevelID = CoreContext._Get._PrevLevelID = progress;
			game.Send(Dungeon + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheHeroFallingBesideTheSummonedFriendFailsTheLevel()
		{
			game.TakeErrors();
			game.ToLobby();
			game.ToPrebattle(1, 0);

			// The friend picked in the friend window, then summoned in the battle.
			string friend = Prebattle + "/InviteFriendWindow/ScrollView/Grid/InviteFriendGridItem(Clone)";
			game.Send(Prebattle + "/EnterDungeon/Start", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(friend)), "no friend to summon");
			// The friend's hero at its level.
			Assert.StartsWith("LV1 ", game.Find(friend + "/HeroName").GetComponent<UILabel>().text);
			game.Send(friend, "OnSelectItem");
			game.Send(Prebattle + "/InviteFriendWindow/Enter", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Level) && null != LevelManager._Controller.GetControlledPlayer()), "no battle");
			game.Send(Level + "/Summon/Enabled", "OnClick");
			Assert.NotNull(LevelManager._Controller.GetAssistantPlayer());

			// A blow the controlled hero does not survive fails the level.
			Actor hero = LevelManager._Controller.GetControlledPlayer();
			hero.RefreshHP(hero._PropertyComponent._HP);
			Assert.True(game.WaitFor(() => game.IsShown(Summary), 20f), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_FAILED,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			Assert.True(game.WaitFor(() => InterfaceManager.GetInterface<LevelSummaryInterface>().PVEObj.activeSelf), "no dungeon summary");

			game.SummaryToLobby();
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheDebugWindowShowsTheLevelAndATapOnTheGroundWalksTheHero()
		{
			// A fresh guest, with its raid keys.
			game.ToLogin();
			game.ToLobby();
			game.TakeErrors();
			game.ToPrebattle(1, 0);
			game.EnterWithoutFriend();
			if (CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");

			// The game runs in DEBUG_INTERNAL: Space shows the level and its monster groups, beside the frame rate.
			Program.Execute("key Space");
			Assert.Contains("LevelID:1, LevelName:Yellow Turbans, ", GUI.Drawn);
			Assert.Contains("GroupID:G_1_1", GUI.Drawn);
			Assert.Contains("FPS:30.0", GUI.Drawn);
			Program.Execute("key Space");
			Assert.DoesNotContain("GroupID:G_1_1", GUI.Drawn);

			// A tap on the ground behind the heroes: the controlled hero walks there.
			Actor hero = LevelManager._Controller.GetControlledPlayer();
			game.Tap("-3 -4");
			Assert.True(game.WaitFor(() => Vector3.Distance(hero.GetPosition(), new Vector3(-3f, 0f, -4f)) < 0.5f, 5f), "the hero stays at " + hero.GetPosition());

			game.Send(Level + "/Pause", "OnClick");
			game.Send(Level + "/PauseWindow/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon), 20f), "no dungeon list after the battle");
			game.Send(Dungeon + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
			Assert.Empty(game.TakeErrors());
		}
	}
}
