/*
 * Runs a match of up to six heroes between the player's battle team and an enemy team. Born points
 * 0 to 2 take the player's slots 0 to 2, and points 3 to 5 take the enemy's slots 0 to 2; both
 * GetPreloadList and Create follow this mapping. Create spawns the heroes and sets up the camera
 * and music, then leaves the level in PREPARE until the versus panel calls back, which starts
 * EXECUTE and the clock. DoUpdate then counts down from five minutes and ends the match on timeout
 * or when a side is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Game.Extension.Utils;
using Game.Extension.Asset;
using Game.Extension;
using Game.Context.Item;
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using UnityEngine;

public class PVPController : LevelController
{
	private const int timeLimitMinutes = 5;
	
	private string levelRootName = "chengqiang_boss";
	private string[] bornNames = new string[]{"chuansongmen01_01", "chuansongmen01_02", "chuansongmen01_03",
												"chuansongmen01_04", "chuansongmen01_05", "chuansongmen01_06"};
	
	private Transform levelRootNode = null;
	private Hashtable bornSet = null;	
	private float timeLimitSeconds = 0.0f;
	private float lastTime = 0.0f;
	private Actor lookedActor = null;
	
	#region extension interface
	
	public override void Init()
	{
		base.Init();

		LevelManager._IsLevelControlEnable = false;

		TimeSpan timeSpan = new TimeSpan(0, timeLimitMinutes, 0);
		// A TimeSpan of 5 minutes gives 300 seconds.
		timeLimitSeconds = (float)timeSpan.TotalSeconds;

		LoadLevel("Level_CQ", "Map_T_CQ_pvp");
	}
	
	#endregion
	
	/// <summary>
	/// Example: i = 4 reads the enemy's slot 1. Slots with no hero data add nothing.
	/// </summary>
	protected override List<string> GetPreloadList()
	{
		List<string> result = new List<string>();
		for(int i = 0; i < bornNames.Length; i++)
		{
			CharacterData data = FriendManager._Get.userData;
			if(i >= 3)
				data = FriendManager._Get.enemyData;
			Team team = data._MyTeams._BattleTeam;
			uint heroId = 0;
			if(i < 3)
			{
				heroId = team.GetTeamMember(i);
			}
			else
			{
				heroId = team.GetTeamMember(i - 3);
			}

			HeroDataBase dataBase = data._MyHeros.GetCharacter(heroId);
			if(dataBase == null)
				continue;

			result.AddRange(DataManager._Get.GetActorPreloadList(dataBase._ActorData.RolePID));
		}

		return result;
	}

	protected override void Create()
	{
		bornSet = new Hashtable();
		lookedActor = null;
		
		GameObject levelRoot = GameObject.Find(levelRootName);
		GeneralUtils.Assert(null != levelRoot, "Can NOT find level root node in pvp level named:" + levelRootName);
		levelRootNode = levelRoot.transform;
		
		// Every born point loses its BoxCollider and enters bornSet even when its slot has no
		// hero, because the skip comes after those steps.
		for(int i = 0; i < bornNames.Length; i++)
		{
			GameObject bornPointNode = GameObject.Find(bornNames[i]);
			GeneralUtils.Assert(null != bornPointNode, "Can NOT find born point in PVP level with the name:" + bornNames[i]);
			BoxCollider boxObj = UnityUtils.GetComponent<BoxCollider>(bornPointNode.transform);
			UnityUtils.Destroy(boxObj);

			bornSet.Add(bornNames[i], bornPointNode);
			CharacterData data = FriendManager._Get.userData;
			if(i >= 3)
				data = FriendManager._Get.enemyData;
			Team team = data._MyTeams._BattleTeam;	
			uint heroId = 0;
			if(i < 3)
			{
				heroId = team.GetTeamMember(i);				
			}
			else
			{
				heroId = team.GetTeamMember(i - 3);
			}
			
			HeroDataBase dataBase = data._MyHeros.GetCharacter(heroId);
			if(dataBase == null)
				continue;
			
			Vector3 position = bornPointNode.transform.position;
			UnityUtils.SampleTerrainPosition(ref position, Constant._NavLayerBit_Walkable, 10);

			// Own heroes face a fixed 180 degree yaw. Enemies take their born point's rotation.
			Quaternion euler = i < 3 ? Quaternion.Euler(new Vector3(0, 180, 0)) : bornPointNode.transform.rotation;
			
			// Parents and layers follow the side. Our heroes go under the player root on the
			// player layer, and enemy heroes under the enemy root on the enemy layer. Which
			// list an actor joins still follows the index.
			Transform parentNode = i < 3 ? playerRootNode : enemyRootNode;
			int layer = i < 3 ? Constant._LayerBit_Player : Constant._LayerBit_Enemy;

			Actor actor = CreateActor(dataBase._ActorData.RolePID, position, euler, parentNode, Constant._Tag_Player, layer);
			PropertyComponent prop = UnityUtils.AddComponent<PropertyComponent>(actor._CachedGameObject, false);
			Formula.InitActorProperty(ref prop, dataBase);
			prop.Init(actor);
			actor.Init(dataBase);
			
			//is mine
			if(i < 3)
			{
				// Only the third own hero becomes the camera's focus. If slot 2 is empty,
				// lookedActor stays null and the SetCameraTarget call below does nothing.
				if(i == 2)
					lookedActor = actor;
				mineActors.Add(actor);
			}
			else
			{
				enemyActors.Add(actor);
			}
		}

		//init game camera				
		RenderSettings.fogStartDistance = 20.0f;
		RenderSettings.fogEndDistance = 150.0f;
		GlobalMonoSingleton<CameraManager>._Get.Init(CameraManager.CAMERA_MODE.PVP);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.Reset();
		GlobalMonoSingleton<CameraManager>._Get.SetCameraBoundary(-30, 30, -15, 15);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.SetFov(40);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.angel = 45.0f;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.distance = 35.0f;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.lookdir = GameCamera.MapLookDir.MapLookDir_back;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.AreaPos = levelRootNode.position;		
		SetCameraTarget(lookedActor);

		GlobalMonoSingleton<AudioManager>._Get.PlayBGM("BGM_PVP_3");
		
		// The state stays PREPARE, with level control disabled since Init, until the panel calls
		// onComplete. That callback enables control and resets totalTime, so the clock starts
		// here.
		InterfaceManager.DispatchEvent("Activate.PVPVSInfo", HashParameters.Build("onComplete", new Action(()=>{
			levelState = LEVEL_STATE.EXECUTE;
			LevelManager._IsLevelControlEnable = true;

			StartTimeCount();
		})), false);
		
		InterfaceManager.DispatchEvent("Refresh.Time", HashParameters.Build("time", timeLimitSeconds));
	}
	
	protected override void DoUpdate ()
	{
		// Remaining time; for example, 300 - 120.5 = 179.5 seconds is sent to the UI.
		lastTime = timeLimitSeconds - totalTime;
		// When time runs out the match is lost.
		if(lastTime <= 0.0f)
		{
            levelState = LEVEL_STATE.FAILED;		
		}
		else
		{
			InterfaceManager.DispatchEvent("Refresh.Time", HashParameters.Build("time", lastTime));
			// Enemies are checked before own heroes, so if both sides empty in the same frame it
			// counts as a win.
			if (0 == enemyActors.Count)
	        {
	            levelState = LEVEL_STATE.SUCCEED;
	        }
	        else if(0 == mineActors.Count)
	        {
	            levelState = LEVEL_STATE.FAILED;
	        }
			else if((null != lookedActor) && lookedActor.IsDead())
			{
				// The replacement focus comes from the dead actor's own side.
				List<Actor> curList = lookedActor.IsPVPEnemy() ? enemyActors : mineActors;
				lookedActor = GetAlivedActor(curList);
				SetCameraTarget(lookedActor);
			}
		}
	}
	
	public override void KillEnemy(Actor ac)
	{
		base.KillEnemy(ac);
	}
	
	public override void KillPlayer(Actor ac)
	{
		base.KillPlayer(ac);
	}
	
	/// <summary>
	/// Runs once, because OnUpdate moves to SUMMARY right after. It swaps the music for the win
	/// sound and dispatches the level end event with LEVEL_CLEAR.
	/// </summary>
	protected override void DoSucceed()
	{
        AudioClip audio = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Win");
		GlobalMonoSingleton<AudioManager>._Get.StopBGM();
		NGUITools.PlaySound(audio);
	
        InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build("levelId", LevelManager._CurrentId, "endReason", LEVEL_END_REASON.LEVEL_CLEAR), false);
	}
	
	/// <summary>
	/// Same steps for a loss, whether from timeout or a wiped team.
	/// </summary>
	protected override void DoFailed()
	{
        AudioClip audio = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Lose");
		GlobalMonoSingleton<AudioManager>._Get.StopBGM();
		NGUITools.PlaySound(audio);
	
        InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build("levelId", LevelManager._CurrentId, "endReason", LEVEL_END_REASON.LEVEL_FAILED), false);
	}

	/// <summary>
	/// Unknown or dead targets are ignored. lookedActor is not changed, so DoUpdate still retargets
	/// based on the earlier watched actor.
	/// </summary>
	public override void SetCameraTarget (uint id, bool isMine)
	{
		Actor target = isMine ? GetPlayerFromId(id) : GetEnemyFromId(id);
		if(null != target && !target.IsDead())
			SetCameraTarget(target);
	}
	
	/// <summary>
	/// Returns the first actor in list that is not dead. With a null list or nobody alive, it keeps
	/// the current lookedActor.
	/// </summary>
	private Actor GetAlivedActor(List<Actor> list)
	{
		Actor lookTarget = lookedActor;
		if(null != list)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(!list[i].IsDead())
				{
					lookTarget = list[i];
					break;
				}
			}
		}
		
		return lookTarget;
	}
}
