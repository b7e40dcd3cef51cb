/*
 * Main bounty hunter page: it shows the dao balance, the daily and mission reward amounts, the
 * daily dao button and one item per bounty type. Each item is given its type from its array index,
 * and every handler refreshes a fixed index after its request completes. Windows open only in the
 * callback of their server request, so they draw fresh data. A purchase in the black market window
 * raises "Refresh.BlackMarketItem", which updates the balance and the first item.
 */
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using UnityEngine;

public class BountyHunterInterface : InterfacePage
{
	public UILabel daoLabel;
	public UILabel dailyBountyLabel;
	public UILabel missionBountyLabel;
	public UISprite dailyBountySprite;
	public InterfaceWindow blackMarketWindow;
	public InterfaceWindow bountyMissionWindow;
	public BountyHunterItem[] bountyHunterItems;

	protected override void BeforeStart()
	{
		base.BeforeStart();
		for(int i = 0; i < bountyHunterItems.Length; ++i) {
			// The array index becomes the bounty type; the handlers below refresh index 0 after a
			// purchase and 1, 2 and 3 after equipment, hero and money requests, so the array order
			// must match.
			bountyHunterItems[i].bountyType = (BOUNTY_HUNTERS)i;
		}

		// BlackMarketeerWindow raises this after a successful purchase.
		RegisterEventHandler("Refresh.BlackMarketItem", RefreshBlackMarketItem);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface ();

		GameLayerInterface.SetLabelText(dailyBountyLabel, string.Format("x{0}", Constant._Daily_Bounty));
		GameLayerInterface.SetLabelText(missionBountyLabel, string.Format("x{0}", Constant._Mission_Bounty));

		RefreshDailyDao();
		RefreshDailyDaoButton();

		for(int i = 0; i < bountyHunterItems.Length; ++i) {
			bountyHunterItems[i].Refresh();
		}
	}

	private void RefreshDailyDaoButton()
	{
		UserData userData = FriendManager._Get.userData;
		dailyBountySprite.color = userData._BountyHunters._DailyBountyEnabled ? Color.white : Color.gray;
		dailyBountySprite.collider.enabled = userData._BountyHunters._DailyBountyEnabled;
	}

	private void RefreshDailyDao()
	{
		GameLayerInterface.SetLabelText(daoLabel, string.Format("x{0}", FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_DAO)));
	}

	private void OnBlackMarket()
	{
		FriendManager._Get.userData._BountyHunters.RequestBlackMarketGoods(() =>
		   {
			// The window opens only after the goods arrive, so its ResetInfo reads the new list.
			blackMarketWindow.Show(true);
		});
	}

	private void RefreshBlackMarketItem(HashParameters parameters)
	{
		// The balance label is redrawn after a delay of 1, while the item is refreshed at once.
		DelayAction(RefreshDailyDao, 1);
		bountyHunterItems[0].Refresh();
	}

	private void OnEquipment()
	{
		UserData userData = FriendManager._Get.userData;
		userData._BountyHunters.RequestBountyMission(BOUNTY_HUNTERS.EQUIPMENT, () =>
		{
			// The mission window reads "type" in Translate to choose which mission to draw.
			bountyMissionWindow.Show(true, HashParameters.Build( "type", BOUNTY_HUNTERS.EQUIPMENT));
			bountyHunterItems[1].Refresh();
			DelayAction(RefreshDailyDao, 1);
		});
	}

	private void OnHero()
	{
		UserData userData = FriendManager._Get.userData;
		userData._BountyHunters.RequestBountyMission(BOUNTY_HUNTERS.HERO, () =>
		{
			bountyMissionWindow.Show(true, HashParameters.Build("type", BOUNTY_HUNTERS.HERO));
			bountyHunterItems[2].Refresh();
			DelayAction(RefreshDailyDao, 1);
		});
	}

	private void OnMoney()
	{
		UserData userData = FriendManager._Get.userData;
		userData._BountyHunters.RequestBountyMission(BOUNTY_HUNTERS.MONEY, () =>
		{
			bountyMissionWindow.Show(true, HashParameters.Build("type", BOUNTY_HUNTERS.MONEY));
			bountyHunterItems[3].Refresh();
			DelayAction(RefreshDailyDao, 1);
		});
	}

	private void OnReceiveDao()
	{
		UserData userData = FriendManager._Get.userData;
		userData._BountyHunters.ReceiveDailyDao(() =>
		 {
			// The button is greyed at once from _DailyBountyEnabled, while the balance label
			// follows after a delay of 1.
			RefreshDailyDaoButton();
			DelayAction(() =>
			{
				RefreshDailyDao();
			}, 1);
		});
	}

	private void OnReceiveMissionRewardDao ()
	{
		// Switches to the lobby and asks it to open its mission window on the daily category.
		InterfaceManager.ToggleInterface<LobbyInterface>();
		InterfaceManager.DispatchEvent("Activate.MissionWindow", HashParameters.Build("delay", true, "category", MISSION_CATEGORY.DAILY));
	}
}
