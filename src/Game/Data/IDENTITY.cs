namespace Game.Data
{
	/// <summary>
	/// Boss关卡的阵营类型
	/// </summary>
	public enum IDENTITY
	{
		/// <summary>
		/// BANDITS is 0 and is the default identity.
		/// </summary>
		BANDITS			= 0,	// 流寇
		INSURGENTS		= 1,	// 乱心蛊
		REBEL_GROUPS	= 2,	// 反叛群
		REFUGEES		= 3,	// 难民
		BERBERS			= 4,	// 匪徒
		PERSONAGES		= 5,	// 人偶
	}
}
