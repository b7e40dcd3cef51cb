namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Loot kinds the offline server grants. The client reads "LootType" as LOOT_TYPE, which has no
	/// hero exp, so CT_HEROEXP takes the first number past LOOT_TYPE and reads as no known loot.
	/// </summary>
	public enum COMMONITEM_TYPE
	{
		CT_HEROEXP		= (int)LOOT_TYPE.LT_EQUIPMENTFRAG + 1,	// 英雄经验
	}
}
