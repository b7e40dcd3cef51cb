namespace Game.Data
{
	/// <summary>
	/// 征伐悬赏猎人类型
	/// </summary>
	public enum BOUNTY_HUNTERS
	{
		BLACKMARKETEER		= 0,	// 黑市商人
		EQUIPMENT			= 1,	// 纳兹参谋
		HERO				= 2,	// 威尔斯指挥官
		MONEY				= 3,	// 凯文科学家
		/// <summary>
		/// MAX is 4, one past MONEY; hunters run 0 to 3.
		/// </summary>
		MAX					= 4,
	}
}
