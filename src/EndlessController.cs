/*
 * Runs an endless-mode level. Init picks random endless data whose wave ids are loaded one scene
 * at a time, and each wave's monster groups become rounds held in roundEnemyCache. GetPreloadList
 * fills that cache, PreHandleLevelLoaded sets up the camera and players, and Create starts the
 * first round. DoUpdate then spawns pending monsters in batches, whenever the field is empty and
 * every 20 seconds. It advances the round once a round's list and the field are both empty, and
 * moves to the next wave, wrapping to the first after the last. totalRound counts rounds across
 * waves and is passed to monster stats, gimmicks and kill rewards.
 */
using System;
using System.Collections.Generic;
using Game.Context;
using Game.Context.Friend;
using Game.Data;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Asset;
using UnityEngine;

public class EndlessController : LevelController {

    /// <summary>
    /// Most monsters one RefreshEnemy call spawns.
    /// </summary>
    private const	Int32	refreshEnemyCount   =  5;
    /// <summary>
    /// RefreshEnemy stops spawning once this many enemies are alive.
    /// </summary>
    private const	Int32	maxEnemyThreshold   =  9;
    /// <summary>
    /// Seconds between timed spawns in DoUpdate, counted only while refreshEnabled is true.
    /// </summary>
    private const	Single	refreshTimeThreshold = 20f;

    private Int32					totalWave;
    private Int32					roundIndex;
    private Int32					waveIndex;
    private Int32[]					waves;
    /// <summary>
    /// Rounds started across all waves. It starts at 5 when the SKIP one-shot item is held, and is
    /// passed to the reward, monster property and gimmick calls.
    /// </summary>
    private Int32					totalRound = 0;

    private Boolean					refreshEnabled		= false;
    private Single					refreshTime			= 0f;
	
	/// <summary>
	/// False from NextRound until the round banner's onComplete fires; RefreshEnemy spawns nothing
	/// in between.
	/// </summary>
	private Boolean					roundStart			= false;
    /// <summary>
    /// Pending monsters for each round of the current wave, keyed by monster group index. Entries
    /// are removed as monsters spawn, so an empty list means the round has nothing left to spawn.
    /// </summary>
    private Dictionary<Int32, List<EndlessMonsterData>> roundEnemyCache = new Dictionary<Int32, List<EndlessMonsterData>>();

	private Int32					currentScore		= 0;
    private Int32					currentCoin			= 0;

    /// <summary>
    /// RefreshGimmick adds gimmicks only while fewer than this many are live, and only after
    /// gimmickRefreshTime reaches createGimmickDelta seconds.
    /// </summary>
    private Int32 maxGimmickCount = 1;
    private Single gimmickRefreshTime = 0f;
    private Single createGimmickDelta = 5f;
    private List<Gimmick> gimmickList = null;
    private List<GimmickData> gimmickDataList = null;

    /// <summary>
    /// Set by the faded path of EnterNextEndlessLevel to start the fade-in, and invoked at the end
    /// of PreHandleLevelLoaded once the players exist.
    /// </summary>
    private System.Action<bool> preloadComplete;    
    #region public method
    public override void Init() {
        base.Init();

		#region gimmmick
        gimmickList = new List<Gimmick>();


        gimmickDataList = new List<GimmickData>();

        // Copies every non-null gimmick record so CreateRandomGimmick can pick one by index.
        var gimmickDataEnumable = DataManager._Get.GetGimmickEnumerator();
        while ((gimmickDataEnumable != null) && gimmickDataEnumable.MoveNext()){
            if (gimmickDataEnumable.Current == null) continue;
            var gimmickData = (GimmickData)gimmickDataEnumable.Current;
            gimmickDataList.Add(gimmickData);
        }
		#endregion

        totalRound = 0;
        if (CoreContext._Get.ContainsOneShotItem(ONE_SHOT_ITEM.SKIP))
        {
            totalRound = 5;
        }

		var endlessData = DataManager._Get.RandomEndlessData();
		totalWave = endlessData.size;	
        waves = endlessData.waveId.ToArray();

		CreateDestinationEfx();
		CreateAttackTargetEfx();
        // waveIndex still holds its default of 0 here, so the first wave loads without a fade.
        EnterNextEndlessLevel(waveIndex, false);
    }

