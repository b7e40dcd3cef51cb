namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Friend errors of the offline server, sent as "errorno" and read as HTTP_MSG_ERROR.
	/// </summary>
	public enum GAMEFRIEND_ERROR
	{
		GE_COPY_FRIEND	= (int)HTTP_MSG_ERROR.MSG_ERROR_MAXDAYDELFRIENDNUM,	// 当日已经删除次数已满，不可删除
	}
}
