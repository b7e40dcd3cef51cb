/*
 * Loading state that toggles the loading interface on entry and, on leaving, unloads unused assets
 * and forces a garbage collection; its update, overlap and resume hooks do nothing.
 */
using System;
using UnityEngine;
using Game.Context;

namespace Game.Framework
{
	public class LoadingState:IClientState
	{
		//----------------------------STATIC------------------------
		public const string StateName="LOADING";

		//----------------------------FUNCTION----------------------
		public LoadingState()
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
            InterfaceManager.ToggleInterface<LoadingInterface>();
		}
		
		public override void StateUpdate()
		{
		
		}
		
		public override void StateLeave()
		{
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