    protected override List<String>	GetPreloadList() {
        List<String>			preloadList		= new List<String>();
       
        // Fills roundEnemyCache for the current wave first, so the enemy loop below sees this
        // wave's monsters.
        PreloadEndlessMonstersInfo();

        Team team = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;
        for (Int32 i = 0; i < team.Count; i++) {
            // Team slots holding zero or less are empty and skipped.
            if (team.GetTeamMember(i) <= 0) continue;
            var charData = GlobalMonoSingleton<FriendManager>._Get.GetMyCharacterData(team.GetTeamMember(i));
            preloadList.AddRange(DataManager._Get.GetActorPreloadList(charData._ActorData.RolePID));
        }

        var enemyActorDatas = roundEnemyCache.Values;
        foreach (var enemyList in enemyActorDatas){
            for (Int32 j = 0; j < enemyList.Count; j++){
                preloadList.AddRange(DataManager._Get.GetActorPreloadList(enemyList[j].monsterId));
            }
        }


        for (Int32 i = 0; i < gimmickDataList.Count; i++) {
            preloadList.AddRange(DataManager._Get.GetPreloadListFromGimmick(gimmickDataList[i].id));
        }

        preloadList.Add("Act_KongMing_Skill_2_1");
        return preloadList;
    }
	
	#region resource loading
	protected override void PreHandleLevelLoaded(Boolean result)
	{
		base.PreHandleLevelLoaded(result);
		// A failed load has already sent the player back to the lobby.
		if (!result)
			return;
		// load level data
		var waveData			= DataManager._Get.GetEndlessWaveData(waves[waveIndex]);

		GlobalMonoSingleton<AudioManager>._Get.PlayBGM(waveData.bgmData);
		var cameraData			= DataManager._Get.GetCameraData(waveData.cameraDataId);
		var mainRoot			= GameObject.Find(cameraData.AreaName);
		if(null == mainRoot)
		{
			Debug.LogError("Can NOT find Endless root named:" + cameraData.AreaName);
		}
		var startPoint			= GameObject.Find(waveData.startPointName);
		if(null == startPoint)
		{
			Debug.LogError("Can NOT find StartPoint named:" + waveData.startPointName);
		}

		GlobalMonoSingleton<CameraManager>._Get.Init(cameraData.CAMERA_MODE);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.Reset();
		GlobalMonoSingleton<CameraManager>._Get.SetCameraBoundary(cameraData.x_min, cameraData.x_max, cameraData.z_min, cameraData.z_max);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.SetFov(cameraData.followFOV);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.angel		= cameraData.angel;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.distance	= cameraData.distance;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.lookdir	= cameraData.lookdir;
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.AreaPos	= mainRoot.transform.position;

		CreatePlayers(startPoint.transform.position, startPoint.transform.rotation);
        // Runs the fade-in callback, if a faded transition set one, only after players are placed.
        GeneralUtils.Invoke(ref preloadComplete, true, true);
	}
	#endregion
	
	protected override void Create() {
		// roundIndex is 0 after ClearEndlessInfo, so this starts the wave's first round.
		NextRound(roundIndex);

		refreshEnabled      = true;
        StartTimeCount();
        levelState          = LEVEL_STATE.EXECUTE;
        LevelManager._IsLevelControlEnable = true;
    }

    protected override void DoUpdate() {
        if (null == controlledActor)
        {
            return;
        }

        if (controlledActor.IsDead())
        {
            levelState = LEVEL_STATE.FAILED;
        } else {
            // A round is done only when its pending list is empty and no enemy remains alive.
            if (IsCurrentRoundClear() && IsAllEnemyClear()) {
                // With three groups (keys 0 to 2), clearing round 2 gives false here, so
                // NextRound(3) runs and returns early. On the next frame, roundIndex 3 has no list
                // and is last, which loads the next wave.
                if (IsLastRoundInThisWave(roundIndex)){
                    Debug.Log("# Finish total wave:" + waveIndex + ". Load next round.");
                    levelState = LEVEL_STATE.PREPARE;
                    
                    ClearAllGimmick();

                    // The pre-increment stores the next wave index before EnterNextEndlessLevel
                    // wraps it.
                    EnterNextEndlessLevel(++waveIndex);
                }
                else {
                    NextRound(++roundIndex);
                }
            } else {
                RefreshGimmick();

                // An empty field pulls the next batch at once instead of waiting for the timer.
                if (enemyActors.Count == 0) {
                    RefreshEnemy();
                }
            }

            if (refreshEnabled) {
                if (refreshTime >= refreshTimeThreshold) {
                    Debug.Log("# Refresh endless enemy because time reached.");
                    RefreshEnemy();
                    refreshTime = 0f;
                }
                else {
                    refreshTime += Time.deltaTime;
                }
            }
        }
    }

