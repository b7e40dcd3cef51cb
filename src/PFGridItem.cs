/*
 * Component on each platform friend cell, created from the first prefab path in FriendInterface,
 * carrying three button message handlers for invite, gift and visit.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;

public class PFGridItem : MonoExtension
{

	#region MonoBehaviour
	#endregion
	
	void OnInvitePlatformFriendOnline()
	{ 
	}

	void OnPlatformGiveFriendpoint()
	{

	}

	void OnGotoPlatformFriendsHouse()
	{

	}
}
