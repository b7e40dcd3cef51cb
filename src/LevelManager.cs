/*
 * Holds the active level controller as static state and loads scenes. Each Enter method adds a
 * controller as a child of this object and calls its Init, which starts that level's load.
 * EnterLobby first destroys the current controller, the camera and dynamically loaded assets, then
 * loads the Launch scene. LoadDynamicLevel fetches an asset bundle before loading its scene, and
 * LoadLevel skips loading when the scene is already current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;
using Game.Data;
using Game.Context.Item;
using Game.Context;
using Game.Context.Friend;

public sealed class LevelManager : GlobalMonoSingleton<LevelManager>
{
	public static uint _CurrentId { get; private set; }

	public static LevelController _Controller { get; private set; }
	
	public static bool _LockInput { get; set; }

    public static bool _IsLevelControlEnable { get; set; }
	
	public void EnterLobby()
	{
		//release current level.
		if (null != _Controller)
		{
			_Controller.Destroy();
			UnityUtils.Destroy(_Controller._CachedGameObject);
			GlobalMonoSingleton<CameraManager>._Get.DestroyCamera();
			AssetManager.UnloadDynamic();
		}

		GlobalMonoSingleton<AppManager>._Get._StateMachine.ChangeState("LOADING");	
		LoadLevel("Launch", CoreContext._Get.OnLevelLoaded);
	}
	
	public void EnterDungeon(uint id)
	{
		_CurrentId = id;
		_Controller = UnityUtils.AddComponentAsChild<DungeonController>("_DungeonController", _CachedGameObject, true);
		_Controller.Init();
	}

	public void EnterBountyDungeon(uint id)
	{
		_CurrentId = id;
		_Controller = UnityUtils.AddComponentAsChild<BountyHunterDungeonController>("_BountyDungeonController", _CachedGameObject, true);
		_Controller.Init();
	}
	
	/// <summary>
	/// EnterBoss, EnterEndless and EnterPVP leave _CurrentId at its previous value.
	/// </summary>
	public void EnterBoss()
	{
		_Controller = UnityUtils.AddComponentAsChild<BossController>("_BossController", _CachedGameObject, true);
		_Controller.Init();
	}
	
	public void EnterEndless()
	{
		_Controller = UnityUtils.AddComponentAsChild<EndlessController>("_EndlessController", _CachedGameObject, true);
		_Controller.Init();
	}
	
	public void EnterPVP()
	{
		_Controller = UnityUtils.AddComponentAsChild<PVPController>("_PVPController", _CachedGameObject, true);
		_Controller.Init();
	}

	#region load level
	
	/// <summary>
	/// If name is already the loaded scene, the callback gets true at once. Otherwise a coroutine
	/// loads it.
	/// </summary>
	public void LoadLevel(string name, Action<bool> callback)
	{
		if (GeneralUtils.IsStringEqual(Application.loadedLevelName, name))
		{
			GeneralUtils.Invoke<bool>(ref callback, true);
		}
		else
		{
			// The coroutine is started by name, which passes a single argument, so the name and
			// callback travel together as a pair.
			StartCoroutine("LoadLevelAsync", new KeyValuePair<string, Action<bool>>(name, callback));
		}
	}
	
	public void LoadDynamicLevel(string assetBundleName, string nameIndex, Action<bool> callback)
	{
		// A bundle that yields no object reports false, and no scene is loaded.
		AssetManager.LoadFromCacheOrDownload(assetBundleName, (obj)=>{
			if(obj._CachedObject != null)
			{
				LoadLevel(nameIndex, callback);
			}
			else
			{
				GeneralUtils.Invoke<bool>(ref callback, false);
			}	
		});
	}

	/// <summary>
	/// Forwards each value DoLoad yields, waits one more frame, then always reports true.
	/// </summary>
	private IEnumerator LoadLevelAsync(KeyValuePair<string, Action<bool>> param)
	{
		Debug.Log("# Level loading stated:" + param.Key);

		IEnumerator loadEnumerator = DoLoad(param.Key);
		while(loadEnumerator.MoveNext())
		{
			yield return loadEnumerator.Current;
		}

		yield return null;

		Debug.Log("# Level loading completed:" + param.Key);
		Action<bool> handle = param.Value;
		GeneralUtils.Invoke<bool>(ref handle, true);
	}

	private IEnumerator DoLoad(string index)
	{
		yield return Application.LoadLevelAsync(index);
	}
	
	public void UnLoadLevel(string assetBundleName)
	{
		AssetManager.UnLoad(assetBundleName);

		// After the bundle is unloaded, unreferenced assets are freed and a full garbage
		// collection is forced.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	#endregion
}
