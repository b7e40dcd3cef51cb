namespace Game.Data
{
	public enum GIMMICK_TRIGGER_TYPE
	{
		/// <summary>
		/// TIME is 0, so a zeroed trigger is time-based.
		/// </summary>
		TIME	= 0,	// 时间触发
		PLAYER	= 1,	// 玩家触发
		MONSTER	= 2,	// 怪物触发
	}
}
