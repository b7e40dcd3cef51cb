namespace Game.Context.Notify
{
	/// <summary>
	/// With no access modifier this enum is internal to its assembly.
	/// </summary>
	enum SPECIAL_NOTIFY_ID
	{
		ESPEC_NOTIFYID_1	= 1,	// 号外
		ESPEC_NOTIFYID_2	= 2,	// 玩家广播
		ESPEC_NOTIFYID_3	= 3,	// 广播GM指令
		ESPEC_NOTIFYID_5	= 4,	// 关闭活动
		ESPEC_NOTIFYID_6	= 5,	// 特殊情况禁言
		MAX					= 6,	
	}
}
