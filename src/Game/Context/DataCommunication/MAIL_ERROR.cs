namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Mail errors of the offline server, sent as "errorno" and read as HTTP_MSG_ERROR.
	/// </summary>
	public enum MAIL_ERROR
	{
		ME_RECEIVE_ARCHIVERECORD	= (int)HTTP_MSG_ERROR.MSG_ERROR_RECVMAIL_FAIL,	// 领取邮件失败
	}
}
