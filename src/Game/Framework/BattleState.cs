/*
 * Client state for a battle. Entering it toggles the PVP or level interface by the core context's
 * game mode and shows the toolset. Each update refreshes mission notifications, and leaving hides
 * the toolset, unloads unused assets and forces a garbage collection.
 */
using System;
using UnityEngine;

namespace Game.Framework
{
    public class BattleState : IClientState
    {
        //----------------------------STATIC------------------------
		public const string StateName="BATTLE";

		//----------------------------FUNCTION----------------------
		public BattleState()
		{
		}
		
		public override void Init()
		{
		}
		
		public override void UnInit()
		{
			
		}
		
		public override void StateEnter()
		{	
			// Every mode other than PVP opens the level interface.
			if (Game.Extension.TSingleton<Game.Context.CoreContext>._Get._GameMode == Game.Context.GAME_MODE.PVP)
			{
				InterfaceManager.ToggleInterface<PVPInterface>();
			}
			else
			{
				InterfaceManager.ToggleInterface<LevelInterface>();
			}
			
			InterfaceManager.ShowInterface<ToolsetInterface>(true);
		}
		
		public override void StateUpdate()
		{
			Game.Extension.TSingleton<Game.Context.Mission.MissionManager>._Get.UpdateMissionNotification();
		}

		public override void StateLeave()
		{
			InterfaceManager.ShowInterface<ToolsetInterface>(false);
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
