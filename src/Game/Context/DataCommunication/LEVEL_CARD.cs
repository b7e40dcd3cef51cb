namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Level-up card limits; CardLevelUpInterface stops at level 30.
	/// </summary>
	public enum LEVEL_CARD
	{
		LEVELMAX		= 30,	// 升级卡可升到的最高等级
	}
}
