/*
 * On start, marks the interface manager initialised, then runs AppManager's startup sequence.
 */
using Game.Extension;
using UnityEngine;

/// <summary>
/// 游戏入口，负责初始化游戏环境
/// </summary>
public class Launch : MonoExtension 
{
	protected override void OnStart()
	{
	    InterfaceManager ifmgr = InterfaceManager._Get;
	    if (!ifmgr.isInitialised) ifmgr.isInitialised = true;

		AppManager._Get.Init();
	}
}
