/*
 * Shows how much of one currency a reward added, using totals sent in the window's content table.
 * Translate picks the currency and builds the description text. OnShowInterface later picks the
 * matching icon from that choice. If no currency was picked, the reward interface is closed at
 * once. Hiding this window closes the reward interface too.
 */
using UnityEngine;
using System.Collections;
using Game.Data;

public class RewardMoneyWindow : InterfaceWindow
{
	private enum REWARD_MONEY_TYPE
	{
		NONE = 0,
		SILVER,
		GOLD,
		RAIDSKEY,
		FRIENDPOINT,
	}


	public UILabel rewardDescLabel;
	public UISprite moneyTypeSprite;
	public UISprite rewardSourceSprite;

	/// <summary>
	/// Set in Translate and read in OnShowInterface, so Translate must run first; a missing content
	/// table leaves the previous choice in place.
	/// </summary>
	private REWARD_MONEY_TYPE rewardMoneyType = REWARD_MONEY_TYPE.NONE;

	public override void Translate(HashParameters parameters)
	{
		base.Translate(parameters);

		var message = parameters.Get<System.Collections.Hashtable>("content", null);
		if (null != message)
		{
			uint curSilver = HashParameters.Get<uint>(message, "CurSilver", 0u);
			uint curGold = HashParameters.Get<uint>(message, "CurGold", 0u);
			uint curRaidKey = HashParameters.Get<uint>(message, "CurRaidKey", 0u);
			uint curFriend = HashParameters.Get<uint>(message, "CurFriend", 0u);

			rewardMoneyType = REWARD_MONEY_TYPE.NONE;
			uint curMoney = 0;
			string rewardDesc = string.Empty;
			var userData = Game.Context.Friend.FriendManager._Get.userData;
			var source = HashParameters.Get(message, "source", REWARD_SOURCE_TYPE.NONE);
			// Only the first non-zero total is used, checked in the order silver, gold, raid key,
			// friend points, even if several are set.
			if (curSilver > 0)
			{
				rewardMoneyType = REWARD_MONEY_TYPE.SILVER;
				rewardDesc = Localization.Localize("UI_REWARD_COIN_DESC");
				// The amount shown is the new total minus what the user holds now: a total of 1500
				// silver against 1200 held shows 300.
				curMoney = curSilver - userData.GetMoney(MONEY_TYPE.MT_SLIVER);
			}
			else if (curGold > 0)
			{
				rewardMoneyType = REWARD_MONEY_TYPE.GOLD;
				rewardDesc = Localization.Localize("UI_REWARD_DIAMOND_DESC");
				curMoney = curGold - userData.GetMoney(MONEY_TYPE.MT_GOLD);
			}
			else if (curRaidKey > 0)
			{
				rewardMoneyType = REWARD_MONEY_TYPE.RAIDSKEY;
				rewardDesc = Localization.Localize("UI_REWARD_KEY_DESC");
				curMoney = curRaidKey - userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
			}
			else if (curFriend > 0)
			{
				rewardMoneyType = REWARD_MONEY_TYPE.FRIENDPOINT;
				rewardDesc = Localization.Localize("UI_REWARD_FRIEND_DESC");
				curMoney = curFriend - userData.GetMoney(MONEY_TYPE.MT_FRIEND);
			}

			if (rewardMoneyType != REWARD_MONEY_TYPE.NONE)
			{
				// The localised text takes the amount as its first format argument.
				GameLayerInterface.SetLabelText(rewardDescLabel, string.Format(rewardDesc, curMoney));
			}
		}
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();

		switch(rewardMoneyType)
		{
			case REWARD_MONEY_TYPE.SILVER:
			Interface.ChangeSprite(moneyTypeSprite, "CommonAtlas", "jinbi1");
			break;
			case REWARD_MONEY_TYPE.GOLD:
			Interface.ChangeSprite(moneyTypeSprite, "CommonAtlas", "zuanshi1");
			break;
			case REWARD_MONEY_TYPE.RAIDSKEY:
			Interface.ChangeSprite(moneyTypeSprite, "CommonAtlas", "yaoshi1");
			break;
			case REWARD_MONEY_TYPE.FRIENDPOINT:
			Interface.ChangeSprite(moneyTypeSprite, "CommonAtlas", "xinxing");
			break;
			// Reached when Translate found no non-zero total, so there is nothing to show.
			default:
			InterfaceManager.CloseInterface(InterfaceManager.GetInterface<RewardInterface>());
			break;
		}
	}

	public override void OnHideInterface()
	{
		base.OnHideInterface();

		InterfaceManager.CloseInterface(InterfaceManager.GetInterface<RewardInterface>());
	}
}
