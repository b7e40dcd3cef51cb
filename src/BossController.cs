/*
 * Runs a boss battle level. Init loads the boss level, area and point data and then the level
 * scene. Create spawns the team and the boss, sets up the boss camera and builds one attack
 * trigger per area, then hands off to DoBossReady, which fades the screen and turns on player
 * control. During play, the public Callout, CreateGimmick and WideAttack spawn monster waves,
 * hazards and area attacks, placed through GetRandomPositionFromObject in the area the player
 * stands in. KillEnemy shrinks the callout list so CanCallout can report a cleared wave, and
 * DoUpdate fails the level once the controlled actor dies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Data;
using Game.Context;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension;
using Game.Extension.Utils;

public class BossController : LevelController
{
	/// <summary>
	/// Scene object named by the camera data's AreaName. Area bounds and spawn points are offsets
	/// from its position, so Create must set it before GetRandomPositionFromObject runs.
	/// </summary>
	private GameObject areaRoot;
	
	private BossLevelData bossLevel;
	/// <summary>
	/// Enumerated once in Create to build one BossAreaAttackTrigger per entry.
	/// </summary>
	private DataSet_BossArea bossArea;
	/// <summary>
	/// Per-area spawn offsets, looked up by the area index that GetObjectCurrentArea returns.
	/// </summary>
	private DataSet_BossAreaPoint bossAreaPoint;
	/// <summary>
	/// Created in Create. WideAttack passes it to area triggers as the attacker, and DoBossReady
	/// gives it the player as its target.
	/// </summary>
	private Boss boss;
	
	/// <summary>
	/// Area id to trigger. It is filled once in Create and read by GetAreaAttackTrigger and
	/// GetObjectCurrentArea. A duplicate area id makes Add throw, which ends the area loop.
	/// </summary>
	private Dictionary<int, BossAreaAttackTrigger> areaSet = new Dictionary<int, BossAreaAttackTrigger>();
	
	// Upper bound for the number of gimmicks created at once.
	private int gimmickMaxCount = 5;
	
	// Determine the actual writing of the callout ID combinations to be used for the entire Boss battle.
	private uint[] calloutArray;
	private bool calloutRandom;
	
	// The number of times that appear to call.
	private int calloutWave;
	
	// It stretches the maximum number of allowable in a single appearance.
	
	
	private int currentCalloutMaxCount;
	/// <summary>
	/// Callout actors still alive. KillEnemy removes entries and copies the remaining count into
	/// currentCalloutMaxCount.
	/// </summary>
	private List<Actor> calloutList;
	
	// Score set for this self.
	private int currentScore;
	
	// The number of beats.
	public int bossRound;
	
	// A list of gimmick.
	private List<Gimmick> gimmickList;
	
	// The total number of waves.
	public int _Round
	{
		// Counts callout waves whose preload finished, not waves that were cleared.
		get
		{
			return calloutWave;
		}
	}
	
	#region External Method
	
	/// <summary>
	/// Resets the per-battle state and keeps player control off until DoBossReady. The boss type is
	/// fixed to SHIP, and bossLevel is loaded here because GetPreloadList and Create read it.
	/// </summary>
	public override void Init()
	{
		base.Init();
		
		this.currentScore = 0;
		// Stays false until the Activate.Start callback in DoBossReady sets it; DoFailed clears it
		// again.
		LevelManager._IsLevelControlEnable = false;
		this.calloutRandom = false;
		this.calloutList = new List<Actor>();
		this.calloutWave = 0;
		// Round number passed to Formula.ApplyEndlessProperty for callout monsters and to each
		// gimmick's Init.
		this.bossRound = 1;
		this.gimmickList = new List<Gimmick>();
		
		BOSS_TYPE bossType = BOSS_TYPE.SHIP;
		
		// Load data.
		// boss基本数据
		bossLevel = DataManager._Get.GetBossLevelDataFromCategory(bossType);
		// 区域场景
		bossArea = DataManager._Get.GetBossArea(bossType);
		// 区域点位
		bossAreaPoint = DataManager._Get.GetBossAreaPoint(bossType);
		
		
		// Load Level.
		LoadLevel(bossLevel.levelBundle, bossLevel.levelNameIndex, true);
    }

	/// <summary>
	/// Collects asset names for each battle-team member, the boss and one boss-event effect.
	/// </summary>
	protected override List<string> GetPreloadList()
	{
		List<string> list = new List<string>();	

		Team myTeam = FriendManager._Get.userData._MyTeams._BattleTeam;
		for (int i = 0; i < myTeam.Count; i++) 
		{
			// Slots holding an id of zero or less are empty and add nothing.
			if (myTeam.GetTeamMember(i) <= 0) 
			{
				continue;
			}

			var heroData = FriendManager._Get.GetMyCharacterData(myTeam.GetTeamMember(i));
			list.AddRange(DataManager._Get.GetActorPreloadList(heroData._ActorData.RolePID));
		}

		// Boss
		list.AddRange(DataManager._Get.GetActorPreloadList(bossLevel.bossId));

		// Boss even item
		list.Add("Act_KongMing_Skill_2_1");

		return list;
	}
	
    /// <summary>
    /// Builds the scene in this order: target effects, players at the start point, boss, camera,
    /// area triggers. It ends with either the boss entrance move or a direct call to DoBossReady.
    /// </summary>
    protected override void Create()
    {
        AudioManager._Get.PlayBGM(bossLevel.bgm);
       
        // 创建目标点FX
        CreateDestinationEfx();

        //创建目标点FX
        CreateAttackTargetEfx();
        
        //=======================================加载英雄===========================================
        GameObject playerStartPoint = GameObject.Find(bossLevel.startPoint);
        // The player start point and boss end point are required; the boss move start point is
        // optional.
        GeneralUtils.Assert(null != playerStartPoint, "Can NOT find startPoint with name: " + bossLevel.startPoint);
        CreatePlayers(playerStartPoint.transform.position, playerStartPoint.transform.rotation);
        //===========================================================================================

        #region //======================================加载boss===========================================
        //=======================================加载boss===========================================
        GameObject bossMoveStartPoint = null;
        if (!string.IsNullOrEmpty(bossLevel.bossMoveStart))
        {
            bossMoveStartPoint = GameObject.Find(bossLevel.bossMoveStart);
            GeneralUtils.Assert(null != bossMoveStartPoint, "Can NOT find bossMoveStart with name: " + bossLevel.bossMoveStart);
        } 
        
        GeneralUtils.Assert(!string.IsNullOrEmpty(bossLevel.bossMoveEnd), "The name of bossMoveEnd should not be empty because its born position.");
        GameObject bossMoveEndPoint = GameObject.Find(bossLevel.bossMoveEnd);
        
        GeneralUtils.Assert(null != bossMoveEndPoint, "Can NOT find bossMoveEnd with name: " + bossLevel.bossMoveEnd);
        // With a move start point, the boss spawns there and later walks to the end point. Without
        // one, it spawns at the end point, which is why bossMoveEnd must be set.
        Vector3 bossPosition = null == bossMoveStartPoint ? bossMoveEndPoint.transform.position : bossMoveStartPoint.transform.position;
        Quaternion bossEulerAngle = null == bossMoveStartPoint ? bossMoveEndPoint.transform.rotation : bossMoveStartPoint.transform.rotation;
        boss = ObjectManager._Get.CreateWorldBoss(bossLevel.bossId, bossPosition, bossEulerAngle);
        boss._CachedTransform.parent = enemyRootNode;
        boss._CachedGameObject.tag = Constant._Tag_Boss;
        UnityUtils.ChangeLayer(boss._CachedGameObject, Constant._LayerBit_Enemy);
    
        ActorData actorData = DataManager._Get.GetActorData(bossLevel.bossId);
        MonsterDataBase monsterData = new MonsterDataBase();
        monsterData._ID = bossLevel.bossId;
        // The property component is filled from the monster id and bound to the boss before
        // boss.Init runs.
        PropertyComponent property = UnityUtils.AddComponent<PropertyComponent>(boss._CachedGameObject);
        Formula.InitActorProperty(ref property, monsterData);
        property.Init(boss);

        boss.Init(monsterData);

        enemyActors.Add(boss);
        //===========================================================================================
        #endregion

        //=======================================加载Camera=========================================
        // Load camera.
        CameraData camearData = DataManager._Get.GetCameraData(bossLevel.cameraId);
        // The area root also anchors every area trigger and spawn point, so a missing AreaName
        // object fails here.
        areaRoot = GameObject.Find(camearData.AreaName);
        GeneralUtils.Assert(null != areaRoot, "Can NOT find areaRoot with name: " + camearData.AreaName);

        // Init camera.
        CameraManager._Get.Init(CameraManager.CAMERA_MODE.BOSS);
        CameraManager._Get.currentGameCamera.Reset();
        // Limits the camera to the x and z range given in the camera data.
        CameraManager._Get.SetCameraBoundary(camearData.x_min,camearData.x_max,camearData.z_min,camearData.z_max);

        // 镜头视野
        // Adjust camera field of view.
        CameraManager._Get.currentGameCamera.SetFov(camearData.followFOV);

        CameraManager._Get.currentGameCamera.angel = camearData.angel;
        CameraManager._Get.currentGameCamera.distance = camearData.distance;
        CameraManager._Get.currentGameCamera.lookdir = camearData.lookdir;
        
        CameraManager._Get.currentGameCamera.AreaPos = areaRoot.transform.position;
        
        #region  //创建区域整形
        // boss可攻击范围编辑点
        IEnumerator enumerator = bossArea.GetEnumerator();
        // The whole loop sits inside the try, so an exception in one area logs an error and leaves
        // every later area without a trigger.
        try
        {
            while (enumerator.MoveNext())
            {
                BossArea area = (BossArea)enumerator.Current;
                // Area bounds are stored relative to the area root. For example, a root x of 10
                // with xMin -5 and xMax 5 gives a world range of 5 to 15.
                float minX = areaRoot.transform.position.x + area.xMin;
                float minZ = areaRoot.transform.position.z + area.zMin;
                float maxX = areaRoot.transform.position.x + area.xMax;
                float maxZ = areaRoot.transform.position.z + area.zMax;
                // Create the area trigger.
                BossAreaAttackTrigger trigger = UnityUtils.AddComponentAsChild<BossAreaAttackTrigger>("_BossArea_" + area.id, this._CachedGameObject, true);
                GameObject rootGo = GameObject.Find("WarningArea_" + area.id) as GameObject;
                trigger.Init(rootGo, area.id, minX, minZ, maxX, maxZ);
                 //the position of area
                Vector3 position = new Vector3(trigger._Center.x, 0.0f, trigger._Center.y);
                // The trigger center is dropped onto walkable ground within 10 units. If no ground
                // is found, it takes the player start point's height instead.
                if (!UnityUtils.SampleTerrainPosition(ref position, Constant._NavLayerBit_Walkable, 10.0f))
                {
                    position.y = playerStartPoint.transform.position.y;
                }
                trigger.SetPosition(position);

                areaSet.Add(area.id, trigger);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
        finally
        {
            // Disposes the enumerator when it implements IDisposable, as foreach would.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (null != disposable)
            {
                disposable.Dispose();
            }
        }
        #endregion  
        // With a separate start point, the camera follows the boss while iTween moves it linearly
        // to the end point over 3 seconds. iTween then calls DoBossReady by name on this object,
        // and the player turns to face the boss meanwhile.
        if (null != bossMoveStartPoint)
        { 
            CameraManager._Get.currentGameCamera.SetTarget(boss._CachedTransform);

            Hashtable args = iTween.Hash(
                "position", bossMoveEndPoint.transform.position, 
                "time", 3.0f, 
                "easeType", iTween.EaseType.linear, 
                "oncompletetarget", this._CachedGameObject, 
                "oncomplete", "DoBossReady");
            iTween.MoveTo(boss._CachedGameObject, args); 

            controlledActor.RotateToTarget(boss._CachedGameObject);
        }
        else
        {
             DoBossReady();
        }
         
    }
     /// <summary>
     /// Checks only for failure: once the controlled actor dies, the state becomes FAILED. Nothing
     /// happens before controlledActor exists.
     /// </summary>
     protected override void DoUpdate()
    {
        if (null == controlledActor)
        {
            return;
        }

        if (controlledActor.IsDead())
        {
            levelState = LEVEL_STATE.FAILED;
        }
     }

	protected override void DoSucceed()
    {
    }

    /// <summary>
    /// Turns off control, clears targeting, stops the music and plays the lose sound, zooms the
    /// camera in and sends the level-end event.
    /// </summary>
    protected override void DoFailed()
    {
        LevelManager._IsLevelControlEnable = false;
        SetTargetFx(null);
        SetTargetEnemy(null);

        #region UI link
        ///游戏失败后，统一发出结算信息
        AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Lose");
        AudioManager._Get.StopBGM();
        NGUITools.PlaySound(clip);
        CameraManager._Get.currentGameCamera.ZoomIn();
        // The score sent is the floored time plus the play score. For example, 95.7 seconds and
        // 300 points give 395; the seconds are also sent floored, as 95.
        InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build("levelId", LevelManager._CurrentId, "endReason", LEVEL_END_REASON.LEVEL_FAILED, "gainScore", this.GetTotalScore(), "seconds", Mathf.FloorToInt(GetTotalTime())), false);
        #endregion
    }

	#endregion

	#region Internal Method
	
	/// <summary>
	/// Adds a 0.5 second fade-out that moves the camera back to the player, then a 1 second fade-in
	/// whose end shows the start UI. The timer, boss pursuit, player control and the EXECUTE state
	/// begin only when that UI completes.
	/// </summary>
	private void DoBossReady()
	{
        ScreenEffectController._Get.AddEffect(HashParameters.Build("effect","ScreenFade","fade",TextureFadeInOutScreenEffect.FadeType.FadeOut,"time",0.5f,
        "onEffectEnd",new System.Action<object>((o)=>
        {
            CameraManager._Get.currentGameCamera.SetTarget(controlledActor._CachedTransform);
        })));
        
        ScreenEffectController._Get.AddEffect(HashParameters.Build("effect","ScreenFade","fade",TextureFadeInOutScreenEffect.FadeType.FadeIn,"time",1.0f,
        "onEffectEnd",new System.Action<object>((o)=>
        {
            InterfaceManager.DispatchEvent("Activate.Start", HashParameters.Build ("onComplete", new System.Action(() =>
            {
                StartTimeCount();
                
                //boss开始朝向角色前进
                boss.SetTarget(controlledActor);
                LevelManager._IsLevelControlEnable = true;
                levelState = LEVEL_STATE.EXECUTE;
            })), false);
        })));
	}
	
	
	/// <summary>
	/// trigger is null when no area has that id.
	/// </summary>
	private bool GetAreaAttackTrigger(int index, out BossAreaAttackTrigger trigger)
	{
		trigger = null;
		return areaSet.TryGetValue(index, out trigger);
	}

	#endregion
	
	/// <summary>
	/// A non-boss actor from a callout leaves calloutList, and the remaining count becomes the new
	/// maximum, so CanCallout turns true once the last callout monster dies. Every actor, the boss
	/// included, still goes on to base.KillEnemy.
	/// </summary>
	public override void KillEnemy(Actor ac)
	{
		if (null != ac)
		{
			if (ac.IsWorldBoss() == false)
			{
				if (calloutList.Contains(ac))
				{
					calloutList.Remove(ac);
					currentCalloutMaxCount = calloutList.Count;	
				}
			}
		}
		
		base.KillEnemy(ac);
			
	}
	
	/// <summary>
	/// Returns false only for a null object. Otherwise it returns true, with index set to the key
	/// of the first trigger whose IsInArea accepts the object, or to 1 if none does.
	/// </summary>
	public bool GetObjectCurrentArea(ObjectInstance objectInstance, out int index)
	{
		index = 1;
		
		if (null == objectInstance)
		{
			return false;
		}
		
		Vector3 position = objectInstance.GetPosition();
		foreach (KeyValuePair<int, BossAreaAttackTrigger> kvp in areaSet)
		{
			if (kvp.Value.IsInArea(objectInstance))
			{
				index = kvp.Key;
				break;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Picks one stored point at random from the area the object is in (area 1 when the object is
	/// null or outside every area). It offsets that point by the area root and drops it onto
	/// walkable ground within 10 units.
	/// </summary>
	public override Vector3 GetRandomPositionFromObject (ObjectInstance obj)
	{
        int currentIndex = 1;

		if (null != obj)
		{
        	GetObjectCurrentArea(obj, out currentIndex);
		}
		
        BossAreaPoint[] pointList = bossAreaPoint.GetData(currentIndex);
        int randomIndex = Random.Range(0, pointList.Length); 
        Vector3 position = new Vector3(pointList[randomIndex].x, 0.0f, pointList[randomIndex].z);
        position += areaRoot.transform.position;
        UnityUtils.SampleTerrainPosition(ref position, Constant._NavLayerBit_Walkable, 10.0f);

        // z is capped at 0: a sampled z of 3.2 becomes 0, while -4 stays as it is.
        if (position.z > 0.0f)
        {
            position.z = 0.0f;
        }

        return position;
	}
	
	/// <summary>
	/// Each change is sent to the UI as the new running total.
	/// </summary>
	public void AddScore(int val)
	{
        currentScore += val;
		InterfaceManager.DispatchEvent("Refresh.Score", HashParameters.Build("value", currentScore));
	}
	
	// Gets this is the total score for this battle.
	public int GetTotalScore()
	{
		// Score from timer + play score.
		return Mathf.FloorToInt(GetTotalTime()) + currentScore;
	}
	
	/// <summary>
	/// True when no callout monsters are pending or alive. Callout sets this count before its
	/// preload finishes.
	/// </summary>
	public bool CanCallout()
	{
		// If there is no calls.
		return 0 == currentCalloutMaxCount;
	}
	
	/// <summary>
	/// The first call's stringId fixes calloutArray for the rest of the battle, and later ids are
	/// not read. Each call picks one combination at random, preloads its actors and spawns them
	/// once the preload reports back.
	/// </summary>
	public void Callout(string stringId)
	{
		// Actually writing of callout ID combinations to be derived?
		if (null == calloutArray)
		{
			BossCalloutDataList calloutData = DataManager._Get.GetBossCalloutList(stringId);
			if (null != calloutData.calloutIdList)
			{
				calloutArray = calloutData.calloutIdList.ToArray();
			}
			else
			{
				Debug.LogError("BossCalloutDataList is null. Id is " + stringId);
				return;
			}
		}
		
		// Sending a random call.
		int dataIndex = Random.Range(0, calloutArray.Length);
		uint calloutId = calloutArray[dataIndex];
		
		// Callout of data.
		BossCalloutAcList calloutAclist = DataManager._Get.GetBossCalloutActorList(calloutId);
		// A combination with no actor list spawns nothing and leaves the current count unchanged.
		if(null !=calloutAclist.acIdList)
		{
			List<uint> actorId = calloutAclist.acIdList;
			
			// Pre-load callout monster.
			List<string> preload = new List<string>();
			// Set before the preload, so CanCallout already returns false while the wave is still
			// loading.
			currentCalloutMaxCount = calloutAclist.count;
		   
			for ( int i=0 ; i < calloutAclist.count ; i++ )
			{
				// Pre-load data.
				preload.AddRange(DataManager._Get.GetActorPreloadList(actorId[i])); 
			}
		
			// The callback counts the wave, then spawns each actor at a random point in the
			// player's area, facing the player.
			ObjectManager._Get.Preload(preload, delegate(bool result) {

				// The number of waves.
				calloutWave++;
				
				for ( int i=0 ; i < calloutAclist.count ; i++ )
				{					
					ActorData actorData = DataManager._Get.GetActorData(actorId[i]);
	        		MonsterDataBase monsterData = new MonsterDataBase();
	        		monsterData._ID = actorId[i];
		            Vector3 position = GetRandomPositionFromObject(controlledActor);
                    SetBornFx(position);
					Actor actor = CreateActor(actorData.RolePID, position, Quaternion.LookRotation(controlledActor.GetPosition() - position), 
		            	enemyRootNode, Constant._Tag_Monster, Constant._LayerBit_Enemy);
		            PropertyComponent property = UnityUtils.AddComponent<PropertyComponent>(actor._CachedGameObject);
		            Formula.InitActorProperty(ref property, monsterData);
		            
                    property.Init(actor);
                    // Endless scaling by bossRound is applied after property.Init, on top of the
                    // base stats for this monster id.
                    Formula.ApplyEndlessProperty(ref property, this.bossRound);
                    
                    actor.Init(monsterData);  
		            actor.RotateToTarget(controlledActor._CachedGameObject);
					
					enemyActors.Add(actor);
					
					// Record a monster was called out.
					calloutList.Add(actor);
				}
			});
		}
	}
	
	// Z style authoring ID management. 
    public void CreateGimmick(string id)
    {
		// To determine whether to create.
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		
        // To determine whether the data.
		int dataId = GeneralUtils.ToInt(id);
		GimmickData gimmickData = DataManager._Get.GetGimmickData(dataId);
		
		// The number of populate first.
		int gimmickCount = Random.Range(1, gimmickMaxCount);
		// Random.Range with ints excludes the upper bound, so with gimmickMaxCount at 5 this
		// spawns 1 to 4 gimmicks.
		for (int i = 0 ; i < gimmickCount ; ++i)
		{
			Gimmick gimmick = UnityUtils.AddComponentAsChild<Gimmick>("_Gimmick_" + dataId, this.efxRootNode.gameObject, false);
			gimmick.SetPosition(GetRandomPositionFromObject(controlledActor));
			gimmick.Init(gimmickData, bossRound);
			// When a gimmick finishes, it is removed from gimmickList and its object is destroyed
			// immediately.
			gimmick.Play(delegate(Gimmick target) {
				if (null != target)
				{
					if (gimmickList.Contains(target))
					{
						gimmickList.Remove(target);	
					}
					
					UnityUtils.DestroyImmediate(target._CachedGameObject);
                }
            });
			
			gimmickList.Add(gimmick);
		}
    }
	
	/// <summary>
	/// Resolves the attack data to an area group and picks one area list from it at random. It then
	/// starts an attack on each listed area whose trigger exists and is idle.
	/// </summary>
	public void WideAttack(string id)
	{
		// To determine whether to inject.
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		
		// To determine whether the attack.
		int attackId = GeneralUtils.ToInt(id);
		BossAreaAttackData attackData = DataManager._Get.GetBossAreaAttackData(attackId);
		
		// List of to determine whether to acquire a region.
		BossAreaGroup areaListDataId = DataManager._Get.GetBossAreaGroup(attackData.areaListId);
		// A group with no entries or no id list does nothing.
		if (areaListDataId.num > 0 && null != areaListDataId.areaListId)
		{
			// EFX data.
			FxData efxDataBase = DataManager._Get.GetFxData(attackData.areaEfxId);
            // Selected at random from a list of areas.
			int areaIndex = Random.Range(0, areaListDataId.num);
			int areaDataId = areaListDataId.areaListId[areaIndex];
			// Data area.
			BossAreaList areaDataList = DataManager._Get.GetBossAreaList(areaDataId);
			// Whether the delay.
			bool isDelaying = areaDataList.deltaTime > 0.0f;
			// Accumulate delay.
			float timeMisssingRatio = 0.0f;
			
			// The delay grows only for areas actually started. With deltaTime 0.2 and three idle
			// areas, the delays are 0.2, 0.4 and 0.6; a busy area or a failed particle adds
			// nothing.
			for (int j = 0 ; j < areaDataList.num ; ++j)
			{
				int areaId = areaDataList.areaId[j];
				
				// To get the area trigger.
				BossAreaAttackTrigger trigger = null;
				if (GetAreaAttackTrigger(areaId, out trigger))
				{
					// Whether the attack zone has been active.
					if (!trigger.isPlaying)
					{
						// Particle instance.
						ParticleInstance attackEfx = null;
                        if (ObjectManager._Get.CreateObjectInstance<ParticleInstance>(efxDataBase.assetBundleName, efxDataBase.assetName, out attackEfx))
						{
							// Calculate the delay.
							if (isDelaying)
							{
								timeMisssingRatio += areaDataList.deltaTime;
							}

							HitData hitData = DataManager._Get.GetHitData(attackData.hitData);
							
							// Activate this area.
							trigger.Play(attackEfx, boss, controlledActor, hitData, attackData.lifeTime, timeMisssingRatio, attackData.delayTime);
						}
					}
				}
			}
		}
	}
}
