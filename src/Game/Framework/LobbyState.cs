/*
 * Lobby state. Entering plays the lobby music when levelChanged is set, turns on the download
 * manager's loading display, hands the friend manager's user data to the lobby interface, opens
 * that interface and shows the toolset. Each update refreshes mission notifications. Leaving hides
 * the toolset, closes the lobby interface and turns off the loading display, then unloads assets
 * and collects garbage.
 */
using System;
using UnityEngine;
using Game.Context;
using Game.Context.Friend;

namespace Game.Framework
{
    public class LobbyState:IClientState
	{
		//----------------------------STATIC------------------------
		public const string StateName="LOBBY";

		//----------------------------FUNCTION----------------------
		public LobbyState()
		{

		}
		
		public override void Init()
		{
			// base.Init sets levelChanged, so the first entry plays the music.
			base.Init();
		}
		
		public override void UnInit()
		{
			
		}
		
		public override void StateEnter()
		{
			if (levelChanged)
			{
                AudioClip backMusic = Game.Extension.Utils.UnityUtils.Load<AudioClip>("Audio/BackMusic/BGM_2_Lobby", false);
                GlobalMonoSingleton<AudioManager>._Get.PlayBGM(backMusic, true);
			}
			
			GlobalMonoSingleton<DownloadManager>._Get._ShowLoading = true;
            
			// The "character" variable is registered before the interface is loaded and popped.
			InterfaceManager.RegisterVariable<LobbyInterface>("character", GlobalMonoSingleton<FriendManager>._Get.userData);
			InterfaceManager.LoadInterface<LobbyInterface>();
			InterfaceManager.PopInterface<LobbyInterface>();
			
			InterfaceManager.ShowInterface<ToolsetInterface>(true);
		}
		
		public override void StateUpdate()
		{
			Game.Extension.TSingleton<Game.Context.Mission.MissionManager>._Get.UpdateMissionNotification();
		}
		
		public override void StateLeave()
		{
			InterfaceManager.ShowInterface<ToolsetInterface>(false);
			InterfaceManager.CloseInterface<LobbyInterface>();
            GlobalMonoSingleton<DownloadManager>._Get._ShowLoading = false;
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
		
		public override void StateResume()
		{
			
		}
		
		public override void StateOverlap()
		{
		}
    }
}
