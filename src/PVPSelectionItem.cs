/*
 * Shows one challenge mode's entry on the selection page. For the given PVP_TYPE it reads the
 * player's rank data and that mode's currency from FriendManager. It then writes the formatted
 * score and rank percentage into the labels.
 */
using UnityEngine;
using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;
using Game.Context.Friend;

public class PVPSelectionItem : MonoExtension
{
	public UISprite typeSprite;
	public UILabel descriptionLabel;
	public UILabel scoreLabel;
	public UILabel rateLabel;

	/// <summary>
	/// Only the first name is used, as the icon for the boss entry.
	/// </summary>
	private string[] bossSprites = { "bosszhan1", "bosszhan2", "bosszhan3"};

	public void Refresh(PVP_TYPE pvpType)
	{
		if (pvpType == PVP_TYPE.BOSS)
		{
			typeSprite.spriteName = bossSprites[0];
		}

		GeneralUtils.Assert((int)pvpType >= 0 && (int)pvpType < 4);

		MyRankData myRankData = null;
		uint score = 0;
		switch (pvpType)
		{
			case PVP_TYPE.SURVIVIOR:
				myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.ENDLESS);
				score = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_SURVIVE);
				break;
			case PVP_TYPE.BOSS:
				myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.BOSS);
				score = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_WORLDBOSS);
				break;
			case PVP_TYPE.NEWPLAYER:
				myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.PVP_NEW);
				score = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_NEW);
				break;
			case PVP_TYPE.MASTER:
				myRankData = FriendManager._Get.GetMyRankData(RANK_TYPE.PVP_MASTER);
				score = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_MASTERS);
				break;
		}

		string key = Localization.Localize("UI_PVPSEL_MYRANK");
		
		// "#,###0" adds group separators, so 12345 becomes "12,345" and 0 becomes "0".
		GameLayerInterface.SetLabelText(scoreLabel, string.Format("{0:#,###0}", score));
		// rankPercent is divided by 10, so 125 prints as 12.5, and "%" is appended to the
		// localized format. A value of 0 prints "--" instead.
		GameLayerInterface.SetLabelText(rateLabel, myRankData.rankPercent == 0 ? 
			string.Format(key, "--") : string.Format(key+"%", myRankData.rankPercent / 10.0f));
		
	}
}
