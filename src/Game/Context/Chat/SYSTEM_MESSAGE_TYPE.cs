namespace Game.Context.Chat
{
	/// <summary>
	/// 系统消息类型
	/// </summary>
	public enum SYSTEM_MESSAGE_TYPE
	{
		SYNTHESIS		= 0,		// 合成
		LOTTERY			= 1,		// 抽卡
		/// <summary>
		/// MAX is 2, the count of message types, and is not a type.
		/// </summary>
		MAX				= 2,		// 类型上限
	}
}
