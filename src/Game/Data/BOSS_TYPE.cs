namespace Game.Data
{
	public enum BOSS_TYPE
	{
		/// <summary>
		/// Starts at 1; a zeroed BOSS_TYPE matches no member.
		/// </summary>
		SHIP		= 1,	//飞船boss
		MACHINE		= 2,	//机械boss   
		PUPPET		= 3,	//人偶boss   
	}
}