	protected override void DoFailed()
	{
		LevelManager._IsLevelControlEnable = false;
		SetTargetFx(null);
		SetTargetEnemy(null);

		var failAudio						= UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Lose");
		GlobalMonoSingleton<AudioManager>._Get.StopBGM();
		NGUITools.PlaySound(failAudio);
		GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.ZoomIn();
		// Reports the score and coin gathered by KillEnemy to the level-end screen.
		InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build("levelId", LevelManager._CurrentId, "endReason", LEVEL_END_REASON.LEVEL_FAILED, "gainScore", currentScore, "gainCoin", currentCoin));
	}
	#endregion

	#region private method
    private void EnterNextEndlessLevel(Int32 index, Boolean fade = true) {
        // ClearEndlessInfo resets waveIndex to 0, so the assignment below must come after it.
        ClearEndlessInfo();

        // With three waves, index 3 wraps back to wave 0.
        if (index >= waves.Length)
        {
            Debug.Log("# Reset endless wave.");
            waveIndex = 0;
        }
        else
        {
            waveIndex = index;
        }

        // Timed spawns stay off through the transition until Create turns them back on.
        refreshEnabled	= false;

		LevelManager._IsLevelControlEnable	= false;
		var waveId							= waves[waveIndex];
		var waveData						= DataManager._Get.GetEndlessWaveData(waveId);
        // handle level data synchrous.
        if (fade) {
            // Fades out first and starts the load only when the fade-out ends.
            ScreenEffectBase effect = GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build("effect", "ScreenFade",
                                                                                                                       "fade", TextureFadeInOutScreenEffect.FadeType.FadeOut,
                                                                                                                       "time", 1.0f,
                                                                                                                       "onEffectEnd", (Action<System.Object>)((System.Object what) => {
				ScreenEffectBase prevScreenEffect		= what as ScreenEffectBase;
				// Terminating the kept fade-out later must not load the level again.
				prevScreenEffect.ClearCallback();
				LoadLevel(waveData.bundleName, waveData.nameIndex, (Action<Boolean>)((result) => {
					Debug.Log("#AddEffect at frame: " + Time.frameCount);
					// delay for actor loading
					preloadComplete = (result1) => {
						// Built only once loading succeeded and players are created, so the screen
						// fades in on a ready scene.
						ScreenEffectBase effectInner		= GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build("effect", "ScreenFade",
																												  		"fade", TextureFadeInOutScreenEffect.FadeType.FadeIn,
																												  		"time", 1.0f,
																												  		"onEffectEnd", (Action<System.Object>)((System.Object endEffect) => {})));
						// Hands the kept fade-out to the fade-in effect.
						effectInner._DestroyWhenIMActivated                                    = prevScreenEffect;
					};
					// Passes the load result on, which leads to PreHandleLevelLoaded invoking
					// preloadComplete.
					HandleLevelLoaded(result);
				}), false);
			})));

            // The fade-out is set not to destroy itself automatically, so it is still around to
            // hand to the fade-in.
            effect._DestroyAutomatically = false;
        }
        else {
            LoadLevel(waveData.bundleName, waveData.nameIndex, true);
        }
    }

    private void PreloadEndlessMonstersInfo() {
		var waveData		= DataManager._Get.GetEndlessWaveData(waves[waveIndex]);
		var groupList 		= waveData.monsterGroupList;
		
		for (Int32 i = 0; i < groupList.Count; i++) {
			var routeData	= DataManager._Get.GetEndlessMonsterList(groupList[i]);
			// Builds a new list per group, so removing spawned monsters leaves routeData's list
			// unchanged.
			roundEnemyCache.Add(i, new List<EndlessMonsterData>(routeData.monsterDataList.ToArray()));
		}
	}

    /// <summary>
    /// Picks a spawn-position set from the quadrant of the player's position: -x-z gives 1, +x-z
    /// gives 2, +x+z gives 3 and -x+z gives 4. Positions on an axis, such as (0, 0, 5), keep the
    /// default 1, as does a missing player.
    /// </summary>
    private Int32 GetMonsterBornIndex() {
		
		Int32 index		= 1;
		if(null != controlledActor)
		{
			Vector3 pos		= controlledActor.GetPosition();
			if(pos.x < 0 && pos.z < 0) {
				index		= 1;
			}
			if(pos.x > 0 && pos.z < 0) {
				index		= 2;
			}
			if(pos.x > 0 && pos.z > 0) {
				index		= 3;
			}
			if(pos.x < 0 && pos.z > 0) {
				index		= 4;
			}
		}
		return index;
	}

    private Boolean IsLastRoundInThisWave(Int32 index) {
        // True only when index is one past the last group key. With three groups, 3 is true and 2
        // is false. With an empty cache, index - 1 is never a key, so it is false.
        return (index >= roundEnemyCache.Count) && (roundEnemyCache.ContainsKey(index - 1));
    }

    private Boolean IsCurrentRoundClear() {
        // An index with no list, such as the one-past-last index, counts as clear.
        if (!roundEnemyCache.ContainsKey(roundIndex)) {
            return true;
        }
        return 0 == roundEnemyCache[roundIndex].Count;
    }

	public override void KillEnemy(Actor ac)
	{
		if(null != ac)
		{
			Int32 lastCoin						= currentCoin;
			// The formula updates coin and score in place, so the difference from lastCoin is what
			// this kill earned.
			Formula.GetEndlessLevelReward(totalRound, ref currentCoin, ref currentScore);

			InterfaceManager.DispatchEvent("Refresh.Score", HashParameters.Build("value", currentScore));
			
			controlledActor.IncreaseCoin(currentCoin - lastCoin);
		}
		base.KillEnemy(ac);
	}

    private void NextRound(Int32 index) {
        // Returns on the one-past-last index without counting a round, leaving DoUpdate to switch
        // waves.
        if (IsLastRoundInThisWave(index)) {
            return;
        }
        ++totalRound;
		roundStart						= false;
		// Spawning waits for the round banner; its onComplete also restarts the spawn timer.
		InterfaceManager.DispatchEvent("Activate.Round", HashParameters.Build("round", totalRound,
																   			"onComplete", (Action)(() => {
			roundStart					= true;
			refreshTime					= 0f;

			RefreshEnemy();
		})));
    }

    private void RefreshEnemy() {
		if(!roundStart)
		{
			return;
		}

        // Works on a copy, so RemoveEndlessEnemyData can shrink the list while this loop reads the
        // array.
        EndlessMonsterData[] endlessActorData = GetCurrentRoundLastEnemyData();
        if (null == endlessActorData || endlessActorData.Length == 0) {
            // Lets the timer path also start the next wave when nothing is pending or alive.
            if (IsLastRoundInThisWave(roundIndex) && this.IsAllEnemyClear()) {
                Debug.Log("# Finish total wave:" + waveIndex + ". Load next round.");
                EnterNextEndlessLevel(++waveIndex);
            }
        }
        else if (0 < endlessActorData.Length) {
            // With 7 pending and 6 alive, refreshAtOnce is 5, but the cap of 9 stops it after 3
            // spawns and leaves 4 pending.
            Int32 refreshAtOnce = Mathf.Min(endlessActorData.Length, refreshEnemyCount);
            for (Int32 i = 0; i < refreshAtOnce; ++i) {
                if (enemyActors.Count >= maxEnemyThreshold) {
                    break;
                }
                var endlessAcData = endlessActorData[i];
                Actor acTmp = CreateEndlessMonster(endlessAcData);
                enemyActors.Add(acTmp);
                RemoveEndlessEnemyData(endlessAcData);
            }
        }
    }

    private EndlessMonsterData[] GetCurrentRoundLastEnemyData() {
        List<EndlessMonsterData> roundEnemyData = null;
        if (roundEnemyCache.TryGetValue(roundIndex, out roundEnemyData)) {
            if (roundEnemyData.Count > 0) {
                return roundEnemyData.ToArray();
            }
        }
        return null;
    }

    private void RemoveEndlessEnemyData(EndlessMonsterData endlessAcData) {
        List<EndlessMonsterData> roundEnemyData = null;
        if (roundEnemyCache.TryGetValue(roundIndex, out roundEnemyData)) {
            if (roundEnemyData.Contains(endlessAcData)) {
                // Removes only the first matching entry, matching one spawn to one record.
                roundEnemyData.Remove(endlessAcData);
            }
        }
    }

    private Actor CreateEndlessMonster(EndlessMonsterData endlessAcData) {
        Int32 birthIndex        = GetMonsterBornIndex();
        Vector2[] posArray      = DataManager._Get.GetEndlessMonsterPosFromIndex(birthIndex);
		
		MonsterDataBase	monsterData		= new MonsterDataBase();
		monsterData._ID					= endlessAcData.monsterId;
		
		String groupTag					= monsterData._ActorData.RoleType == ACTOR_TYPE.BOSS ? Constant._Tag_Boss : Constant._Tag_Monster;
		Int32 terrainBitMask            = Constant._NavLayerBit_Walkable;

        // Positions from the data are offsets around the player, snapped to walkable terrain
        // within 10 units.
        Int32 posIdx                    = UnityEngine.Random.Range(0, posArray.Length);
        Vector3 monsterPos              = new Vector3(posArray[posIdx].x, 0, posArray[posIdx].y);
        monsterPos                      += controlledActor.GetPosition();
        UnityUtils.SampleTerrainPosition(ref monsterPos, terrainBitMask, 10f);

		SetBornFx(monsterPos);

		Actor monsterActor				= CreateActor(endlessAcData.monsterId, monsterPos, Quaternion.identity, enemyRootNode, groupTag, Constant._LayerBit_Enemy);
		PropertyComponent prop			= UnityUtils.AddComponent<PropertyComponent>(monsterActor._CachedGameObject);
		Formula.InitActorProperty(ref prop, monsterData);
		prop.Init(monsterActor);
		// Base properties are set first, then scaled by the running round count.
		Formula.ApplyEndlessProperty(ref prop, totalRound);

        monsterActor.Init(monsterData);

        monsterActor.SetGroupID(endlessAcData.groupId);
        // Each new monster turns to face the player.
        monsterActor.RotateToTarget(controlledActor._CachedGameObject);
        return monsterActor;
    }

    private void ClearEndlessInfo() {		
		refreshEnabled			= false;
		// Resets wave and round progress and releases each cached monster's bundle before the
		// cache is emptied for the next wave's data.
		roundIndex              = 0;
        waveIndex               = 0;
        refreshTime             = 0f;
		if(null != roundEnemyCache)
		{
			foreach(var group in roundEnemyCache.Values)
			{
				for(Int32 i = 0; i < group.Count; ++i)
				{
					var data			= DataManager._Get.GetActorData(group[i].monsterId);
					AssetManager.Release(data.RoleBundleName);
				}
			}
			roundEnemyCache.Clear();
		}
    }
	#endregion

	#region virtual method
	public override Vector3 GetRandomPositionFromObject(ObjectInstance obj)
	{
        // Without an object, the first position set is used rather than the player's quadrant.
        Int32 birthIndex = 1;
		if(null != obj) {
			birthIndex	= GetMonsterBornIndex();
		}

		Vector2[] posArray	                = DataManager._Get.GetEndlessMonsterPosFromIndex(birthIndex);
        Int32 posIdx                        = UnityEngine.Random.Range(0, posArray.Length);
        Vector3 randomPos                   = new Vector3(posArray[posIdx].x, 0, posArray[posIdx].y);
        randomPos                           += controlledActor.GetPosition();
        UnityUtils.SampleTerrainPosition(ref randomPos, Constant._NavLayerBit_Walkable, 10f);

        return randomPos;
	}
	#endregion

    private void RefreshGimmick() {
        // Also pauses the gimmick timer while the cap is reached.
        if (gimmickList.Count >= maxGimmickCount) {
            return;
        }

        if (gimmickRefreshTime >= createGimmickDelta) {
            CreateRandomGimmick();
            gimmickRefreshTime = 0;
        }
        else {
            gimmickRefreshTime += Time.deltaTime;
        }
    }

    private void CreateRandomGimmick() {
        int index = UnityEngine.Random.Range(0, gimmickDataList.Count);
        GimmickData data = gimmickDataList[index];
        // Creates maxGimmickCount copies of one randomly chosen gimmick, each within radius 1 of
        // the player and at the player's height.
        for (int i = 0; i < maxGimmickCount; i++) {
            Gimmick gimmick = UnityUtils.AddComponentAsChild<Gimmick>("_Gimmick_" + data.id, efxRootNode.gameObject);
            Vector3 pos = UnityUtils.RandomPositionInArea(controlledActor.GetPosition(), 1f);
            pos.y = controlledActor.GetPosition().y;
            gimmick.SetPosition(pos);
            gimmick.Init(data, totalRound);
            // When a gimmick finishes, it leaves gimmickList and is destroyed, freeing room under
            // the cap.
            gimmick.Play((target) => {
                if (null != target) {
                    if (gimmickList.Contains(target)) {
                        gimmickList.Remove(target);
                    }
                    UnityUtils.DestroyImmediate(target._CachedGameObject);
                }
            });

            gimmickList.Add(gimmick);
        }
    }

    private void ClearAllGimmick() {
        for (int i = 0; i < gimmickList.Count; i++) {
            if (null != gimmickList[i]) {
                UnityUtils.DestroyImmediate(gimmickList[i]._CachedGameObject);
            }
        }
        gimmickList.Clear();
        // Also releases the list's spare capacity once it is empty.
        gimmickList.TrimExcess();
    }
}
