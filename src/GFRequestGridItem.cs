/*
 * Fills one cell of the incoming friend request grid and handles accept, decline and visit. Accept
 * and decline each send a server call; on success the request is removed from the user data and
 * Refresh.GameFriendInvitation makes FriendInterface rebuild the request grid and its count label.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.Context;
using Game.Context.Friend;
using Game.Extension;
using Game.Context.DataCommunication;
using Game.Data;

public class GFRequestGridItem : MonoExtension
{
	#region MonoBehaviour
	public UILabel nameLabel;
	public UISprite actorSprite;
	public UISprite qualitySprite;

	#endregion
	
	private PlayerData friend;

	public void SetRequestView(PlayerData friend)
	{
		this.friend = friend;

		GameLayerInterface.SetLabelText(nameLabel, string.Format("{0}", friend.roleName));

        ActorData actorData = TSingleton<DataManager>._Get.GetActorData(friend._LatestActorID);

        Interface.ChangeSprite(actorSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);

		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);
	}

	void OnAddFriend()
	{ 
		TSingleton<DataCommunicationManager>._Get.SendAddGameFriend(HashParameters.Build(
			"account", friend.account,
			"onSuccess", new Action<Hashtable>(ReceiveAddGameFriend)
			));
			
	}

	void OnGotoHouse()
	{ 
		// Passes the requester to LobbyInterface under the key character before opening it.
		InterfaceManager.RegisterVariable<LobbyInterface>("character", friend);
		InterfaceManager.ToggleInterface<LobbyInterface>(true);
	}

	void OnDeleteRequest()
	{
		TSingleton<DataCommunicationManager>._Get.SendDeleteGameFriendRequest(HashParameters.Build(
			"account", friend.account,
			"onSuccess", new Action<Hashtable>(ReceiveDeleteGameFriendRequest)
			));
	}

	void ReceiveDeleteGameFriendRequest(Hashtable message)
	{
		// The request is removed locally only after the decline succeeds.
		GlobalMonoSingleton<FriendManager>._Get.userData.RemoveGameFriendRequest(friend.account);

		InterfaceManager.DispatchEvent("Refresh.GameFriendInvitation", null);
	}
	
	void ReceiveAddGameFriend(Hashtable message)
	{
		GlobalMonoSingleton<FriendManager>._Get.userData.RemoveGameFriendRequest(friend.account);

		// When the accept reply carries data, it is read into the friend info kept in the user
		// data.
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
		if (null != data)
		{
			GlobalMonoSingleton<FriendManager>._Get.userData.ReadFriendsInfo(data);
		}

		InterfaceManager.DispatchEvent("Refresh.GameFriendInvitation", null);
	}
}
