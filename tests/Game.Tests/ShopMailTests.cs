using Game.Context.Chat;
using Game.Context.Friend;
using Game.Extension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shop, opened by the lobby's OnShop, bought from through the offline server. (Mail comes
	/// from the game server only: OnlineTests.)
	/// </summary>
	[Collection("Game")]
	public class ShopMailTests
	{
		const string Shop = "_InterfaceManager/ShopInterface(Clone)";
		const string Reward = "_InterfaceManager/RewardInterface(Clone)";
		const string Confirm = "_InterfaceManager/MessageInterface(Clone)/MessageBox/ConfirmButton";

		readonly GameFixture game;

		public ShopMailTests(GameFixture game)
		{
			this.game = game;
		}

		[Fact]
		public void TheItemTabsFreeDrawsAndCoinGoodsAreBought()
		{
			game.ToLobby();
			game.Wait(3f);
			// The day's sign-in calendar pops up over the lobby at the first login: closed first.
			if (game.IsShown(GameFixture.Lobby + "/SignInWindow"))
				game.Send(GameFixture.Lobby + "/SignInWindow/Close", "OnClick");
			game.Wait(1f);
			game.TakeErrors();
			UserData user = FriendManager._Get.userData;
			// The coins for the paid goods, by the GM command a player types in the chat.
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 1 20000");
			game.Wait(1f);

			game.Send(GameFixture.Lobby + "/MySelfMenu/ShopButton", "OnClick");
			game.Wait(1f);
			game.Send(Shop + "/Tabs/Reward", "OnClick");
			game.Wait(1f);
			Assert.True(game.IsShown(Shop));
			ShopGridIem heroDraw = Goods("Hero Draw");
			Assert.True(heroDraw.freeObject.activeSelf);

			// The free draw of goods 2: the shuffle, then the hero the server gave, now the player's.
			int heroes = user._MyHeros.Count;
			Buy(heroDraw);
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/RewardHeroWindow/RandomHero")));
			game.Send(Reward + "/RewardHeroWindow/RandomHero/Stop", "OnClick");
			Assert.Equal(heroes + 1, user._MyHeros.Count);
			string name = game.Find(Reward + "/RewardHeroWindow/Result/Name").GetComponent<UILabel>().text;
			Assert.Contains(user._MyHeros.Values, hero => hero._ActorData.RoleName == name);
			game.Send(Reward + "/RewardHeroWindow/Result/Ok", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(Reward));
			// Goods 2 is no longer free: it shows its price and the time to the next free draw.
			Assert.False(heroDraw.freeObject.activeSelf);
			Assert.True(heroDraw.priceObject.activeSelf);

			// The free draw of goods 3 (priced in diamonds).
			Buy(Goods("Senior Hero Draw"));
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/RewardHeroWindow/RandomHero")));
			game.Send(Reward + "/RewardHeroWindow/RandomHero/Stop", "OnClick");
			game.Send(Reward + "/RewardHeroWindow/Result/Ok", "OnClick");
			game.Wait(1f);
			Assert.Equal(heroes + 2, user._MyHeros.Count);
			Assert.Equal(3u, user.GetMoney(MONEY_TYPE.MT_GOLD));

			// A level-up card for 2000 coins; the money bar follows.
			game.Send(Shop + "/Tabs/Item", "OnClick");
			game.Wait(1f);
			uint cards = user.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD);
			Buy(Goods("Junior Level Card"));
			Assert.Equal(18000u, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			Assert.Equal(cards + 1, user.GetMoney(MONEY_TYPE.MT_JUNIOR_CARD));
			Assert.Equal("18000", game.Find(Shop + "/GameMoney/Silver").GetComponent<UILabel>().text);

			// An equipment draw for 8000 coins: the shuffle ends on the equipment the server gave.
			int equipments = user._MyEquipments.Count;
			Buy(Goods("Equipment Draw"));
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/RewardEquipmentWindow/Submit")));
			Assert.Equal(equipments + 1, user._MyEquipments.Count);
			Assert.Equal(10000u, user.GetMoney(MONEY_TYPE.MT_SLIVER));
			game.Send(Reward + "/RewardEquipmentWindow/Submit", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(Reward));
			Assert.Equal("10000", game.Find(Shop + "/GameMoney/Silver").GetComponent<UILabel>().text);

			// Ten heroes for 2500 diamonds: the ten cards turn over, then are taken.
			TSingleton<ChatManager>._Get.SendChatMessage("@gm m m 2 3000");
			game.Wait(1f);
			heroes = user._MyHeros.Count;
			game.Send(Shop + "/Tabs/Reward", "OnClick");
			game.Wait(1f);
			Buy(Goods("Ten Hero Draws"));
			Assert.True(game.WaitFor(() => game.IsShown(Reward + "/RewardHeroWindow/RandomTen/StopTen")));
			Assert.Equal(heroes + 10, user._MyHeros.Count);
			Assert.Equal(500u, user.GetMoney(MONEY_TYPE.MT_GOLD));
			game.Send(Reward + "/RewardHeroWindow/RandomTen/StopTen", "OnClick");
			game.Send(Reward + "/RewardHeroWindow/RandomTen/ReceiveTen", "OnClick");
			game.Wait(1f);
			Assert.False(game.IsShown(Reward));
			Assert.Equal("500", game.Find(Shop + "/GameMoney/Gold").GetComponent<UILabel>().text);

			game.Send(Shop + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			Assert.Empty(game.TakeErrors());
		}

		/// <summary>The shown goods row with this name.</summary>
		ShopGridIem Goods(string name)
		{
			foreach (ShopGridIem item in game.Find(Shop).GetComponentsInChildren<ShopGridIem>(false))
				if (item.nameLabel.text == name)
					return item;
			Assert.Fail("no goods " + name);
			return null;
		}

		/// <summary>The row's buy button (as UICamera delivers it), then the message box's confirm.</summary>
		void Buy(ShopGridIem item)
		{
			game.Send(item.buyButton, "OnClick");
			game.Wait(0.5f);
			game.Send(Confirm, "OnClick");
			game.Wait(1f);
		}
	}
}
