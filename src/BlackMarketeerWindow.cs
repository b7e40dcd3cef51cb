/*
 * Lets the player tick black market goods, totals their cost in dao, and buys them in one request.
 * Each show calls ResetInfo, which clears the selection, greys the buy button, fills every slot
 * from the user's goods list and starts a per-second refresh countdown when refresh is not yet
 * enabled. OnCheckGoods keeps selectedGoods and daoCost in step and redraws the labels and button.
 * A successful purchase loads the returned heroes and equipment into user data, raises
 * "Refresh.BlackMarketItem" and resets the window; the end of the countdown fetches new goods and
 * resets it too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Context;
using Game.Context.DataCommunication;
using Game.Extension;
using Game.Extension.Utils;
using UnityEngine;
using Game.Context.Friend;
using Game.Data;

public class BlackMarketeerWindow : InterfaceWindow
{
	/// <summary>
	/// The position of a check box is also its slot index into _BlackMarketGoods; BeforeStart
	/// stores that index in the box's userData.
	/// </summary>
	public UICheckBox[] checkBox;
	public UILabel refreshTimeLabel;
	public UILabel daoTotalCostLabel;
	public UILabel selectedGoodsCountLabel;
	public UISprite buyButton;

	/// <summary>
	/// Running total of the cost of every id in selectedGoods; OnCheckGoods adds and subtracts it
	/// only when the list itself changes.
	/// </summary>
	private uint daoCost;
	/// <summary>
	/// Holds goods ids, not slot indices, so two slots that carry the same id are counted and
	/// charged once.
	/// </summary>
	private List<uint> selectedGoods;

	protected override void BeforeStart()
	{
		base.BeforeStart();
		for (int i = 0; i < checkBox.Length; ++i) {
			// The index is boxed here and unboxed with an int cast in OnCheckGoods, so it must
			// stay an int.
			checkBox[i].userData = i;
			checkBox[i]._OnCheck = OnCheckGoods;
		}
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface ();
		ResetInfo();
    }

	public override void OnHideInterface()
	{
		// ResetInfo builds a new list when it finds none, so the next show starts from an empty
		// selection.
		GeneralUtils.Destroy(ref selectedGoods);
		base.OnHideInterface ();
	}

	private void ResetInfo()
	{
		if(selectedGoods == null) {
			selectedGoods = new List<uint>();
		}
		else {
			selectedGoods.Clear();
			selectedGoods.TrimExcess();
		}

		// RefreshBuyButton reads selectedGoods.Count, so the list has to exist before this call.
		RefreshBuyButton();
		RefreshInfo();
		ResetCheckStatus();
	}

	private void RefreshInfo()
	{
		daoCost = 0;
		UserData userData = FriendManager._Get.userData;

		// Stopping by name works only because the countdown is started by name below, and it keeps
		// two countdowns from writing the same label.
		StopCoroutine("UpdatePerSecondRoutine");
		NGUITools.SetActiveSelf(refreshTimeLabel.cachedGameObject, !userData._BountyHunters._BlackMarketRefreshEnabled);
		if(!userData._BountyHunters._BlackMarketRefreshEnabled) {
			// For example, a refresh time of 1000 and a client time of 940 start a 60-second
			// countdown.
			uint remaining = userData._BountyHunters._BlackMarketRefreshTime - userData._ClientTime;
			if(remaining > 0) {
				StartCoroutine("UpdatePerSecondRoutine", remaining);
			}
		}

		uint[] goods = userData._BountyHunters._BlackMarketGoods;
		if(goods != null) {
			for(int i = 0; i < checkBox.Length; ++i) {
				BlackMarketGoods hole = checkBox[i].GetComponent<BlackMarketGoods>();
				// Slots past the end of the goods array are left as they were and give no good
				// when ticked.
				if(i < goods.Length) {
					BlackMarketData blackMarketData = DataManager._Get.GetBlackMarketData(goods[i]);
					hole.SetDetails(i, ref blackMarketData);
				}
			}
		}
	}

	private void ResetCheckStatus()
	{
		for(int i = 0; i < checkBox.Length; ++i) {
			checkBox[i].SetChecked(false);
		}
		daoCost = 0;
	}

	private void OnCheckGoods(object obj, bool isChecked)
	{
		int index = (int)obj;
		UserData userData = FriendManager._Get.userData;
		if(userData._BountyHunters._BlackMarketGoods == null || index >= userData._BountyHunters._BlackMarketGoods.Length) {
			return;
		}

		// The index comes from the check box. Slots beyond the goods array hold no good and are
		// ignored above.
		uint goodsId = FriendManager._Get.userData._BountyHunters._BlackMarketGoods[index];
		BlackMarketData blackMarketData = DataManager._Get.GetBlackMarketData(goodsId);

		// The Contains checks keep the total exact: ticking a good that costs 30 and then
		// unticking it returns daoCost to 0.
		if(isChecked) {
			if(!selectedGoods.Contains(goodsId)) {
				selectedGoods.Add(goodsId);
				daoCost += blackMarketData.cost;
			}
		}
		else {
			if(selectedGoods.Contains(goodsId)) {
				selectedGoods.Remove(goodsId);
				daoCost -= blackMarketData.cost;
			}
		}

		RefreshBuyButton();
		GameLayerInterface.SetLabelText(daoTotalCostLabel, string.Format(Localization.Localize("UI_BOUNTY_BLACKMARKET_TOTALCOST"), daoCost));
		GameLayerInterface.SetLabelText(selectedGoodsCountLabel, string.Format(Localization.Localize("UI_BOUNTY_BLACKMARKET_SELECTED"), selectedGoods.Count));
	}

	private void RefreshBuyButton()
	{
		buyButton.color = (selectedGoods.Count > 0) ? Color.white : Color.gray;
		buyButton.collider.enabled = (selectedGoods.Count > 0);
	}

	private void OnBuyBlackMarketGoods()
	{
		// The buy button's collider is already off while nothing is selected, and this guard also
		// stops an empty request.
		if(selectedGoods.Count <= 0) {
			return;
		}

		UserData userData = FriendManager._Get.userData;
		uint daoRes = userData.GetMoney(MONEY_TYPE.MT_DAO);
		// When the dao balance is below the selected total, only the message box is shown and no
		// request is sent.
		if(daoRes < daoCost) {
			InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox (Localization.Localize("MSG_ERROR_MONEY_KNIFE"), MESSAGE_BOX_TYPE.OKCANCEL, (bool result) => {
				return true;
			});
			return;
		}

		// The ids are copied into an ArrayList because the request takes its goods under the
		// "goods" key.
		ArrayList param = new ArrayList();
		param.AddRange(selectedGoods);
		DataCommunicationManager._Get.SendBuyBlackMarketGoods(HashParameters.Build("goods", param, "onSuccess", new Action<Hashtable>((message) =>
			{
				Hashtable data = HashParameters.Get(message, "data", (Hashtable)null);
				userData.ReadOwnedHerosInfo(data, true);

				userData._MyEquipments.ReadEquipmentsFromOthers(data);

				// BountyHunterInterface handles this event by refreshing its dao label and its
				// first item.
				InterfaceManager.DispatchEvent("Refresh.BlackMarketItem", null);
				string resultStr = Localization.Localize("UI_MSG_PAY_SUCCEED");
				InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(resultStr, MESSAGE_BOX_TYPE.OK, null);
				ResetInfo();
			})));
	}

	private IEnumerator UpdatePerSecondRoutine(uint seconds)
	{
		// An int counter lets the loop run down through 0: a start of 60 draws 61 labels and ends
		// about 61 seconds later.
		int currentSeconds = (int)seconds;
		while(currentSeconds >= 0) {
			string refreshString = GeneralUtils.HourMinuteSecFromSeconds(currentSeconds, Localization.Localize("UI_BOUNTY_BLACKMARKET_REFRESHTIME"));
			GameLayerInterface.SetLabelText(refreshTimeLabel, refreshString);
			yield return new WaitForSeconds(1.0f);
			currentSeconds--;
		}

		UserData userData = FriendManager._Get.userData;
		// When the countdown ends, new goods are requested and the whole window is redrawn when
		// they arrive.
		userData._BountyHunters.RequestBlackMarketGoods( () =>
			{
				ResetInfo();
			});
	}
}
