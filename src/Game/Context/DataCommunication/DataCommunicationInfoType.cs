namespace Game.Context.DataCommunication
{
	/// <summary>
	/// infoType values of SendGetInfo, kept as int because the request parameters are read back
	/// with a plain cast to int.
	/// </summary>
	public static class DataCommunicationInfoType
	{
		public const int MESSAGE_BOX	= (int)GET_INFO_TYPE.MAIL_LIST;	// 邮件List
	}
}
