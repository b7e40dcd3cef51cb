/*
 * Small item records and bonus tables read by Formula and the item code: daily counters reset by
 * day, an experience bonus, and percentages for one-shot battle items and PvP position bonuses.
 */
using Game.Extension;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Friend;

public class ExpSolutionItem : Base
{
	public uint _ExpireTime;
	public int _ExpBonus 
	{
		get
		{
			// Any nonzero expiry time gives 30; the time is not compared with the clock here.
			if (_ExpireTime <= 0) {
				return 0;
			}
			return 30;
		}
	}
}

public class GoldenHandItem : Base
{
	public uint _FirstBuyTime;
	public int _BuyCount;

	/// <summary>
	/// Resets the count once the client day differs from the day of the first purchase.
	/// _FirstBuyTime is left as it is.
	/// </summary>
	public void ValidateCount()
	{
		if (!GeneralUtils.IsTheSameDay(_FirstBuyTime, FriendManager._Get.userData._ClientTime)) {
			_BuyCount = 0;
		}
	}
}

public class BattleOneShotItem
{
	/// <summary>
	/// Item lists per game mode. GetOneShotItems returns these shared arrays, so a caller that
	/// writes into one changes it for every caller.
	/// </summary>
	static uint[] oneShotItems1 = { 
		(uint)ONE_SHOT_ITEM.RAND_ATT2, (uint)ONE_SHOT_ITEM.RAND_DEF2, 0, 0 };		// 开箱子后续产生的all
	static uint[] oneShotItems2 = { 
		(uint)ONE_SHOT_ITEM.RAND_ATT2, (uint)ONE_SHOT_ITEM.RAND_DEF2, 
		(uint)ONE_SHOT_ITEM.DEFENSEBUFF, (uint)ONE_SHOT_ITEM.RAND_F1 };		// 副本所有箱子必出
	static uint[] oneShotItems3 = { 
		(uint)ONE_SHOT_ITEM.RAND_ATT2, (uint)ONE_SHOT_ITEM.RAND_DEF2,
		(uint)ONE_SHOT_ITEM.RAND_HP2, (uint)ONE_SHOT_ITEM.RAND_F1 };		// 无限关卡所有箱子必出

	/// <summary>
	/// The chest-dropped items that last only for the battle they were found in.
	/// </summary>
	public static uint _Advanced_All = (uint)(ONE_SHOT_ITEM.RAND_ATT2 | ONE_SHOT_ITEM.RAND_DEF2 | ONE_SHOT_ITEM.RAND_HP2 | ONE_SHOT_ITEM.RAND_F1);

	/// <summary>
	/// Reads the current item set from CoreContext and stacks the three attack items: all three
	/// together give 10 + 20 + 40 = 70 percent.
	/// </summary>
	static public int GetOneShotAttackPercent(uint oneShotItems)
	{
		int bonusPercent = 0;
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.ATTACKBUFF)) {
			bonusPercent += 10;
		}
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_ATT1)) {
			bonusPercent += 20;
		}
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_ATT2)) {
			bonusPercent += 40;
		}
		return bonusPercent;
	}

	/// <summary>
	/// Same stacking for defence, up to 5 + 10 + 20 = 35 percent.
	/// </summary>
	static public int GetOneShotDefencePercent(uint oneShotItems)
	{
		int bonusPercent = 0;
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.DEFENSEBUFF)) {
			bonusPercent += 5;
		}
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_DEF1)) {
			bonusPercent += 10;
		}
		if (TSingleton<CoreContext>._Get.ContainsOneShotItem(ONE_SHOT_ITEM.RAND_DEF2)) {
			bonusPercent += 20;
		}
		return bonusPercent;
	}
	
	static public int GetOneShotHPPercent(uint oneShotItems)
	{
		return 0;
	}
	static public uint[] GetOneShotItems(GAME_MODE gameMode)
	{
		switch (gameMode) {
		case GAME_MODE.PVP:
		case GAME_MODE.BOSS:
			return oneShotItems1;
		case GAME_MODE.DUNGEON:
			return oneShotItems2;
		case GAME_MODE.ENDLESS:
			return oneShotItems3;
		// An unlisted mode asserts and then falls back to the dungeon list.
		default:
			GeneralUtils.Assert(false);
			return oneShotItems2;
		}
	}
}

/// <summary>
/// Each position bonus adds 10 percent to its own stat only.
/// </summary>
public class PVPBonusItem
{
	static public int GetBonusAttackPercent(PVP_BONUS_TYPE bonusType)
	{
		if (bonusType == PVP_BONUS_TYPE.ATTACK) {
			return 10;
		}
		return 0;
	}

	static public int GetBonusDefencePercent(PVP_BONUS_TYPE bonusType)
	{
		if (bonusType == PVP_BONUS_TYPE.DEFENCE) {
			return 10;
		}
		return 0;
	}

	static public int GetBonusHPPercent(PVP_BONUS_TYPE bonusType)
	{
		if (bonusType == PVP_BONUS_TYPE.HP) {
			return 10;
		}
		return 0;
	}
}
