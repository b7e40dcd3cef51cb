/*
 * Shows a challenge mode's rank and join reward tables in two tabs. OnPrepareShowInterface reads
 * the "mode" variable registered for PrebattleInterface, plus "pvpMode" for PVP, and loads both
 * PrizeData arrays for it. Selecting a tab shows one grid, hides the other and rebuilds the shown
 * one with a row per record. ChallengeRewardGridItem fills each row from the matching array index.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;

public class ChallengeRewardWindow : InterfaceWindow
{
	public UITabItem[] tabItems;
	public UIScrollViewEx scrollView;
	public UIGridEx itemRankGrid;
	public UIGridEx itemJoinGrid;

	/// <summary>
	/// Both arrays stay null for modes other than ENDLESS, BOSS and PVP, and the Update methods
	/// then create empty grids.
	/// </summary>
	private PrizeData[] prizeDataRank;
	private PrizeData[] prizeDataJoin;

	private enum TAB_TYPE
	{
		RANK_REWARD,
		JOIN_REWARD
	}


	protected override void BeforeStart()
	{
		base.BeforeStart();

		// Tab i gets TAB_TYPE value i as its userData, so the first tab shows rank rewards and the
		// second shows join rewards.
		for (int i = 0; i < tabItems.Length; ++i)
		{
			tabItems[i].userData = (TAB_TYPE)i;
			tabItems[i]._OnTabSelected = OnSelectTab;
		}
		
		itemRankGrid._GridItemPrefab = "GUI/Widget/ChallengeRankRewardsGridItem";
		itemRankGrid._OnFillGridItem = OnFillRankGridItem;
		
		itemJoinGrid._GridItemPrefab = "GUI/Widget/ChallengeJoinRewardsGridItem";
		itemJoinGrid._OnFillGridItem = OnFillJoinGridItem;
	}

	public override void OnPrepareShowInterface()
	{
		base.OnPrepareShowInterface();

		GAME_MODE mode = (GAME_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("mode");

		switch (mode)
		{
			case GAME_MODE.ENDLESS:
					prizeDataJoin = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.JOIN, PRIZE_RANK_TYPE.ENDLESS);
					prizeDataRank = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.RANK, PRIZE_RANK_TYPE.ENDLESS);
				break;
			case GAME_MODE.BOSS:
					prizeDataJoin = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.JOIN, PRIZE_RANK_TYPE.BOSS);
					prizeDataRank = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.RANK, PRIZE_RANK_TYPE.BOSS);
				break;
			case GAME_MODE.PVP:

				PVP_MODE pvpMode = (PVP_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");

				// NEWPLAYER maps to rank type 2, and every other PVP mode maps to 3.
				PRIZE_RANK_TYPE rankType = (PRIZE_RANK_TYPE)(pvpMode == PVP_MODE.NEWPLAYER ? 2 : 3);
				prizeDataJoin = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.JOIN, rankType);
				prizeDataRank = TSingleton<DataManager>._Get.GetPrizeDataFromCategory(PRIZE_TYPE.RANK, rankType);

				break;
		}
	}

	private void OnSelectTab(object val)
	{
		TAB_TYPE type = (TAB_TYPE)(int)val;
		switch (type)
		{
			case TAB_TYPE.RANK_REWARD:
				UpdateRankRewards();
				break;
			case TAB_TYPE.JOIN_REWARD:
				UpdateJoinRewards();
				break;
		}
	}

	private void OnFillRankGridItem(UIGridItem gridItem)
	{
		ChallengeRewardGridItem item = gridItem.GetComponent<ChallengeRewardGridItem>();
		// Rows are read by gridItem.index, so a grid must not have more rows than its array has
		// records, which the Update methods ensure.
		PrizeData prizeData = prizeDataRank[gridItem.index];
		item.SetRewardData(ref prizeData);
	}

	private void OnFillJoinGridItem(UIGridItem gridItem)
	{
		ChallengeRewardGridItem item = gridItem.GetComponent<ChallengeRewardGridItem>();
		PrizeData prizeData = prizeDataJoin[gridItem.index];
		item.SetRewardData(ref prizeData);
	}

	private void UpdateRankRewards()
	{
		NGUITools.SetActiveSelf(itemJoinGrid.gameObject, false);
		NGUITools.SetActiveSelf(itemRankGrid.gameObject, true);
		
		// A null array gives a grid of zero rows.
		itemRankGrid.Create(scrollView, prizeDataRank != null ? prizeDataRank.Length : 0);
	}

	private void UpdateJoinRewards()
	{
		NGUITools.SetActiveSelf(itemJoinGrid.gameObject, true);
		NGUITools.SetActiveSelf(itemRankGrid.gameObject, false);
		
		itemJoinGrid.Create(scrollView, prizeDataJoin != null ? prizeDataJoin.Length : 0);
	}
}
