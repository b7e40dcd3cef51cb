/*
 * Runs one battle level as a component. Init builds player, enemy and effect root nodes under this
 * object. LoadLevel loads a scene from an asset bundle through LevelManager, and a successful load
 * goes on to Preload, which notifies the context and then calls Create. OnUpdate drives
 * LEVEL_STATE: EXECUTE adds to totalTime and calls DoUpdate, while SUCCEED and FAILED run their
 * hook once and move to SUMMARY. Own heroes sit in mineActors, and the controlled hero swaps
 * places with the reserve slots in dedicatedMainActors. Enemies sit in enemyActors, and subclasses
 * fill in the virtual hooks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;
using Game.Context;
using Game.Context.Friend;
using Game.Data;

public class LevelController : MonoExtension
{
	/// <summary>
	/// OnUpdate acts only on PREPARE through FAILED. SUMMARY and ERROR have no branch, so the level
	/// sits idle in them.
	/// </summary>
	public enum LEVEL_STATE
	{
		PREPARE,
		EXECUTE,
		SUCCEED,
		FAILED,
		SUMMARY,
		ERROR
	}

	protected Transform playerRootNode = null;
	protected Transform enemyRootNode = null;	
	protected Transform efxRootNode = null;
	
	protected ParticleInstance destinationEfx = null;
	protected ParticleInstance attackTargetEfx = null;

	protected Actor controlledActor = null;
	protected List<Actor> mineActors = new List<Actor>();
	protected List<Actor> enemyActors = new List<Actor>();
	/// <summary>
	/// Reserve heroes by slot index. Using a slot puts the outgoing controlled hero into that same
	/// slot.
	/// </summary>
	protected List<Actor> dedicatedMainActors = new List<Actor>();
	/// <summary>
	/// Reserve heroes that UseNextDedicatedActor skips. SetCoolDedicatedMainActor keeps this list
	/// free of duplicates.
	/// </summary>
	protected List<Actor> coolDedicatedMainActors = new List<Actor>();

	public LEVEL_STATE levelState = LEVEL_STATE.PREPARE;
	/// <summary>
	/// Seconds spent in EXECUTE. StartTimeCount resets it.
	/// </summary>
	public float totalTime = 0.0f;

	#region extension interface

	public virtual void Init()
	{
		levelState = LEVEL_STATE.PREPARE;

		playerRootNode = UnityUtils.AddNodeAsChild("_PlayerRootNode", _CachedGameObject, true).transform;
		enemyRootNode = UnityUtils.AddNodeAsChild("_EnemyRootNode", _CachedGameObject, true).transform;
		efxRootNode = UnityUtils.AddNodeAsChild("_EfxRootNode", _CachedGameObject, true).transform;
	}

	/// <summary>
	/// Tears down in this order: actors and the assistant first, then the lists are emptied, then
	/// the markers are destroyed, and the root nodes go last.
	/// </summary>
	public virtual void Destroy()
	{
		for(int i = 0; i < mineActors.Count; i++)
		{
			DestroyActor(mineActors[i]);
		}

		for(int i = 0; i < enemyActors.Count; i++)
		{
			DestroyActor(enemyActors[i]);
		}

		// The controlled hero is usually also in mineActors, so it is destroyed here only when
		// the loop above did not reach it.
		if (!mineActors.Contains(controlledActor))
		{
			DestroyActor(controlledActor);
		}

		Actor assistantActor = GetAssistantPlayer();
		DestroyActor(assistantActor);

		// Emptied, not dropped: actors still running this frame ask for them.
		mineActors.Clear();
		enemyActors.Clear();

		// Nulled so that a later CreateDestinationEfx call builds a new marker instead of keeping
		// a destroyed one.
		if (null != destinationEfx)
		{
			UnityUtils.Destroy(destinationEfx._CachedGameObject);
			destinationEfx = null;
		}
		
		if (null != attackTargetEfx)
		{
			UnityUtils.Destroy(attackTargetEfx._CachedGameObject);
			attackTargetEfx = null;
		}

		UnityUtils.Destroy(playerRootNode.gameObject);
		UnityUtils.Destroy(enemyRootNode.gameObject);
		UnityUtils.Destroy(efxRootNode.gameObject);
	}

    #endregion

	#region public method

	public void StartTimeCount()
	{
		totalTime = 0.0f;
	}

	public void SetBornFx(Vector3 pos)
	{
		GameObject fxObj = null;
		if (ObjectManager._Get.CreateObject("Act_KongMing_Skill_2_1", "Act_KongMing_Skill_2_1", out fxObj))
		{
			fxObj.transform.parent = efxRootNode;
			fxObj.transform.position = pos;
		}
	}

	public void SetSwitchFx(Vector3 pos)
	{
		GameObject fxObj = null;
		if (ObjectManager._Get.CreateObject("CommonFx", "huanren",out fxObj))
		{
			fxObj.transform.parent = efxRootNode;
			fxObj.transform.position = pos;
		}
	}

	/// <summary>
	/// A null param hides the destination marker. Any other param must be a boxed Vector3; the
	/// marker moves there and is activated if hidden. Before CreateDestinationEfx has run, both
	/// cases do nothing.
	/// </summary>
	public void SetTargetFx(object param)
	{
		if (param == null)
		{
			if (null != destinationEfx)
			{
				destinationEfx.ActiveParticleSystems(false);
			}
		}
		else
		{
			Vector3 hitPoint = (Vector3)param;
			if (null != destinationEfx)
			{
				destinationEfx.SetPosition(hitPoint);

				if (!destinationEfx.isActived)
				{
					destinationEfx.ActiveParticleSystems(true);
				}
			}
		}
	}

	/// <summary>
	/// param is either null or an ObjectInstance. A target whose object is inactive leaves the
	/// marker as it is.
	/// </summary>
	public void SetTargetEnemy(object param)
	{
		if (param == null)
		{
			if (null != attackTargetEfx)
			{
				// Moved back under efxRootNode before hiding, so the marker does not stay a child
				// of the last target and get destroyed along with it.
				attackTargetEfx._CachedTransform.parent = efxRootNode;
				attackTargetEfx.ActiveParticleSystems(false);
			}
		}
		else
		{
			ObjectInstance target = (ObjectInstance)param;
			if (null != attackTargetEfx && target._CachedGameObject.activeSelf)
			{
				attackTargetEfx.SetPosition(target.GetPosition());

				// The marker is attached to the target when it is first activated or the target
				// changes. While it stays on the same target it follows its parent.
				if (!attackTargetEfx.isActived || attackTargetEfx._CachedTransform.parent != target._CachedTransform)
				{
					if (!attackTargetEfx.isActived)
					{
						attackTargetEfx.ActiveParticleSystems(true);
					}
					attackTargetEfx._CachedTransform.parent = target._CachedTransform;
					attackTargetEfx._CachedTransform.localPosition = Vector3.zero;
					attackTargetEfx.SetScale(target._CachedTransform.localScale.x);
				}
			}
		}
	}

	/// <summary>
	/// Returns a copy, so callers can loop over it while enemies are removed from the list.
	/// </summary>
	public Actor[] GetEnemys()
	{
		return enemyActors.ToArray();
	}

	public Actor GetRandomEnemy()
	{
		if (enemyActors.Count == 0)
		{
			return null;
		}

		// Integer Range excludes its maximum, so with 3 enemies the index is 0, 1 or 2.
		int index = UnityEngine.Random.Range(0, enemyActors.Count);
		return enemyActors[index];
	}

	public Actor[] GetPlayers()
	{
		return mineActors.ToArray();
	}

	public Actor GetRandomPlayer()
	{
		if (mineActors.Count == 0)
		{
			return null;
		}

		int index = UnityEngine.Random.Range(0, mineActors.Count);
		return mineActors[index];
	}

	/// <summary>
	/// Linear search that skips null entries and returns the first _UniqueID match, or null if
	/// there is none.
	/// </summary>
	public Actor GetPlayerFromId(uint id)
	{
		Actor target = null;
		for(int i = 0; i < mineActors.Count; i++)
		{
			if (null != mineActors[i] && mineActors[i]._UniqueID == id)
			{
				target = mineActors[i];
				break;
			}
		}

		return target;
	}

	public Actor GetEnemyFromId(uint id)
	{
		Actor target = null;
		for(int i = 0; i < enemyActors.Count; i++)
		{
			if (null != enemyActors[i] && enemyActors[i]._UniqueID == id)
			{
				target = enemyActors[i];
				break;
			}
		}

		return target;
	}

	public Actor GetControlledPlayer()
	{
		return controlledActor;
	}

	public virtual Actor GetAssistantPlayer()
	{
		return null;
	}
	
	public virtual bool CreateAssistantPlayer(PlayerData assistantData)
	{
		return false;
	}

	/// <summary>
	/// Goes through GetAssistantPlayer, so it does nothing unless a subclass returns an assistant.
	/// The assistant leaves mineActors before its object is destroyed.
	/// </summary>
	public void DestroyAssistantPlayer()
	{
		Actor assistant = GetAssistantPlayer();
		if (null != assistant)
		{
			if (mineActors.Contains(assistant))
			{
				mineActors.Remove(assistant);
			}

			UnityUtils.Destroy(assistant._CachedGameObject);
		}
	}

	/// <summary>
	/// An index at or past Count returns null.
	/// </summary>
	public Actor GetDedicatedActor(int actor)
	{
		if (actor >= dedicatedMainActors.Count)
		{
			return null;
		}

		return dedicatedMainActors[actor];
	}

	public void SetCoolDedicatedMainActor(Actor actor, bool cool)
	{
		if(cool)
		{
			if(!coolDedicatedMainActors.Contains(actor))
				coolDedicatedMainActors.Add(actor);
		}
		else
		{
			if(coolDedicatedMainActors.Contains(actor))
				coolDedicatedMainActors.Remove(actor);
		}
	}

	/// <summary>
	/// Hands control to mainActor and returns the previous hero. The new hero moves to the old
	/// one's position, the old hero is marked dedicated, HP bars are switched by events, a skill
	/// icon event is sent outside PVP mode, and the camera is retargeted. Passing the current hero
	/// runs every step on that one actor.
	/// </summary>
	public Actor ChangeMainActor(Actor mainActor)
	{
		// controlledActor must already be set. The effect is placed before the swap, so it marks
		// the outgoing hero.
		SetSwitchFx(controlledActor.GetPosition());
		Actor oldMainActor = controlledActor;
		oldMainActor.MarkAsDedicated(true);
		InterfaceManager.DispatchEvent("Activate.HP", HashParameters.Build("activate", false,"actor", oldMainActor), false);
		controlledActor = mainActor;
		controlledActor._CachedTransform.position = oldMainActor._CachedTransform.position;
		controlledActor.MarkAsDedicated(false);
		InterfaceManager.DispatchEvent("Activate.HP", HashParameters.Build("activate", true, "actor", controlledActor), false);

		if ( CoreContext._Get._GameMode != GAME_MODE.PVP )
		{
			InterfaceManager.DispatchEvent("Create.SkillIcons",HashParameters.Build("actor",controlledActor), false);
		}

		SetCameraTarget(controlledActor);

		return oldMainActor;
	}

	/// <summary>
	/// Example: with dedicatedMainActors [B, C] and A controlled, UseDedicatedActor(1) makes C
	/// controlled and leaves [B, A]. The event reports C, A and index 1. An index at or past Count
	/// does nothing.
	/// </summary>
	public virtual void UseDedicatedActor(int actor)
	{
		if (actor >= dedicatedMainActors.Count)
		{
			return;
		}

		Actor target = dedicatedMainActors[actor];
		dedicatedMainActors[actor] = ChangeMainActor(target);

		InterfaceManager.DispatchEvent("Exchange.PlayerImages", HashParameters.Build("main", target, "dedicate", dedicatedMainActors[actor], "index", actor));
	}

	/// <summary>
	/// Example: slots [B, C] with B marked cool gives UseDedicatedActor(1). If every slot is cool,
	/// nothing happens.
	/// </summary>
	public void UseNextDedicatedActor()
	{
		for(int i = 0; i < dedicatedMainActors.Count; i++)
		{
			if(!coolDedicatedMainActors.Contains(dedicatedMainActors[i]))
			{
				UseDedicatedActor(i);
				break;
			}
		}
	}

	public virtual MonsterData GetCurrentMonsterGroup() { return new MonsterData(); }

	/// <summary>
	/// The enemy is removed before GotoDead, so IsAllEnemyClear turns true when the last one is
	/// killed. An actor missing from the list is logged but still killed. A null actor is ignored.
	/// </summary>
	public virtual void KillEnemy(Actor ac)
	{
		if (null != ac)
		{
			if (enemyActors.Contains(ac))
			{
				enemyActors.Remove(ac);
			}
			else
			{
				Debug.LogError("Can NOT find " + ac.name + " In enemyActors list when remove.");
			}
			
			ac.GotoDead();
		}
	}

	public virtual void KillPlayer(Actor ac)
	{
		if (null != ac)
		{
			if (mineActors.Contains(ac))
			{
				mineActors.Remove(ac);
			}
			else
			{
				Debug.LogError("Can NOT find " + ac.name + " In mineActors list when remove.");
			}
			
			ac.GotoDead();
		}
	}
	
	public virtual void KillAllEnemy()
	{
		if (null != enemyActors)
		{
			for(int i = 0; i < enemyActors.Count; i++)
			{
				if (null != enemyActors[i])
				{
					enemyActors[i].GotoDead();
				}
			}

			enemyActors.Clear();
			enemyActors.TrimExcess();
		}
	}

	public float GetTotalTime()
	{
		return totalTime;
	}

	public virtual bool GetNextTransmitPoint(ref Vector3 point)
	{
		return false;
	}

	public virtual Vector3 GetRandomPositionFromObject(ObjectInstance obj)
	{
		return ( null != obj 
		        && obj._CachedGameObject.activeSelf ) ? obj.GetPosition() : Vector3.zero;
	}

	public virtual bool IsAllEnemyClear()
	{
		return 0 == enemyActors.Count;
	}

	public virtual bool IsLevelClear()
	{
		return false;
	}

	public virtual void SetCameraTarget(uint id, bool isMine) {}

	public virtual void ForceEnd()
	{
		controlledActor.GotoDead();
	}

	#endregion

	#region private method

	protected void SetCameraTarget(Actor ac)
	{
		if ((null != GlobalMonoSingleton<CameraManager>._Get.currentGameCamera) && (null != ac))
		{
			GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.SetTarget(ac._CachedTransform);
		}
	}

    #endregion

    #region states

    /// <summary>
    /// PREPARE waits for a subclass to set EXECUTE. SUCCEED and FAILED call their hook and switch
    /// to SUMMARY in the same frame, so each hook runs once per result.
    /// </summary>
    protected override void OnUpdate()
	{
		switch (levelState)
		{
		case LEVEL_STATE.PREPARE:
			
			break;
		case LEVEL_STATE.EXECUTE:
			totalTime += Time.deltaTime;

			DoUpdate ();
			break;
		case LEVEL_STATE.SUCCEED:

			DoSucceed();

			levelState = LEVEL_STATE.SUMMARY;
			break;
		case LEVEL_STATE.FAILED:

			DoFailed();

			levelState = LEVEL_STATE.SUMMARY;
			break;
		}
	}
	
	protected void LoadLevel(string assetBundleName, string nameIndex, bool showLoading = true)
	{
		LoadLevel(assetBundleName, nameIndex, null, showLoading);
	}

	/// <summary>
	/// The result goes to callback if one is given, otherwise to HandleLevelLoaded. Either way the
	/// bundle is unloaded afterwards. Unless showLoading is false, the LOADING state is requested
	/// right after the load is started.
	/// </summary>
	protected void LoadLevel(string assetBundleName, string nameIndex, System.Action<bool> callback, bool showLoading = true)
	{
		GlobalMonoSingleton<LevelManager>._Get.LoadDynamicLevel(assetBundleName, nameIndex, (result)=>
		{
			if (null != callback)
			{
				GeneralUtils.Invoke<bool>(ref callback, result);
			}
			else
			{
				this.HandleLevelLoaded(result);
			}

			GlobalMonoSingleton<LevelManager>._Get.UnLoadLevel(assetBundleName);
		});

		if (showLoading)
		{
			GlobalMonoSingleton<AppManager>._Get._StateMachine.ChangeState("LOADING");
		}
	}

	protected virtual void PreHandleLevelLoaded(bool result)
	{
		if (result)
		{
			CoreContext._Get.OnLevelLoaded(result);
		}
		else
		{
			GlobalMonoSingleton<LevelManager>._Get.EnterLobby();
		}
	}

	/// <summary>
	/// Default handler when LoadLevel has no callback. A loaded scene moves on to Preload, and a
	/// failed one returns to the lobby.
	/// </summary>
	protected virtual void HandleLevelLoaded(bool result)
	{
		if (result)
		{
			Preload();
		}
		else
		{
			GlobalMonoSingleton<LevelManager>._Get.EnterLobby();
		}

	}

	/// <summary>
	/// The base list is null, which makes Preload return to the lobby, so each playable level
	/// overrides this.
	/// </summary>
	protected virtual List<string> GetPreloadList() { return null; }
	protected virtual void Preload()
	{
		List<string> assetNames = GetPreloadList();
		if(null == assetNames)
		{
			Debug.LogError("Valid preload list..Return to lobby immediately.");
			GlobalMonoSingleton<LevelManager>._Get.EnterLobby();
			return ;
		}

		// PreHandleLevelLoaded runs before Create, so CoreContext hears of the load before any
		// actors exist. On failure it sends the game to the lobby and Create is skipped.
		ObjectManager._Get.Preload(assetNames, (result)=>{
			PreHandleLevelLoaded(result);
			if(result)
			{
				Create ();
			}
		});
	}

	protected virtual void Create() { }

	protected virtual void DoUpdate() { }
	
	protected virtual void DoSucceed() { }
	
	protected virtual void DoFailed() { }
	
	/// <summary>
	/// Builds the marker once, parented under efxRootNode and hidden until SetTargetFx shows it.
	/// Later calls keep the existing marker.
	/// </summary>
	protected virtual void CreateDestinationEfx()
	{
		if (null == destinationEfx)
		{
			if (ObjectManager._Get.CreateObjectInstance<ParticleInstance>("CommonFx", "point-arrow", out destinationEfx))
			{
				destinationEfx._CachedTransform.parent = efxRootNode;
				destinationEfx.Init();
				destinationEfx.ActiveParticleSystems(false);
			}
		}
	}

	protected virtual void CreateAttackTargetEfx()
	{
		if (null == attackTargetEfx)
		{
			if(ObjectManager._Get.CreateObjectInstance<ParticleInstance>("CommonFx","miaozhun", out attackTargetEfx))
			{
				attackTargetEfx._CachedTransform.parent = efxRootNode;
				attackTargetEfx.Init();
				attackTargetEfx.ActiveParticleSystems(false);
			}
		}
	}

	/// <summary>
	/// pos is first adjusted by SampleTerrainPosition against the walkable nav layer with 10.0f, so
	/// the actor is created at the adjusted point, not the raw one.
	/// </summary>
	protected Actor CreateActor(uint id, Vector3 pos, Quaternion quat, Transform parent, string tag, int layer)
	{
		UnityUtils.SampleTerrainPosition(ref pos, Constant._NavLayerBit_Walkable, 10.0f);

		Actor ac = ObjectManager._Get.CreateActor(id, pos, quat, true);
		ac._CachedTransform.parent = parent;
		ac.tag = tag;
		UnityUtils.ChangeLayer(ac._CachedGameObject, layer);

		return ac;
	}

	/// <summary>
	/// Spawns the battle team at pos. Slot 0 becomes the controlled, active hero, and other filled
	/// slots become inactive reserves in dedicatedMainActors. A hero already found by _UniqueID is
	/// only moved. Example: team [5, 0, 7] skips slot 1, controls slot 0's hero and puts slot 2's
	/// hero at dedicated index 0.
	/// </summary>
	protected void CreatePlayers(Vector3 pos, Quaternion quat)
	{
		Team team = FriendManager._Get.userData._MyTeams._BattleTeam;
		for(int i = 0; i < team.Count; i++)
		{
			if (team.GetTeamMember(i) > 0)
			{
				HeroDataBase hero = FriendManager._Get.GetMyCharacterData(team.GetTeamMember(i));
				ActorData actorData = hero._ActorData;
				Actor ac = GetPlayerFromId(hero._UniqueID);
				if (null == ac)
				{
					ac = CreateActor(actorData.RolePID, pos, quat, playerRootNode, Constant._Tag_Player, Constant._LayerBit_Player);
					bool slaveActor = ( 0 == i );
					if(slaveActor)
						controlledActor = ac;
					else
						dedicatedMainActors.Add(ac);
					var prop = UnityUtils.AddComponent<PropertyComponent>(ac._CachedGameObject, false);
					Formula.InitActorProperty(ref prop, hero );
					prop.Init(ac);
					ac.Init(hero);

					ac._CachedGameObject.SetActive( slaveActor );
					if(!mineActors.Contains(ac))
					{
						mineActors.Add(ac);
					}
				}
				else
				{
					ac.SetPosition(pos);
					ac.SetRotation(quat);
				}
				
				// Re-running ChangeMainActor on the same hero refreshes its HP bar, skill icon
				// event and camera target.
				if(controlledActor == ac)
					ChangeMainActor(controlledActor);
			}
		}
	}

	protected void DestroyAllActor(List<Actor> acList)
	{
		if (null != acList)
		{
			for(int i = 0; i < acList.Count; i++)
			{
				DestroyActor(acList[i]);
			}

			acList.Clear();
			acList.TrimExcess();
		}
	}

	/// <summary>
	/// Releases the actor's role bundle before destroying its object. A null actor is ignored.
	/// </summary>
	protected virtual void DestroyActor(Actor ac)
	{
		if (null != ac)
		{
			AssetManager.Release(ac._ActorData._ActorData.RoleBundleName);
			UnityUtils.Destroy(ac._CachedGameObject);
		}
	}

	/// <summary>
	/// Creates an empty _DropItem child at pos carrying a T component, then asks the UI to bind an
	/// icon to it by atlas and sprite name.
	/// </summary>
	protected void CreateUIDropItem<T>(Vector3 pos, string atlasName, string spriteName, string itemName) where T : DropComponent
	{
		GameObject itemObj = UnityUtils.AddNodeAsChild("_DropItem", _CachedGameObject, true);
		itemObj.transform.position = pos;
		UnityUtils.AddComponent<T>(itemObj, false);

		InterfaceManager.DispatchEvent("Create.DropItem", HashParameters.Build("bindTarget", itemObj, "atlasName", atlasName, "spriteName", spriteName, "itemName", itemName));
	}
	#endregion
}
