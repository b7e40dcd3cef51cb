namespace Game.Context.DataCommunication
{
	/// <summary>
	/// getStep of the login reward request: the steps are the bits of UserRecords._FLStep.
	/// </summary>
	public static class CGRewardTypeDefine
	{
		public const int TYPE_LOGIN		= 1;	// 第一步登录奖励
	}
}
