namespace Game.Data
{
	public enum EQUIP_STATUS_TYPE
	{
		FIX_ATTACK = 1,				// 固定攻击力加成
		FIX_HP = 2,					// 固定生命加成
		/// <summary>
		/// Values are explicit, so FIX_DEF is 7 despite its place.
		/// </summary>
		FIX_DEF = 7,				// 固定防御力加成
		PERCENT_ATTACK_SPEED = 3,	// 百分比攻速加成
		PERCENT_CRITICAL = 4,		// 百分比暴击加成
	}
}
