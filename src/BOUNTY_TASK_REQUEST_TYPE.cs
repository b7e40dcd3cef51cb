namespace Game.Logic
{
	/// <summary>
	/// What a bounty task request asks (the request's "OperateType"): take the task, or move on to
	/// the next one.
	/// </summary>
	public enum BOUNTY_TASK_REQUEST_TYPE
	{
		BTRT_PURCHASE = 0,
		BTRT_NEXT = 1,
	}
}
