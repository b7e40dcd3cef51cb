/*
 * Keeps the currency bar current. Silver, gold and friend points are redrawn every frame, while a
 * once-per-second coroutine updates the raids key count and its refill countdown. Blink flashes
 * one currency label between white and green after a delay. The update coroutine starts on enable
 * and stops on disable; blink coroutines are started separately and are not stopped there.
 */
using UnityEngine;
using System.Collections;
using Game.Extension;
using Game.Context;
using Game.Context.Friend;

public class GameMoney : MonoExtension
{
	public UILabel silverLabel;
	public UILabel goldLabel;
	public UILabel keyLabel;
	public UILabel keyTimeLabel;
	public UILabel friendPointLabel;
	public ImageGrouper gameCountGrouper;
	
	/// <summary>
	/// Bundles the Blink arguments, because StartCoroutine by name passes a single object.
	/// </summary>
	private struct BlinkParameter
	{
		public float delay;
		
		public MONEY_TYPE money;
		
		public float secondsPerCount;	//time for each blink
		
		public BlinkParameter(float delay, MONEY_TYPE money, float secondsPerCount)
		{
			this.delay = delay;
			this.money = money;
			this.secondsPerCount = secondsPerCount;
		}
	}
	
	protected override void OnBecameEnable ()
	{
		base.OnBecameEnable ();
		
		RefreshGameMoney();
		
		StartCoroutine("UpdateRoutine");
	}
	
	protected override void OnBecameDisable ()
	{
		StopCoroutine("UpdateRoutine");
		base.OnBecameDisable ();
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
		RefreshGameMoney();
	}
	
	public void Blink(MONEY_TYPE money, int countPerSecond, float delay)
	{
		// Converts a rate into an interval, e.g. 4 per second gives 0.25 seconds per toggle.
		float secondsPerCount = 1f / (float)countPerSecond;
		StartCoroutine("BlinkMoney", new BlinkParameter(delay, money, secondsPerCount));
	}
	
	public void RefreshGameMoney()
	{
		UserData userData = FriendManager._Get.userData;
		uint silver = userData.GetMoney(MONEY_TYPE.MT_SLIVER);
		uint gold = userData.GetMoney(MONEY_TYPE.MT_GOLD);
		uint friendpoint = userData.GetMoney(MONEY_TYPE.MT_FRIEND);
		
		GameLayerInterface.SetMoney(silverLabel, silver);
		GameLayerInterface.SetMoney(goldLabel, gold);
		GameLayerInterface.SetFriendpoint(friendPointLabel, friendpoint);
	}
	
	IEnumerator BlinkMoney(BlinkParameter blinkParameter)
	{
		float seconds = 0;
		UILabel label = null;
		switch(blinkParameter.money)
		{
		case MONEY_TYPE.MT_SLIVER:
			label = silverLabel;
			break;
		case MONEY_TYPE.MT_FRIEND:
			label = friendPointLabel;
			break;
		case MONEY_TYPE.MT_GOLD:
			label = goldLabel;
			break;
		default:break;
		}
		// A currency with no label here ends the coroutine after one frame.
		if(null == label)
		{
			yield return null;
		}
		else
		{
			yield return new WaitForSeconds(blinkParameter.delay);
		
			// Toggles until a second's worth of intervals has passed; at 0.25 a white label goes
			// green, white, green, white, ending white, while an odd count ends green. Any colour
			// other than white turns white.
			while(seconds < 1f)
			{
				seconds += blinkParameter.secondsPerCount;
				label.color = (label.color == Color.white) ? Color.green : Color.white;
				yield return new WaitForSeconds(blinkParameter.secondsPerCount);
			}
		}
	}
	
	IEnumerator UpdateRoutine()
	{
		while(true)
		{
			UpdateRaidsKey(keyLabel, keyTimeLabel, gameCountGrouper);
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	protected void UpdateRaidsKey(UILabel countLabel, UILabel timeLabel, ImageGrouper grouper)
	{
		// Cleared first, so the countdown stays empty when there is no key event or its remaining
		// time is negative.
		GameLayerInterface.SetLabelText(timeLabel, string.Empty);
		
		Game.Extension.Time.TimeEvent keyEvent = FriendManager._Get.userData.GetSpecialEvent(SPECIAL_EVENT.RAIDSKEY)._Event;
		if (keyEvent != null)
		{
			float overage = keyEvent.overage;
			if (overage >= 0.0f)
			{
				System.TimeSpan span = System.TimeSpan.FromSeconds(overage);
				// Only minutes and seconds are shown, e.g. 125 seconds reads "02:05"; whole hours
				// are dropped.
				GameLayerInterface.SetLabelText(timeLabel, string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds));
			}
		}
		
		uint cnt = FriendManager._Get.userData.GetMoney(MONEY_TYPE.MT_RAIDSKEY);
		grouper.SetEnabledCount(1);
		NGUITools.SetActiveSelf(countLabel.cachedGameObject, true);
		GameLayerInterface.SetLabelText(countLabel, string.Format("x{0}/{1}", cnt, Constant._Max_RaidsKey));
		
		// At or above the cap, "MAX" replaces the countdown.
		if(cnt >= Constant._Max_RaidsKey)
		{
			GameLayerInterface.SetLabelText(timeLabel, "MAX");
		}
	}
}
