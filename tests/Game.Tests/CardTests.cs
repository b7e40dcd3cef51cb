using Game.Context.Chat;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A hero card enhanced with another card, and two cards composed into a new one, from the
	/// team page (lobby OnEmbattle, a hero's EmbattleCharacterWindow), in offline play.
	/// </summary>
	[Collection("Game")]
	public class CardTests
	{
		const string Embattle = "_InterfaceManager/EmbattleInterface(Clone)";

		readonly GameFixture game;

		public CardTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>The card of this hero in the grid under PATH, as the player taps it.</summary>
		void SelectHero(string grid, uint uniqueId)
		{
			CharacterGridItem item = null;
			foreach (CharacterGridItem each in game.Find(grid).GetComponentsInChildren<CharacterGridItem>())
			{
				if (null != each.characterData && each.characterData._UniqueID == uniqueId)
					item = each;
			}
			Assert.NotNull(item);
			game.Send(item.gameObject, "OnSelectItem");
			game.Wait(0.5f);
		}

		/// <summary>A fresh offline player in the lobby, with silver from the chat's GM command.</summary>
		void ToLobbyWithSilver()
		{
			game.ToLogin();
			game.ToLobby();
			game.Wait(2f);
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 1 50000");
			game.Wait(1f);
			game.TakeErrors();
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
		}

		void BackToLobby(string window)
		{
			game.Send(Embattle + "/" + window + "/Main/Close", "OnClick");
			game.Send(Embattle + "/Exit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
		}

		[Fact]
		public void EnhanceGuanYuWithXuChu()
		{
			ToLobbyWithSilver();
			UserData user = FriendManager._Get.userData;
			SelectHero(Embattle + "/ScrollView/Grid", 18u);
			game.Send(Embattle + "/CharacterWindow/Enhance", "OnClick");
			string w = Embattle + "/EnhanceWindow";
			Assert.True(game.IsShown(w));
			EnhanceWindow enhance = game.Find(w).GetComponent<EnhanceWindow>();
			Assert.Equal("Guan Yu", enhance.enhanceActorLabel.text);

			SelectHero(w + "/Main/ScrollView/Grid", 45u);
			Assert.Equal("Xu Chu", enhance.enhanceSourceLabel.text);
			Assert.Equal("35%", enhance.enhanceProbLabel.text);
			game.Send(w + "/Main/Enhance", "OnClick");
			Assert.True(game.IsShown(w + "/House"));
			game.Send(w + "/House/Submit", "OnClick");

			// The effects play, then the offline server answers: the material is gone, Guan Yu is +1
			// for the 1000 coins of its first enhance level.
			Assert.True(game.WaitFor(() => game.IsShown(w + "/Result")));
			Assert.Equal(49000u, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			Assert.Equal("1", enhance.currentEnhanceLevelLabel.text);
			Assert.True(game.IsShown(w + "/Result/Success"));
			Assert.Equal(1u, user._MyHeros.GetCharacter(18u)._StrengthenLevel);
			Assert.Null(user._MyHeros.GetCharacter(45u));

			game.Send(w + "/Result/Accept", "OnClick");
			game.Wait(0.5f);
			Assert.False(game.IsShown(w + "/Result"));
			Assert.True(game.IsShown(w + "/Main"));
			BackToLobby("EnhanceWindow");
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void EnhancingWithoutTheSilverIsRefused()
		{
			// A fresh player has 3 silver; the first enhance level costs 1000.
			game.ToLogin();
			game.ToLobby();
			game.Wait(2f);
			game.TakeErrors();
			game.Send(GameFixture.Lobby + "/MySelfMenu/TeamButton", "OnClick");
			game.Wait(2f);
			SelectHero(Embattle + "/ScrollView/Grid", 18u);
			game.Send(Embattle + "/CharacterWindow/Enhance", "OnClick");
			string w = Embattle + "/EnhanceWindow";
			SelectHero(w + "/Main/ScrollView/Grid", 45u);
			game.Send(w + "/Main/Enhance", "OnClick");

			MessageInterface message = InterfaceManager.GetInterface<MessageInterface>();
			Assert.Equal(Localization.Localize("UI_ENHANCE_SILVER_NOT_ENOUGH"), message.messageBox.textLabel.text);
			Assert.False(game.IsShown(w + "/House"));
			game.Send("_InterfaceManager/MessageInterface(Clone)/MessageBox/OkButton", "OnClick");
			BackToLobby("EnhanceWindow");
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void ComposeSunCeWithZhaoYun()
		{
			ToLobbyWithSilver();
			// A veteran Sun Ce (top level and enhance level) and a Zhao Yun of level 7 or more, which
			// the rechange table pairs into Guan Yu.
			UserData user = FriendManager._Get.userData;
			HeroDataBase sunCe = user._MyHeros.GetCharacter(58u);
			sunCe._Exp = 100000u;
			sunCe._StrengthenLevel = 5u;
			user._MyHeros.GetCharacter(162u)._Exp = 100000u;

			SelectHero(Embattle + "/ScrollView/Grid", 58u);
			game.Send(Embattle + "/CharacterWindow/Compose", "OnClick");
			string w = Embattle + "/ComposeWindow";
			Assert.True(game.IsShown(w));
			ComposeWindow compose = game.Find(w).GetComponent<ComposeWindow>();
			Assert.Equal("Sun Ce", compose.composeActorLabel.text);

			SelectHero(w + "/Main/ScrollView/Grid", 162u);
			Assert.True(game.IsShown(w + "/Main/Satisfy"));
			// The recipes of Sun Ce.
			game.Send(w + "/Main/Preview", "OnClick");
			Assert.True(game.IsShown(Embattle + "/MaterialWindow/ScrollView/Grid/MaterialGridItem(Clone)"));
			game.Send(Embattle + "/MaterialWindow/Close", "OnClick");

			game.Send(w + "/Main/Compose", "OnClick");
			game.Send(w + "/House/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(w + "/Result")));
			Assert.Null(user._MyHeros.GetCharacter(162u));
			Assert.Equal(18u, user._MyHeros.GetCharacter(58u)._ID);

			game.Send(w + "/Result/Accept", "OnClick");
			game.Wait(0.5f);
			Assert.Equal("Guan Yu", compose.composeActorLabel.text);
			BackToLobby("ComposeWindow");
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void TwoCardsOfAnyRecipeComposeIntoOneHero()
		{
			ToLobbyWithSilver();
			// A veteran Sun Ce and a Xu Chu of level 7 or more, of another profession and fewer stars,
			// which the rechange table pairs into Zhao Yun.
			UserData user = FriendManager._Get.userData;
			user._MyHeros.GetCharacter(58u)._Exp = 100000u;
			user._MyHeros.GetCharacter(58u)._StrengthenLevel = 5u;
			user._MyHeros.GetCharacter(45u)._Exp = 100000u;
			uint heroes = user._MyHeros._Count;
			SelectHero(Embattle + "/ScrollView/Grid", 58u);
			game.Send(Embattle + "/CharacterWindow/Compose", "OnClick");
			string w = Embattle + "/ComposeWindow";
			SelectHero(w + "/Main/ScrollView/Grid", 45u);
			game.Send(w + "/Main/Compose", "OnClick");
			game.Send(w + "/House/Submit", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(w + "/Result")));
			Assert.Equal(162u, user._MyHeros.GetCharacter(58u)._ID);

			// Two cards went in, one came out: the team page counts one hero less, as many as it lists.
			Assert.Equal(heroes - 1, user._MyHeros._Count);
			Assert.Equal(user._MyHeros.Count + "/" + user._MaxHerosCount, game.Find(Embattle + "/OwnHeros").GetComponent<UILabel>().text);
			game.Send(w + "/Result/Accept", "OnClick");
			game.Wait(0.5f);
			BackToLobby("ComposeWindow");
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void HeroesOfATeamAreNoMaterial()
		{
			ToLobbyWithSilver();
			UserData user = FriendManager._Get.userData;
			SelectHero(Embattle + "/ScrollView/Grid", 18u);
			game.Send(Embattle + "/CharacterWindow/Enhance", "OnClick");
			CharacterGridItem[] materials = game.Find(Embattle + "/EnhanceWindow/Main/ScrollView/Grid").GetComponentsInChildren<CharacterGridItem>();
			Assert.NotEmpty(materials);
			Assert.All(materials, item => Assert.False(user._MyTeams.InTeam(item.characterData._UniqueID)));
			BackToLobby("EnhanceWindow");
			Assert.Empty(game.TakeErrors());
		}
	}
}
