/*
 * Fills one cell of the game friends grid and handles its buttons: send a friendship point, visit
 * the friend's house and delete the friend. SetGameFriend shows name, last login, portrait and
 * quality, then starts a repeating timer that re-reads the friend's cool-down and toggles the send
 * button and the remaining-time label. A successful gift recomputes the cool-down from the
 * server's give time and restarts that timer; a confirmed deletion removes the friend in
 * FriendManager and raises Refresh.GameFriends.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Context.Friend;
using Game.Data;
using Game.Context.DataCommunication;
using Game.Extension.Time;
using Game.Extension.Utils;
using Game.Context.Item;

public class GFGridItem : MonoExtension
{
	#region MonoBehaviour
	public UILabel nameLabel;
	public UILabel lastLoginTime;
	public UILabel friendPointCoolLabel;
	public UISprite actorSprite;
	public UISprite friendPointSprite;
	public UISprite qualitySprite;
	public BoxCollider friendPointButton;

	#endregion

	private PlayerData friend;

	/// <summary>
	/// At most one timer is registered per cell: InitFriendPointCoolEvent unregisters the previous
	/// one before making a new one, and OnRelease drops it.
	/// </summary>
	TimeEvent refreshFriendPointCoolTime;
	/// <summary>
	/// Seconds between label refreshes.
	/// </summary>
	float updateInterval = 5.0f;

	protected override void OnRelease()
	{
		base.OnRelease();
		TimeEventController.UnregisterTimeEvent(refreshFriendPointCoolTime);
	}

	public void SetGameFriend(PlayerData friend)
	{
		this.friend = friend;

		//玩家的游戏好友
		GameLayerInterface.SetLabelText(nameLabel, string.Format("{0}", friend.roleName));
		GameLayerInterface.SetLastLoginTimeLabel(lastLoginTime, friend._LastLoginTime);

        ActorData actorData = TSingleton<DataManager>._Get.GetActorData(friend._LatestActorID);

        Interface.ChangeSprite(actorSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);

		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);

		InitFriendPointCoolEvent();
	}

	private void InitFriendPointCoolEvent()
	{
		TimeEventController.UnregisterTimeEvent(refreshFriendPointCoolTime);
		// Refreshes at once so the button and label are right even when no timer is started.
		RefreshFriendPointCoolTime(null);

		// No cool-down left means no timer.
		if (friend._FriendPointCoolTime <= 0)
		{
			return;
		}

		// The first refresh runs right away, and the timer fires once more than its loop count.
		// For example, 12 s gives ceil(12/5)-1 = 2 loops: ticks at 5, 10 and 15 s.
		var loopCount = Mathf.CeilToInt(friend._FriendPointCoolTime / updateInterval) - 1;
		refreshFriendPointCoolTime = new TimeEvent(
			updateInterval,
			RefreshFriendPointCoolTime,
			null,
			loopCount);

		TimeEventController.RegisterTimeEvent(refreshFriendPointCoolTime);
	}

	private void RefreshFriendPointCoolTime(object parameter)
	{ 
		// The button's collider is turned off while cooling down, so it cannot be clicked, and its
		// sprite turns gray.
		friendPointButton.enabled = (friend._FriendPointCoolTime <= 0);
		friendPointSprite.color = (friend._FriendPointCoolTime <= 0) ? Color.white : Color.gray;

		NGUITools.SetActiveSelf(friendPointCoolLabel.cachedGameObject, (friend._FriendPointCoolTime > 0));

		if (friend._FriendPointCoolTime >0)
		{
			var span = TimeSpan.FromSeconds(friend._FriendPointCoolTime);

			// Shows only the largest unit: for 90000 s span.Days is 1, so the day text is used;
			// for 3700 s the hour text shows 1; under an hour the minutes show, at least 1, so 30
			// s reads as 1 minute.
			if (span.Days > 0)
			{
				GameLayerInterface.SetLabelText(friendPointCoolLabel, String.Format(Localization.Localize("UI_FRIEND_COOL_DAY"), span.Days));
			}
			else if (span.Hours > 0)
			{
				GameLayerInterface.SetLabelText(friendPointCoolLabel, String.Format(Localization.Localize("UI_FRIEND_COOL_HOURS"), span.Hours));
			}
			else
			{
				var minute = (span.Minutes > 0) ? span.Minutes : 1;
				GameLayerInterface.SetLabelText(friendPointCoolLabel, String.Format(Localization.Localize("UI_FRIEND_COOL_MINUTES"), minute));
			}
		}
	}

	void OnGiveFriendpoint()
	{
		TSingleton<DataCommunicationManager>._Get.SendGiveFriendshipPoint(HashParameters.Build(
			"account", friend.account,
			"onSuccess", new Action<Hashtable>(ReceiveGiveFriendshipPoint)
		));
	}

	void OnGotoFriendsHouse()
	{
		// Passes the friend to LobbyInterface under the key character before opening it.
		InterfaceManager.RegisterVariable<LobbyInterface>("character", friend);
		InterfaceManager.ToggleInterface<LobbyInterface>(true);
	}
	void OnDeleteGameFriend()
	{
		string info = string.Format(Localization.Localize("UI_GM_DELETE_FRIEND"), friend.roleName);
		// The server call is sent only if the player confirms.
		InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(info, MESSAGE_BOX_TYPE.OKCANCEL, (bool result)=>{
			if (result)
			{
				//删除游戏好友
				TSingleton<DataCommunicationManager>._Get.SendDeleteGameFriend(HashParameters.Build(
					"account", friend.account,
					"onSuccess", new Action<Hashtable>((Hashtable message) =>
					{
						// The local list changes only after the server agrees; the event makes
						// FriendInterface rebuild its friends grid and count label.
						GlobalMonoSingleton<FriendManager>._Get.DeleteGameFriend(friend.account);

						InterfaceManager.DispatchEvent("Refresh.GameFriends", null);

					})
					));
			}
			return true;
		}
		);
	}

	void ReceiveGiveFriendshipPoint(Hashtable message)
	{
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
		GeneralUtils.Assert(null != data);

		String desPlayer = HashParameters.Get<string>(data, "DesPlayer", string.Empty);
		GeneralUtils.Assert(GeneralUtils.IsStringEqual(desPlayer, friend.account));

		// If the reply has no LastGiveTime, client time is used, which gives the full cool-down.
		uint lastGiveTime = HashParameters.Get<uint>(data, "LastGiveTime", 
			GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime);

		// Casting to long keeps the difference from wrapping when lastGiveTime is later than
		// client time. For example, if the cool-down constant were 3600 and the give time 100 s
		// before client time, 3600 - 100 = 3500 s would remain.
		friend._FriendPointCoolTime = Constant._FriendPoint_CoolTime - ((long)GlobalMonoSingleton<FriendManager>._Get.userData._ClientTime - (long)lastGiveTime);

		InitFriendPointCoolEvent();
	}	
}
