using Game.Context.Friend;

namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Index of the "MyPostion" entries, read by the client as RANK_TYPE.
	/// </summary>
	public enum ENDLESS_RENAME
	{
		ER_SINGLEWHOLE	= (int)RANK_TYPE.ENDLESS,	// 末日
		ER_MAX			= (int)RANK_TYPE.MAX,
	}
}
