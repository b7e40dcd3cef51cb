namespace Game.Context.DataCommunication
{
	/// <summary>
	/// Index of a login "SpecilEvents" entry; the client reads the entries by SPECIAL_EVENT, so the
	/// offline server's counters take those indices (the new-player PVP counter is MASTERPVP).
	/// </summary>
	public enum EVENT_TYPE
	{
		WORLDBOSS		= (int)SPECIAL_EVENT.WORLDBOSS,		// 世界Boss
		MASTERPVP		= (int)SPECIAL_EVENT.PVPNEW,			// pvp新手
		MASTERSERVER	= (int)SPECIAL_EVENT.PVPMASTERS,		// pvp宗师
	}
}
