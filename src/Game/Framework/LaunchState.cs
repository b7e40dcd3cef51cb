/*
 * Launch state. On entry it plays the login background music, subscribes to the patch manager's
 * completion event, toggles the title interface and closes the guide interface if it is shown.
 * Leaving unloads unused assets and forces a garbage collection.
 */
using System;
using UnityEngine;

namespace Game.Framework
{
	public class LaunchState:IClientState
	{
		//----------------------------STATIC------------------------
        public const string StateName="LAUNCH";

		//----------------------------FUNCTION----------------------
		public LaunchState()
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
			AudioClip backMusic = Game.Extension.Utils.UnityUtils.Load<AudioClip>("Audio/BackMusic/BGM_1_Login", false);
			GlobalMonoSingleton<AudioManager>._Get.PlayBGM(backMusic, true);

			// The handler is added again on every entry; its body is empty.
			MonoSingleton<PatchManager>._Get._PatchCompletedListener += OnPatchFinished;
			InterfaceManager.ToggleInterface<TitleInterface>();

			if(InterfaceManager.IsInterfaceShown<GuideInterface>())
			{
				InterfaceManager.CloseInterface<GuideInterface>();
			}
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

		private void OnPatchFinished(bool result)
		{
		}
	}
}
