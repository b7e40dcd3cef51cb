using System;
using Game.Context.Chat;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The team page (lobby OnEmbattle) in offline play: the team, its slots and name, a new team,
	/// the hero bag, a hero sold; a hero's equipment; a hero levelled up with level-up cards.
	/// </summary>
	[Collection("Game")]
	public class TeamTests
	{
		const string Embattle = "_InterfaceManager/EmbattleInterface(Clone)";
		const string Grid = Embattle + "/ScrollView/Grid";
		const string Confirm = "_InterfaceManager/MessageInterface(Clone)/MessageBox/ConfirmButton";

		readonly GameFixture game;

		public TeamTests(GameFixture game)
		{
			this.game = game;
		}

		UserData User { get { return FriendManager._Get.userData; } }

		/// <summary>A fresh offline player with 500 gold (the chat's GM command) on the team page.</summary>
		void OpenTeamPage()
		{
			game.ToLogin();
			game.ToLobby();
			game.Wait(2f);
			if (game.IsShown(GameFixture.Lobby + "/SignInWindow"))
				game.Send(GameFixture.Lobby + "/SignInWindow/Close", "OnClick");
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 500");
			game.Wait(1f);
			game.TakeErrors();
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
			Assert.True(game.IsShown(Embattle));
		}

		void CloseTeamPage()
		{
			game.Send(Embattle + "/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			// A team switch is sent to the server as the page hides; the reply finishes the hide.
			game.Wait(1f);
			Assert.False(game.IsShown(Embattle));
		}

		/// <summary>The first grid row under PATH that matches, as the player taps it (or its button BUTTON).</summary>
		T Tap<T>(string grid, Func<T, bool> match, string button = null) where T : Component
		{
			foreach (T each in game.Find(grid).GetComponentsInChildren<T>())
			{
				if (match(each))
				{
					if (null == button)
						game.Send(each.gameObject, "OnSelectItem");
					else
						game.Send(each.transform.Find(button).gameObject, "OnClick");
					game.Wait(1f);
					return each;
				}
			}
			Assert.Fail("no such row under " + grid);
			return null;
		}

		void SelectHero(uint uniqueId)
		{
			Tap<CharacterGridItem>(Grid, item => null != item.characterData && item.characterData._UniqueID == uniqueId);
		}

		string Text(string path)
		{
			return game.Find(path).GetComponent<UILabel>().text;
		}

		[Fact]
		public void TheTeamIsArrangedRenamedExtendedAndAHeroSold()
		{
			OpenTeamPage();
			// The preset heroes and the five of the hero list, of a bag of 30.
			Assert.Equal("7/30", Text(Embattle + "/OwnHeros"));

			// Guan Yu into the third slot, then off the team again.
			SelectHero(18u);
			Assert.Equal("LV1 Guan Yu", Text(Embattle + "/CharacterWindow/NameLevel"));
			game.Send(Embattle + "/CharacterWindow/Prepare", "OnClick");
			Assert.True(game.Find(Embattle + "/Team/Slot3/Tip").activeSelf);
			game.Send(Embattle + "/Team/Slot3/Equip", "OnClick");
			game.Wait(1f);
			Assert.Equal(18u, User._MyTeams._BattleTeam.GetTeamMember(2));
			Assert.True(game.Find(Embattle + "/Team/Slot3/Equipped").activeSelf);
			SelectHero(18u);
			game.Send(Embattle + "/CharacterWindow/OffCharacter", "OnClick");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Equal(0u, User._MyTeams._BattleTeam.GetTeamMember(2));

			// The skills and the compose recipes of Zhuge Liang.
			SelectHero(2u);
			game.Send(Embattle + "/CharacterWindow/Skill", "OnClick");
			Assert.True(game.IsShown(Embattle + "/SkillWindow"));
			game.Send(Embattle + "/CharacterWindow/Material", "OnClick");
			game.Wait(1f);
			Assert.Single(game.Find(Embattle + "/MaterialWindow/ScrollView/Grid").GetComponentsInChildren<MaterialGridItem>());
			game.Send(Embattle + "/MaterialWindow/Close", "OnClick");
			game.Send(Embattle + "/SkillWindow/Close", "OnClick");
			game.Send(Embattle + "/CharacterWindow/Close", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(Embattle + "/CharacterWindow"));

			// The team's name, a second team for 50 gold (it takes the leader), and the bag 5 larger.
			game.Type(Embattle + "/TeamName", "Tigers");
			game.Wait(1f);
			Assert.Equal("Tigers", User._MyTeams.GetTeam(0)._Name);
			game.Send(Embattle + "/AddTeam", "OnClick");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Equal(2, User._MyTeams.Count);
			Assert.Equal(1, User._MyTeams._BattleTeam._Index);
			Assert.Equal(User._MyTeams.GetTeam(0).GetTeamMember(0), User._MyTeams._BattleTeam.GetTeamMember(0));
			Tap<CharacterGridItem>(Grid, item => item.clickEmptyObject.activeSelf, "ClickEmpty");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Equal("7/35", Text(Embattle + "/OwnHeros"));
			Assert.Equal(400u, User.GetMoney(MONEY_TYPE.MT_GOLD));

			// Xu Chu (two stars) sold for 400 coins.
			uint silver = User.GetMoney(MONEY_TYPE.MT_SLIVER);
			SelectHero(45u);
			game.Send(Embattle + "/CharacterWindow/Discard", "OnClick");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Null(User._MyHeros.GetCharacter(45u));
			Assert.Equal("6/35", Text(Embattle + "/OwnHeros"));
			Assert.Equal(silver + 400, User.GetMoney(MONEY_TYPE.MT_SLIVER));

			// The team bonuses, then back: the server keeps the second team as the battle team.
			game.Send(Embattle + "/TeamTab", "OnClick");
			game.Wait(1f);
			Assert.Equal(4, game.Find(Embattle + "/ScrollView/TeamGrid").GetComponentsInChildren<TeamGridItem>().Length);
			CloseTeamPage();
			Assert.Equal(1, User._MyTeams._BattleTeam._Index);

			// The first team again.
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
			game.Send(Embattle + "/PrevTeam", "OnClick");
			Assert.Equal("Tigers", game.Find(Embattle + "/TeamName").GetComponent<UIInput>().value);
			CloseTeamPage();
			Assert.Equal(0, User._MyTeams._BattleTeam._Index);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TheLeaderSlotMustNotBeLeftEmpty()
		{
			OpenTeamPage();
			// Zhao Yun, the leader, moved to the empty third slot leaves the first slot empty.
			uint leader = User._MyTeams._BattleTeam.GetTeamMember(0);
			SelectHero(leader);
			game.Send(Embattle + "/CharacterWindow/Prepare", "OnClick");
			game.Send(Embattle + "/Team/Slot3/Equip", "OnClick");
			game.Wait(1f);
			Assert.Equal(0u, User._MyTeams._BattleTeam.GetTeamMember(0));

			// Leaving is refused with a message, and the page stays.
			game.Send(Embattle + "/Exit", "OnClick");
			game.Wait(1f);
			Assert.True(InterfaceManager.IsInterfaceShown<MessageInterface>());
			game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/OkButton", "OnClick");
			game.Wait(1f);
			Assert.True(game.IsShown(Embattle));

			// The leader back in the first slot, then out.
			SelectHero(leader);
			game.Send(Embattle + "/CharacterWindow/Prepare", "OnClick");
			game.Send(Embattle + "/Team/Slot1/Equip", "OnClick");
			game.Wait(1f);
			Assert.Equal(leader, User._MyTeams._BattleTeam.GetTeamMember(0));
			CloseTeamPage();
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void EquipmentIsWornSoldExchangedAndTheBagExpanded()
		{
			OpenTeamPage();
			SelectHero(18u);
			game.Send(Embattle + "/CharacterWindow/Equipment", "OnClick");
			game.Wait(1f);
			string w = Embattle + "/EquipmentWindow";
			string rows = w + "/ScrollView/Grid";
			Assert.True(game.IsShown(w));
			Assert.Equal("Guan Yu", Text(w + "/Name"));
			// Guan Yu, the first hero, wears the Iron Sword.
			HeroDataBase guanYu = User._MyHeros.GetCharacter(18u);
			Assert.Equal(1u, User._MyEquipments.GetEquipment(guanYu._Equipments[0])._ID);
			Assert.Equal("tiejian", game.Find(w + "/Equipments/Equipment1").GetComponent<UISprite>().spriteName);
			Assert.Equal(6, game.Find(rows).GetComponentsInChildren<EquipmentGridItem>().Length);

			// The Leather Armor worn by Guan Yu: off the list, on the hero.
			Tap<EquipmentGridItem>(rows, item => item.equipmentNameLabel.text == "Leather Armor");
			Assert.Equal(2u, User._MyEquipments.GetEquipment(guanYu._Equipments[1])._ID);
			Assert.Equal("pijia", game.Find(w + "/Equipments/Equipment2").GetComponent<UISprite>().spriteName);
			Assert.True(game.Find(Embattle + "/CharacterWindow/Equipments/Equipment2").activeSelf);
			Assert.Equal(5, game.Find(rows).GetComponentsInChildren<EquipmentGridItem>().Length);
			Assert.Equal(5u, User._MyEquipments._Count);

			// The Bronze Ring sold for its 900 coins, and the bag 5 larger for 50 gold.
			uint silver = User.GetMoney(MONEY_TYPE.MT_SLIVER);
			Tap<EquipmentGridItem>(rows, item => item.equipmentNameLabel.text == "Bronze Ring", "Sell");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Equal(4, game.Find(rows).GetComponentsInChildren<EquipmentGridItem>().Length);
			Assert.Equal(4u, User._MyEquipments._Count);
			Assert.Equal(silver + 900, User.GetMoney(MONEY_TYPE.MT_SLIVER));
			game.Send(w + "/BuyMax", "OnClick");
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
			Assert.Equal(35, User._MaxEquipmentsCount);
			Assert.Equal(450u, User.GetMoney(MONEY_TYPE.MT_GOLD));

			// The 20 Green Dragon Blade fragments exchanged for the blade.
			game.Send(w + "/FragmentsTab", "OnClick");
			game.Wait(1f);
			Tap<EquipmentGridItem>(rows, item => item.attLabel.text == "20/20");
			Assert.Equal(0, User._MyFragments._EquipFragmentsCount);
			game.Send(w + "/EquipmentsTab", "OnClick");
			game.Wait(1f);
			Assert.Equal(2, Array.FindAll(game.Find(rows).GetComponentsInChildren<EquipmentGridItem>(), item => item.equipmentNameLabel.text == "Green Dragon Blade").Length);

			game.Send(w + "/Close", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(w));
			CloseTeamPage();
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void WornEquipmentAddsItsStatsToTheHero()
		{
			OpenTeamPage();
			// Xu Chu puts on the first piece of the bag whose first stat is attack, Sun Ce the first
			// of defence: that stat rises by the piece's, the other stays.
			foreach (string[] wear in new[] { new[] { "45", "Attack +", "Att", "Def" }, new[] { "58", "Defence +", "Def", "Att" } })
			{
				SelectHero(uint.Parse(wear[0]));
				Func<string, int> shown = stat => int.Parse(Text(Embattle + "/CharacterWindow/" + stat).Replace("[ffffff]", "").Replace("[-]", ""));
				int up = shown(wear[2]), same = shown(wear[3]);
				game.Send(Embattle + "/CharacterWindow/Equipment", "OnClick");
				game.Wait(1f);
				EquipmentGridItem piece = Array.Find(game.Find(Embattle + "/EquipmentWindow/ScrollView/Grid").GetComponentsInChildren<EquipmentGridItem>(), item => item.attLabel.text.StartsWith(wear[1]));
				int value = int.Parse(piece.attLabel.text.Substring(wear[1].Length).Split('/')[0]);
				game.Send(piece.gameObject, "OnSelectItem");
				game.Wait(1f);
				Assert.Equal(up + value, shown(wear[2]));
				Assert.Equal(same, shown(wear[3]));
				game.Send(Embattle + "/EquipmentWindow/Close", "OnClick");
				game.Send(Embattle + "/CharacterWindow/Close", "OnClick");
				game.Wait(1f);
			}
			CloseTeamPage();
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void AHeroLevelsUpWithLevelUpCards()
		{
			OpenTeamPage();
			SelectHero(45u);
			game.Send(Embattle + "/CharacterWindow/Upgrade", "OnClick");
			game.Wait(1f);
			string page = "_InterfaceManager/CardLevelUpInterface(Clone)";
			Assert.True(game.IsShown(page + "/Content"));
			Assert.Equal("LV1 Xu Chu", Text(page + "/Content/Name"));
			Assert.Equal("2", Text(page + "/Content/Next/Level"));
			uint cards = User.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD);

			// Level 1 of a two-star hero takes one junior card.
			game.Send(page + "/Content/LevelUp", "OnClick");
			game.Wait(1f);
			Assert.Equal(2u, User._MyHeros.GetCharacter(45u)._Level);
			Assert.Equal(cards - 1, User.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD));
			Assert.Equal("LV2 Xu Chu", Text(page + "/Content/Name"));
			Assert.Equal("3", Text(page + "/Content/Next/Level"));
			Assert.Equal("LV2 Xu Chu", Text(Embattle + "/CharacterWindow/NameLevel"));

			game.Send(page + "/Exit", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(page));
			CloseTeamPage();
			Assert.Empty(game.TakeErrors());
		}
	}
}
