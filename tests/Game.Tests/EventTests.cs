/*
 * Drives the lobby's activity, illustration and bounty hunter pages in guest play through the
 * shared GameFixture. Each test opens its page with Open, sends clicks as a player would, waits
 * for the page or the user data to change, and checks money, records, heroes and labels. It then
 * goes back to the lobby and asserts that nothing was logged as an error. The tests rely on the
 * offline server's fixed starting account, such as 60 diamonds charged and 30 Guan Yu fragments.
 */
using System.Collections.Generic;
using Game.Context.Friend;
using Game.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Activities, the illustration and the bounty hunter, from the lobby in guest (offline) play.
	/// </summary>
	[Collection("Game")]
	public class EventTests
	{
		/// <summary>
		/// Path of the shared message box that confirmations and errors appear in; tests close it
		/// by its OkButton before going on.
		/// </summary>
		const string Box = "_InterfaceManager/MessageInterface(Clone)/MessageBox";
		readonly GameFixture game;

		public EventTests(GameFixture game)
		{
			this.game = game;
		}

		/// <summary>Opens a lobby page by its button.</summary>
		void Open(string button, string page)
		{
			game.ToLobby();
			game.Wait(1f);
			// Drops errors logged before the page opens, so the final check covers only this
			// page's opening.
			game.TakeErrors();
			game.Send(GameFixture.Lobby + "/MySelfMenu/" + button, "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown("_InterfaceManager/" + page + "(Clone)")), "no " + page);
			game.Wait(0.5f);
			Assert.Empty(game.TakeErrors());
		}

		/// <summary>The grid items under PATH, by their index, as a player picks one of the same name.</summary>
		UIGridItem Item(string grid, System.Func<UIGridItem, bool> which)
		{
			// Returns the first match only; a null result makes the caller's Send fail on a
			// missing object.
			foreach (UIGridItem item in game.Find(grid).GetComponentsInChildren<UIGridItem>())
				if (which(item))
					return item;
			return null;
		}

		static UserData User { get { return FriendManager._Get.userData; } }

		[Fact]
		public void ChargeRebateIsReceivedOnce()
		{
			Open("ActivityButton", "ActivityInterface");
			// Weekly and new-player gifts, then the four activities the offline server opens.
			Assert.Equal(6, game.Find("_InterfaceManager/ActivityInterface(Clone)/ScrollView/Grid").GetComponentsInChildren<ActivityGridItem>().Length);
			// Send by object builds the path through PathOf, which asserts that the item is shown,
			// so the item must be visible in the grid.
			game.Send(Item("_InterfaceManager/ActivityInterface(Clone)/ScrollView/Grid", i => i.index == 4).gameObject, "OnSelectItem");
			string page = "_InterfaceManager/ActivityChargeConsumeInterface(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(page)));
			game.Wait(0.5f);
			string grid = page + "/ScrollView/Grid";
			UIGridItem first = Item(grid, i => i.index == 0);
			// The first tier's condition label is the localized charge text with 60 filled in.
			Assert.Equal(string.Format(Localization.Localize("UI_ACTIVITY_CONDITION_CHARGE"), 60), first.GetComponent<ActivityChargeConsumeGridItem>().conditionLabel.text);

			// The offline player charged 60 diamonds: the first tier gives 20000 diamonds, once.
			uint gold = User.GetMoney(MONEY_TYPE.MT_GOLD);
			game.Send(first.transform.Find("Receive").gameObject, "OnClick");
			// Bit 1 of the rebate step record marks the first tier as received; the test waits for
			// the server reply to set it.
			Assert.True(game.WaitFor(() => 0 != (User._Records._RPrizeStep & 1)));
			Assert.Equal(gold + 20000, User.GetMoney(MONEY_TYPE.MT_GOLD));
			// A second Receive on the same tier is refused with an already-received message, and
			// gold stays at gold + 20000.
			game.Send(first.transform.Find("Receive").gameObject, "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Box)));
			Assert.Contains(Localization.Localize("MSG_ERROR_HAVEGETPRIZE"), InterfaceManager.GetInterface<MessageInterface>().messageBox.textLabel.text);
			game.Send(Box + "/OkButton", "OnClick");
			game.Wait(1f);
			Assert.Equal(gold + 20000, User.GetMoney(MONEY_TYPE.MT_GOLD));

			game.Send(page + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			game.Wait(1f);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void CDKeyIsTakenOnce()
		{
			Open("ActivityButton", "ActivityInterface");
			game.Send(Item("_InterfaceManager/ActivityInterface(Clone)/ScrollView/Grid", i => i.index == 1).gameObject, "OnSelectItem");
			string page = "_InterfaceManager/ActivityNewPlayerInterface(Clone)";
			Assert.True(game.WaitFor(() => game.IsShown(page)));
			game.Wait(0.5f);

			// Type enters the key into the UIInput and submits it; the first use of the key
			// succeeds.
			game.Type(page + "/Input/Code", "EVENTS-KEY");
			game.Send(page + "/Input/Receive", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Box)));
			Assert.Equal(Localization.Localize("UI_ACTIVITY_NEWPRESENT_SUCCESS"), InterfaceManager.GetInterface<MessageInterface>().messageBox.textLabel.text);
			game.Send(Box + "/OkButton", "OnClick");
			game.Wait(1f);

			// The same key again: the page swaps its input for the error.
			game.Send(page + "/Input/Receive", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(page + "/Error")));
			Assert.False(game.IsShown(page + "/Input"));
			Assert.Equal(Localization.Localize("MSG_ERROR_CDKEY_NOORUSED"), InterfaceManager.GetInterface<ActivityNewPlayerInterface>().errorLabel.text);
			game.Send(page + "/Error/Ok", "OnClick");
			Assert.True(game.IsShown(page + "/Input"));

			game.Send(page + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			game.Wait(1f);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void HeroFragmentsAreExchangedAndAHeroPreviewed()
		{
			Open("IllustrationButton", "IllustrationInterface");
			string page = "_InterfaceManager/IllustrationInterface(Clone)";
			IllustrationInterface illustration = InterfaceManager.GetInterface<IllustrationInterface>();
			string grid = page + "/ScrollView/Grid";
			// Looks up a grid item by its character sprite among active items; it is called again
			// each time because the grid is redrawn after an exchange.
			System.Func<string, UIGridItem> hero = sprite => Item(grid, i => i.gameObject.activeSelf && i.GetComponent<IllustrationGridItem>().characterSprite.spriteName == sprite);
			Assert.True(game.WaitFor(() => null != hero("guanyu")));

			// The offline player holds 30 Guan Yu fragments, what the fragment table asks for.
			Assert.True(hero("guanyu").GetComponent<IllustrationGridItem>().progressLabel.gameObject.activeSelf);
			Assert.True(hero("guanyu").GetComponent<IllustrationGridItem>().maskObject.activeSelf);
			// Hero 18 must be neither held nor once held before the exchange, so the later wait
			// proves that the exchange added it.
			Assert.False(User.ContainsOrHadHero(18));
			game.Send(hero("guanyu").gameObject, "OnSelectItem");
			Assert.True(game.WaitFor(() => User.ContainsOrHadHero(18)));
			game.Wait(1f);
			// The grid is redrawn: Guan Yu is no longer masked.
			Assert.False(hero("guanyu").GetComponent<IllustrationGridItem>().maskObject.activeSelf);

			// A hero without enough fragments is previewed.
			game.Send(hero("zhaoyun").gameObject, "OnSelectItem");
			Assert.True(game.WaitFor(() => game.IsShown("_InterfaceManager/ItemPreviewInterface(Clone)/HeroPreviewWindow")));
			Assert.Equal("Zhao Yun", InterfaceManager.GetInterface<ItemPreviewInterface>().heroPreviewWindow.nameLabel.text);
			game.Wait(0.5f);
			game.Send("_InterfaceManager/ItemPreviewInterface(Clone)/HeroPreviewWindow/Close", "OnClick");
			game.Wait(0.5f);
			Assert.False(InterfaceManager.IsInterfaceShown<ItemPreviewInterface>());

			game.Send(page + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			game.Wait(1f);
			Assert.Empty(game.TakeErrors());
		}

		[Fact]
		public void DailyKnivesBuyAMissionAndBlackMarketGoods()
		{
			Open("BountyHunterButton", "BountyHunterInterface");
			string page = "_InterfaceManager/BountyHunterInterface(Clone)";
			BountyHunterInterface bounty = InterfaceManager.GetInterface<BountyHunterInterface>();
			uint knives = User.GetMoney(MONEY_TYPE.MT_DAO);
			uint heroes = User._MyHeros._Count;

			game.Send(page + "/DailyBountyButton", "OnClick");
			// The daily bounty adds 24 knives once; after that the daily button is disabled.
			Assert.True(game.WaitFor(() => User.GetMoney(MONEY_TYPE.MT_DAO) == knives + 24));
			Assert.False(User._BountyHunters._DailyBountyEnabled);

			// A mission for 5 knives: its reward shows in the mission window.
			game.Send(page + "/Equipment/Enabled", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(page + "/BountyMissionWindow")));
			Assert.True(User._BountyHunters.IsBountyMissionAccepted(BOUNTY_HUNTERS.EQUIPMENT));
			// 24 daily knives minus the mission's 5 leaves knives + 19.
			Assert.Equal(knives + 19, User.GetMoney(MONEY_TYPE.MT_DAO));
			Assert.NotEqual("", bounty.bountyMissionWindow.GetComponent<BountyMissionWindow>().itemDescLabel.text);

			// Sun Ce from the black market for 20 knives.
			game.Send(page + "/BlackMarketeer/Enabled", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(page + "/BlackMarketWindow")));
			game.Send(page + "/BlackMarketWindow/Goods1", "OnClick");
			game.Send(page + "/BlackMarketWindow/Buy", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(Box)));
			Assert.Equal(Localization.Localize("UI_MSG_PAY_SUCCEED"), InterfaceManager.GetInterface<MessageInterface>().messageBox.textLabel.text);
			Assert.True(User.ContainsOrHadHero(58));
			// The purchase adds exactly one hero to the owned list.
			Assert.Equal(heroes + 1, User._MyHeros._Count);
			game.Send(Box + "/OkButton", "OnClick");
			game.Wait(1f);
			// knives + 19 minus the 20-knife price gives knives - 1, shown with an "x" prefix.
			Assert.Equal("x" + (knives - 1), bounty.daoLabel.text);

			game.Send(page + "/Back", "OnClick");
			Assert.True(game.WaitFor(() => game.IsShown(GameFixture.Lobby)));
			game.Wait(1f);
			Assert.Empty(game.TakeErrors());
		}
	}
}
