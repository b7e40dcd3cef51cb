namespace Game.Data
{
	public enum ACTOR_VISIBLE
	{
		/// <summary>
		/// NO is 0, so an unset visibility means hidden.
		/// </summary>
		NO	= 0,	// 不可见
		YES	= 1,	// 可见
	}
}
