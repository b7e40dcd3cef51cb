using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The bounty battle: the equipment hunter's mission (a hidden chest), its dungeon level, the
	/// chest tapped and broken open (the mission done, its window), the level fought to its end on
	/// auto play, the summary and back to the lobby; the hero hunter's monster, whom the boss takes
	/// with it.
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

		/// <summary>
		/// A hunter's mission (5 knives, from a GM command as typed in chat), its level (the dungeon
		/// list opens on it, its row with the bounty mark), the prebattle page, the battle.
		/// </summary>
		LevelData EnterMissionLevel(BOUNTY_HUNTERS hunter, string button)
		{
			UserData user = FriendManager._Get.userData;
			if (!user._BountyHunters.IsBountyMissionAccepted(hunter))
			{
				Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGMCommand(
					HashParameters.Build("command", "@gm m m " + (int)MONEY_TYPE.MT_DAO + " 10"));
				Assert.True(game.WaitFor(() => user.GetMoney(MONEY_TYPE.MT_DAO) == 10u));
			}
			game.Send(GameFixture.Lobby + "/MySelfMenu/BountyHunterButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Bounty)), "no bounty hunter");
			game.Send(Bounty + "/" + button + "/Enabled", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Bounty + "/BountyMissionWindow")), "no mission");
			game.Send(Bounty + "/BountyMissionWindow/Try", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Dungeon)), "no dungeon list");
			game.Wait(1f);
			LevelData level = DataManager._Get.GetLevelData(user._BountyHunters.GetStage(hunter));
			string row = Dungeon + "/ScrollView/Grid/" + (level.levelId - DataManager._Get.GetLevelFromTheme((uint)level.levelTheme)[0].levelId).ToString("00");
			Assert.True(game.IsShown(row + "/Bounty/Sprite"));
			game.Send(row, "OnSelectItem");
			Assert.True(game.WaitFor(() => game.IsShown(Prebattle)), "no prebattle page");
			game.EnterWithoutFriend();
			Assert.True(LevelManager._Controller is BountyHunterDungeonController);
			return level;
		}

		/// <summary>The level cleared: the result, its reward boxes (skipped), the summary, the dungeon list, the lobby.</summary>
		void LeaveClearedLevel()
		{
			Assert.True(game.WaitFor(() => game.IsShown(Level + "/ResultWindow/Reward/Skip"), 120f), "no reward boxes");
			game.Send(Level + "/ResultWindow/Reward/Skip", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Summary)), "no summary");
			Assert.Equal(LEVEL_END_REASON.LEVEL_CLEAR,
				(LEVEL_END_REASON)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason"));
			LevelSummaryInterface summary = InterfaceManager.GetInterface<LevelSummaryInterface>();
			Assert.True(game.WaitFor(() => summary.PVEObj.activeSelf), "no dungeon summary");
			game.SummaryToLobby();
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheBountyChestIsOpenedInTheMissionsLevel()
		{
			game.ToLobby();
			game.Wait(1f);
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			BountyHunters hunters = user._BountyHunters;
			uint silver = user.GetMoney(MONEY_TYPE.MT_SLIVER);
			LevelData level = EnterMissionLevel(BOUNTY_HUNTERS.EQUIPMENT, "Equipment");
			Assert.Equal(BOUNTY_TASK_TYPE.KILL_CHEST, hunters.GetTaskType(BOUNTY_HUNTERS.EQUIPMENT));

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

			LeaveClearedLevel();
		}

		/// <summary>The settings page's switch of the hero fighting back whoever hits it.</summary>
		void SetAutoFightback(string onOff)
		{
			string config = "_InterfaceManager/SystemConfigInterface(Clone)";
			game.Send(GameFixture.Lobby + "/MySelfMenu/ConfigButton", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(config)), "no settings");
			game.Wait(1f);
			game.Send(config + "/Game/AutoFightback/" + onOff, "OnClick");
			game.Send(config + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)), "no lobby");
		}

		[Fact]
		public void TheBossFallingFirstTakesTheBountyMonsterAndTheLevelEnds()
		{
			game.ToLogin();
			game.ToLobby();
			game.Wait(1f);
			UserData user = FriendManager._Get.userData;
			// Guan Yu (five stars) into the third slot: the bounty monster has his strength and twice
			// his life. The leader at the top level (as CardTests' veterans), who fears no one here,
			// and fights back no one: the player picks the foe.
			string embattle = "_InterfaceManager/EmbattleInterface(Clone)";
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
			foreach (CharacterGridItem item in game.Find(embattle + "/ScrollView/Grid").GetComponentsInChildren<CharacterGridItem>())
				if (null != item.characterData && item.characterData._UniqueID == 18u)
					game.Send(item.gameObject, "OnSelectItem");
			game.Wait(1f);
			game.Send(embattle + "/CharacterWindow/Prepare", "OnClick");
			game.Send(embattle + "/Team/Slot3/Equip", "OnClick");
			game.Wait(1f);
			game.Send(embattle + "/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			HeroDataBase leader = user._MyHeros.GetCharacter(user._MyTeams._BattleTeam.GetTeamMember(0));
			leader._Exp = 100000u;
			leader._StrengthenLevel = 5u;
			SetAutoFightback("Off");
			game.TakeErrors();
			EnterMissionLevel(BOUNTY_HUNTERS.HERO, "Hero");
			Assert.Equal(BOUNTY_TASK_TYPE.KILL_MONSTERS, user._BountyHunters.GetTaskType(BOUNTY_HUNTERS.HERO));

			// Without auto play the player taps the boss when no other foe stands before it, else steps
			// aside; a foe the tap caught is let go by a step back.
			if (CoreContext._Get._AutoPlay)
				game.Send(Level + "/Auto", "OnClick");
			Actor[] actors = Object.FindObjectsOfType<Actor>();
			Actor boss = System.Array.Find(actors, a => a.IsBoss());
			Actor hero = LevelManager._Controller.GetControlledPlayer();
			for (int frame = 0; frame < 900 && hero._Target != boss; frame++)
			{
				Vector3 at = boss.GetPosition();
				bool clear = System.Array.TrueForAll(actors, a => a == boss || !a.IsEnemy() || a.IsDead()
					|| a.GetPosition().z > at.z || Mathf.Abs(a.GetPosition().x - at.x) > 1.5f);
				if (null != hero._Target)
					game.Tap(hero.GetPosition().x + " " + (hero.GetPosition().z - 3));
				else if (0 == frame % 15)
					game.Tap(clear ? game.PathOf(boss.gameObject) : (at.x + (at.x > hero.GetPosition().x ? -4 : 4)) + " " + hero.GetPosition().z);
				game.Wait(GameFixture.FrameTime);
			}
			Assert.Same(boss, hero._Target);

			// The boss takes every enemy with it: the bounty monster falls as one, and the level ends.
			Assert.True(game.WaitFor(() => game.IsShown(Level + "/BountyResultWindow/Function"), 120f), "no bounty result");
			Assert.True(boss.IsDead());
			Assert.True(user._BountyHunters.IsBountyMissionCompleted(BOUNTY_HUNTERS.HERO));
			game.Send(Level + "/BountyResultWindow/Function/Continue", "OnClick");
			LeaveClearedLevel();
			SetAutoFightback("On");
			Assert.Empty(game.TakeErrors());
		}
	}
}
