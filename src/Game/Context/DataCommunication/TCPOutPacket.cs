namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Keys of a reply packet: {"msg": id, "data": {...}}; the data may carry the task list.
	/// </summary>
	public static class TCPOutPacket
	{
		public const string PARAM_MSG					= "msg";
		public const string PARAM_DATA					= "data";
		/// <summary>
		/// Mission states as columns {"TaskID": [..], "State": [..], "Step": [..]} (MissionManager).
		/// </summary>
		public const string PARAM_GENERAL_TASK_LIST		= "TaskList";
	}
}
