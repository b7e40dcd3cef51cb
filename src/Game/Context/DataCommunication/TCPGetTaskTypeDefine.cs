namespace Game.Context.DataCommunication
{
	/// <summary>
	/// taskType of the task reward request (TCPT_GETTASKREWARD_CG).
	/// </summary>
	public static class TCPGetTaskTypeDefine
	{
		public const int TYPE_DAILYTASK		= 0;	// 任务(日常/成就)
		public const int TYPE_DAILYREWARD	= 1;	// 悬赏任务
	}
}
