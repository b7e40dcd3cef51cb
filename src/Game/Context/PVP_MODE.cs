namespace Game.Context
{
	/// <summary>
	/// 竞技场场景模式
	/// </summary>
	public enum PVP_MODE
	{
		/// <summary>
		/// Zero-based here, unlike PVP_TYPE, where NEWPLAYER is 1.
		/// </summary>
		NEWPLAYER	= 0,		// 新手竞技场
		MASTER		= 1,		// 宗师竞技场
	}
}
