/*
 * Fills one cell of the suggestion grid, used both for suggested players and for a search result,
 * and handles sending a friend request and visiting the player's house.
 */
using System;
using System.Collections;
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Context.Friend;
using Game.Extension.Time;
using Game.Extension.Utils;
using Game.Context.DataCommunication;
using Game.Data;

public class GFSuggestedGridItem : MonoExtension
{
	#region MonoBehaviour
	public UILabel nameLabel;
	public UISprite actorSprite;
	public UISprite qualitySprite;

	#endregion

	private PlayerData friend;

	public void SetSuggestionView(PlayerData friend)
	{
		this.friend = friend;
		GameLayerInterface.SetLabelText(nameLabel, string.Format("{0}", friend.roleName));

        ActorData actorData = TSingleton<DataManager>._Get.GetActorData(friend._LatestActorID);

        Interface.ChangeSprite(actorSprite, actorData.RoleUIAtlas, actorData.RoleUISprite);

		GameLayerInterface.SetHeroQualitySprite(qualitySprite, actorData.RoleQuality);
	}

	void OnAddFriend()
	{
		TSingleton<DataCommunicationManager>._Get.SendRequestGameFriend(HashParameters.Build(
			"account", friend.account,
			"onSuccess", new Action<Hashtable>((message) =>
			{
				string content = string.Format(Localization.Localize("UI_GM_REQUEST_ADD"), friend.roleName);
				// Removal and refresh wait until the player closes the OK box; removeSearched true
				// also clears a shown search result, so the grid returns to the suggestion list.
				InterfaceManager.GetInterface<MessageInterface>().ShowMessageBox(content, MESSAGE_BOX_TYPE.OK, (bool result) =>
				{
					GlobalMonoSingleton<FriendManager>._Get.userData.RemoveGameFriendSuggestion(friend.account);

					InterfaceManager.DispatchEvent("Refresh.GameFriendSuggestion", HashParameters.Build("removeSearched", true));

					return true;
				});
			})
		));		
	}

	void OnGotoHouse()
	{ 
		InterfaceManager.RegisterVariable<LobbyInterface>("character", friend);
		InterfaceManager.ToggleInterface<LobbyInterface>(true);
	}
}
