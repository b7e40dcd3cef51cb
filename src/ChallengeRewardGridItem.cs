/*
 * Draws one prize row of a challenge reward list from a PrizeData record. The row has a localized
 * condition text (by count, percent or rank), a localized description of up to two rewards, and up
 * to two reward icons. SetRewardData is the entry point and runs those three steps in that order.
 * Each step reads the record's condition1 to condition3, bootyType1/2 and bootyNum1/2 fields.
 * SetPrizeItemSprite is public and static, so it can pick an icon for slot 0 or 1 of any record
 * without an instance.
 */
using UnityEngine;
using Game.Data;
using Game.Extension;

public class ChallengeRewardGridItem : MonoExtension
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public GameObject[] rewardObjects;
	public UISprite[] rewardSprites;

	public void SetRewardData(ref PrizeData prizeData)
	{
		SetRankRewardConditionLabel(nameLabel, ref prizeData);
		SetRankRewardResultLabel(descLabel, ref prizeData);
		SetPrizeItemSprites(rewardObjects, rewardSprites, ref prizeData);
	}

	private void SetPrizeItemSprites(GameObject[] rootObjects, UISprite[] sprites, ref PrizeData prizeData)
	{
		// Every root is hidden first, so a slot shown for an earlier record stays hidden when this
		// record's booty type for that slot is 0.
		for (int i = 0; i < rootObjects.Length; ++i)
		{
			NGUITools.SetActiveSelf(rootObjects[i], false);
		}

		// A booty type of 0 leaves the slot empty. Slot 0 uses index 0 of both arrays and slot 1
		// uses index 1, so both arrays need two entries when both types are set.
		if (prizeData.bootyType1 != 0)
		{
			NGUITools.SetActiveSelf(rootObjects[0], true);
			SetPrizeItemSprite(0, rewardSprites[0], ref prizeData);
		}

		if (prizeData.bootyType2 != 0)
		{
			NGUITools.SetActiveSelf(rootObjects[1], true);
			SetPrizeItemSprite(1, rewardSprites[1], ref prizeData);
		}
	}

	public static void SetPrizeItemSprite(int index, UISprite sprite, ref PrizeData prizeData)
	{
		// Index 0 reads the first booty type and list; any other index reads the second.
		PRIZE_REWARD rewardType = (PRIZE_REWARD)(index == 0 ? prizeData.bootyType1 : prizeData.bootyType2);
		var rewardParams = index == 0 ? prizeData.bootyNum1 : prizeData.bootyNum2;

		switch (rewardType)
		{
		case PRIZE_REWARD.COIN:
			Interface.ChangeSprite(sprite, "CommonAtlas", "jinbi1");
			break;
		case PRIZE_REWARD.DIAMOND:
			Interface.ChangeSprite(sprite, "CommonAtlas", "zuanshi1");
			break;
		// EQUIP and HERO take the atlas and sprite from the data looked up by the list's first
		// element. The other listed types use fixed sprites in CommonAtlas. A type not listed
		// leaves the sprite unchanged.
		case PRIZE_REWARD.EQUIP:
			EquipData equip = TSingleton<DataManager>._Get.GetEquipData((uint)rewardParams[0]);
			Interface.ChangeSprite(sprite, equip.atlasName, equip.spriteName);
			break;
		case PRIZE_REWARD.HERO:
			ActorData actorData = TSingleton<DataManager>._Get.GetActorData((uint)rewardParams[0]);
			Interface.ChangeSprite(sprite, actorData.RoleUIAtlas, actorData.RoleUISprite);
			break;	
		case PRIZE_REWARD.HONOR:
			Interface.ChangeSprite(sprite, "CommonAtlas", "rongyu1");
			break;
		case PRIZE_REWARD.RAND_EQUIP:
			Interface.ChangeSprite(sprite, "CommonAtlas", "zhuangbei");
			break;
		case PRIZE_REWARD.RAND_HERO:
			Interface.ChangeSprite(sprite, "CommonAtlas", "wujiang");
			break;
		case PRIZE_REWARD.RANK_SUITE:
			Interface.ChangeSprite(sprite, "CommonAtlas", "zhuangbei");
			break;
		}
	}

	/// <summary>
	/// Chooses a localized format string by condition1 and fills it with condition2 and condition3.
	/// For BY_COUNT, equal values (5 and 5) use CON1 with one value. A condition3 of 0 uses CON3
	/// with condition2 alone. Anything else uses CON2 with both values. A condition not listed
	/// leaves the label unchanged.
	/// </summary>
	private void SetRankRewardConditionLabel(UILabel label, ref PrizeData prizeData)
	{
		string key = string.Empty;
		PRIZE_CONDITION condition = (PRIZE_CONDITION)prizeData.condition1;
		switch (condition)
		{
			case PRIZE_CONDITION.BY_COUNT:
				if (prizeData.condition2 == prizeData.condition3)
				{
					key = Localization.Localize("UI_REWARD_CON1");
					GameLayerInterface.SetLabelText(label, string.Format(key, prizeData.condition2));
				}
				else if (prizeData.condition3 == 0)
				{
					key = Localization.Localize("UI_REWARD_CON3");
					GameLayerInterface.SetLabelText(label, string.Format(key, prizeData.condition2));
				}
				else
				{
					key = Localization.Localize("UI_REWARD_CON2");
					GameLayerInterface.SetLabelText(label, string.Format(key, prizeData.condition2, prizeData.condition3));
				}
				break;
			case PRIZE_CONDITION.BY_PERCENT:
				key = Localization.Localize("UI_REWARD_CON5");
				GameLayerInterface.SetLabelText(label, string.Format(key, prizeData.condition2, prizeData.condition3));
				break;
			case PRIZE_CONDITION.BY_RANK:
				key = Localization.Localize("UI_REWARD_CON4");
				string conditionContent = string.Empty;
				// For BY_RANK, 3 and 3 give "3", while 1 and 10 give "1~10". The result fills
				// CON4's single placeholder.
				if (prizeData.condition2 == prizeData.condition3)
				{
					conditionContent = string.Format("{0}", prizeData.condition2);
				}
				else
				{
					conditionContent = string.Format("{0}~{1}", prizeData.condition2, prizeData.condition3);
				}
				GameLayerInterface.SetLabelText(label, string.Format(key, conditionContent));
				break;
		}
	}

	/// <summary>
	/// Each reward's text comes from GetPrizeDesc. When both texts are nonempty they are joined as
	/// "A + B". When only the first is nonempty it is shown alone. Otherwise the second is shown,
	/// even if it is empty.
	/// </summary>
	private void SetRankRewardResultLabel(UILabel label, ref PrizeData prizeData)
	{
		PRIZE_REWARD rewardType1 = (PRIZE_REWARD)prizeData.bootyType1;
		PRIZE_REWARD rewardType2 = (PRIZE_REWARD)prizeData.bootyType2;

		string rewardContent1 = GetPrizeDesc(rewardType1, prizeData.bootyNum1);
		string rewardContent2 = GetPrizeDesc(rewardType2, prizeData.bootyNum2);

		if (!string.IsNullOrEmpty(rewardContent1) && !string.IsNullOrEmpty(rewardContent2))
		{
			GameLayerInterface.SetLabelText(label, rewardContent1 + " + " + rewardContent2);
		}
		else if (!string.IsNullOrEmpty(rewardContent1))
		{
			GameLayerInterface.SetLabelText(label, rewardContent1);
		}
		else
		{
			GameLayerInterface.SetLabelText(label, rewardContent2);
		}
	}

	/// <summary>
	/// Returns an empty string for types not listed, such as 0, and SetRankRewardResultLabel then
	/// leaves that part out. COIN, DIAMOND and HONOR format element 0 alone. EQUIP and HERO pass
	/// element 1, then element 0. The random and suite types compare elements 1 and 2.
	/// </summary>
	private string GetPrizeDesc(PRIZE_REWARD reward, System.Collections.Generic.List<int> rewardList)
	{
		string resultStr = string.Empty;
		switch (reward)
		{
			case PRIZE_REWARD.COIN:
				resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY6"), rewardList[0]);
				break;
			case PRIZE_REWARD.DIAMOND:
				resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY3"), rewardList[0]);
				break;
			case PRIZE_REWARD.HONOR:
				resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY7"), rewardList[0]);
				break;
			case PRIZE_REWARD.EQUIP:
				resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY4"), rewardList[1], rewardList[0]);
				break;
			case PRIZE_REWARD.HERO:
				resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY2"), rewardList[1], rewardList[0]);
				break;
			case PRIZE_REWARD.RAND_HERO:
				// For [2, 4, 4] the values are equal, so BOOTY2 is filled with 4 and 2. For [2, 3,
				// 5] they differ, so BOOTY1 is filled with 3, 5 and 2.
				if (rewardList[1] == rewardList[2])
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY2"), rewardList[1], rewardList[0]);
				}
				else
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY1"), rewardList[1], rewardList[2], rewardList[0]);
				}
				break;
			case PRIZE_REWARD.RAND_EQUIP:
				if (rewardList[1] == rewardList[2])
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY4"), rewardList[1], rewardList[0]);
				}
				else
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY5"), rewardList[1], rewardList[2], rewardList[0]);
				}
				break;
			case PRIZE_REWARD.RANK_SUITE:
				if (rewardList[1] == rewardList[2])
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY9"), rewardList[1], rewardList[0]);
				}
				else
				{
					resultStr = string.Format(Localization.Localize("UI_REWARD_BOOTY8"), rewardList[1], rewardList[2], rewardList[0]);
				}
				break;
		}

		return resultStr;
	}
}
