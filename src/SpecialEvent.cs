using System;
using Game.Context;
using Game.Context.Friend;
using Game.Extension.Time;

/// <summary>
/// A timed, recharging event slot: _EventCount uses are left, and while it is below its maximum
/// the slot's _Event counts _EventTime seconds down to the next recharge of one use.
/// </summary>
public class SpecialEvent
{
	public TimeEvent _Event;
	public int _EventCount;
	public int _EventTime;

	/// <summary>
	/// Seconds between two recharges of the event.
	/// </summary>
	public static int GetRefreshInterval(SPECIAL_EVENT specialEvent)
	{
		switch (specialEvent)
		{
			case SPECIAL_EVENT.RAIDSKEY: return Constant._Key_RefreshTime;
			case SPECIAL_EVENT.SURVIVE: return Constant._Survivior_RefreshTime;
			case SPECIAL_EVENT.WORLDBOSS: return Constant._WorldBoss_RefreshTime;
			case SPECIAL_EVENT.PVPNEW: return Constant._PVPNew_RefreshTime;
			case SPECIAL_EVENT.PVPMASTERS: return Constant._PVPMaster_RefreshTime;
		}
		return 0;
	}

	/// <summary>
	/// What runs when the event's timer is due: the raids key event adds a key, the others a use.
	/// </summary>
	public static Action<object> GetEventCallback(SPECIAL_EVENT specialEvent)
	{
		switch (specialEvent)
		{
			case SPECIAL_EVENT.RAIDSKEY: return OnRaidsKeyRefresh;
			case SPECIAL_EVENT.SURVIVE: return (parameter) => Recharge(SPECIAL_EVENT.SURVIVE, Constant._Max_Endless);
			case SPECIAL_EVENT.WORLDBOSS: return (parameter) => Recharge(SPECIAL_EVENT.WORLDBOSS, Constant._Max_Boss);
			case SPECIAL_EVENT.PVPNEW: return (parameter) => Recharge(SPECIAL_EVENT.PVPNEW, Constant._Max_PVPNew);
			case SPECIAL_EVENT.PVPMASTERS: return (parameter) => Recharge(SPECIAL_EVENT.PVPMASTERS, Constant._Max_PVPMaster);
		}
		return null;
	}

	/// <summary>
	/// Adds one raids key up to the maximum, and counts down to the next while keys are missing.
	/// </summary>
	private static void OnRaidsKeyRefresh(object parameter)
	{
		UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
		SpecialEvent e = userData.GetSpecialEvent(SPECIAL_EVENT.RAIDSKEY);
		if (e == null) return;
		// The due timer is destroyed after this call; a new one is made below if still needed.
		e._Event = null;

		uint keys = userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
		if (keys < Constant._Max_RaidsKey)
		{
			keys++;
			userData.SetMoney(MONEY_TYPE.MT_RAIDSKEY, keys);
		}
		if (keys < Constant._Max_RaidsKey)
		{
			userData.RegisterSpecialEvent(SPECIAL_EVENT.RAIDSKEY);
		}
	}

	/// <summary>
	/// Gives back one use up to maxCount, tells the screens the count left, and counts down to
	/// the next while uses are missing.
	/// </summary>
	private static void Recharge(SPECIAL_EVENT specialEvent, int maxCount)
	{
		UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;
		SpecialEvent e = userData.GetSpecialEvent(specialEvent);
		if (e == null) return;
		e._Event = null;

		if (e._EventCount < maxCount) e._EventCount++;
		InterfaceManager.DispatchEvent("Refresh.RemainingCount", HashParameters.Build("event", specialEvent, "count", e._EventCount));
		if (e._EventCount < maxCount)
		{
			userData.RegisterSpecialEvent(specialEvent);
		}
	}
}
