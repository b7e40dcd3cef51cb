/*
 * Runs a dungeon level made of consecutive areas. It builds a 1-based map of each area's music,
 * camera settings, monster group and scene markers from the level data, then enters area 1 and
 * spawns the party there. Killing enemies adds capped experience and coin, and clearing an area's
 * enemies reveals its end point. That end point's trigger fades the screen, advances currentIndex
 * and calls EnterArea, which resets markers, camera and enemies. The level only runs once
 * CheckGuide or a guide step end sets the EXECUTE state, so normal play and the tutorial callbacks
 * share levelStarted, Time.timeScale and the input lock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Context.Item;
using Game.Context.Friend;


public class DungeonController : LevelController, IGuideObject
{
    /// <summary>
    /// Everything the controller needs for one area, gathered once in Create from the level's
    /// AreaData and the scene, and looked up later by its 1-based key in areaInfoMap.
    /// </summary>
    protected class AreaInfo : Base
    {
        public int index; // the area index...

        //
        // Music...
        //
        public AudioClip clip;

        //
        // Game object in the scene...
        //
        public GameObject areaRoot;
        public GameObject startPoint;
        /// <summary>
        /// A null end point marks the final area: IsLastestArea relies on this, and Create only
        /// logs a missing end point for areas before the last.
        /// </summary>
        public GameObject endPoint;

        //
        // Data...
        //
        public MonsterData monsterData;
        /// <summary>
        /// Supplies the area name used to find areaRoot, as well as the camera mode, boundary,
        /// field of view and framing that EnterArea applies.
        /// </summary>
        public CameraData cameraData;
    }

    /// <summary>
    /// Keys run from 1 to the number of areas (list index plus one), so they match currentIndex,
    /// which starts at 1; any other index yields null from GetAreaInfo.
    /// </summary>
    private Dictionary<int, AreaInfo> areaInfoMap = new Dictionary<int, AreaInfo>();
    /// <summary>
    /// Area the party is in now; only OnTransmitTrigger changes it after Init, by incrementing it
    /// just before entering the next area.
    /// </summary>
    private int currentIndex;
    private LevelData levelData;
    /// <summary>
    /// Stays false until the level enters EXECUTE; EnterArea re-enables level control only when it
    /// is true, so entering area 1 during Create leaves control off until the start sequence or
    /// guide finishes.
    /// </summary>
    private bool levelStarted;
    /// <summary>
    /// At most one assistant exists: CreateAssistantPlayer refuses while this is set, and
    /// KillPlayer clears it when that actor dies.
    /// </summary>
    private Actor assistantActor;
    private LevelLootData levelLootData;
    
    /// <summary>
    /// Experience and coin earned so far in this run; KillEnemy keeps both between 0 and the
    /// level's loot totals, and they are reported in the level end event.
    /// </summary>
    public int currentExp;
    public int currentMoney;
    public int currentCrystal;

    public override void Init()
    {
        base.Init();
        // Control stays off through loading; it is switched on again in Create (tutorial),
        // CheckGuide or a guide step end.
        LevelManager._IsLevelControlEnable = false;
        // Areas are keyed from 1, so the run always begins in the first area's entry.
        currentIndex = 1;

        levelLootData = TSingleton<DataManager>._Get.GetLevelLootData(LevelManager._CurrentId);
        currentExp = 0;
        currentMoney = 0;
        currentCrystal = 0;

        // Create reads levelData.areaData, so this must be assigned before the level's objects are
        // created.
        levelData = TSingleton<DataManager>._Get.GetLevelData(LevelManager._CurrentId);
        GeneralUtils.Assert(!string.IsNullOrEmpty(levelData.bundleName), "Level bundle name is empty with id:" + LevelManager._CurrentId);
        GeneralUtils.Assert(!string.IsNullOrEmpty(levelData.nameIndex), "Level name index is empty with id:" + LevelManager._CurrentId);
        LoadLevel(levelData.bundleName, levelData.nameIndex);
    }

    protected override List<string> GetPreloadList()
    {
        // Entries are appended in order, with no check for duplicates: heroes of the battle team,
        // the level's monsters, the summon friend's latest actor, then one fixed skill asset.
        List<string> preloadList = new List<string>();

        Team battleTeam = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;
        for (int i = 0; i < battleTeam.Count; ++i)
        {
            // A member id of zero or less is treated as an empty team slot and skipped.
            if (battleTeam.GetTeamMember(i) > 0)
            {
                HeroDataBase hero = GlobalMonoSingleton<FriendManager>._Get.GetMyCharacterData(battleTeam.GetTeamMember(i));
                preloadList.AddRange(TSingleton<DataManager>._Get.GetActorPreloadList(hero._ActorData.RolePID));
            }
        }

        ActorData[] monsters = TSingleton<DataManager>._Get.GetMonsterDataFromLevel(LevelManager._CurrentId);
        if (monsters != null && monsters.Length > 0)
        {
            for (int i = 0; i < monsters.Length; ++i)
            {
                preloadList.AddRange(TSingleton<DataManager>._Get.GetActorPreloadList(monsters[i].RolePID));
            }
        }

        if (TSingleton<CoreContext>._Get._SummonFriendData != null)
        {
            preloadList.AddRange(TSingleton<DataManager>._Get.GetActorPreloadList(TSingleton<CoreContext>._Get._SummonFriendData._LatestActorID));
        }

        preloadList.Add("Act_KongMing_Skill_2_1");
        return preloadList;
    }

    protected override void Create()
    {
        // Each AreaData entry becomes one AreaInfo; missing scene objects are logged but still
        // stored as null, so later code must tolerate null markers.
        for (int i = 0; i < levelData.areaData.Count; ++i)
        {
            AreaData areaData = levelData.areaData[i];

            AreaInfo info = new AreaInfo();
            
            AudioData audio = TSingleton<DataManager>._Get.GetAudioData(areaData.bgmData);
            // The clip path is the background music folder plus the asset name from the audio
            // table.
            info.clip = UnityUtils.Load<AudioClip>("Audio/BackMusic/" + audio.assetName);

            info.cameraData = TSingleton<DataManager>._Get.GetCameraData(areaData.cameraData);

            info.monsterData = TSingleton<DataManager>._Get.GetMonsterData(areaData.monsterGroupId);

            //
            // Get the game objects in the scene...
            //
            info.areaRoot = GameObject.Find(info.cameraData.AreaName);
            if (null == info.areaRoot)
            {
                Debug.LogError("Can NOT find AreaRoot named:" + info.cameraData.AreaName);
            }

            info.startPoint = GameObject.Find(areaData.startPointName);
            if (null == info.startPoint)
            {
                Debug.LogError("Can NOT find StartPoint named:" + areaData.startPointName);
            }

            info.endPoint = GameObject.Find(areaData.endPointName);
            // The last area has no end point by design, so a missing one is only an error for
            // earlier areas.
            if (null == info.endPoint && i < (levelData.areaData.Count - 1))
            {
                Debug.LogError("Can NOT find EndPoint named:" + areaData.endPointName);
            }

            // Convert the 0-based list position to the 1-based area key; e.g. the third AreaData
            // entry (i = 2) is stored under key 3.
            int key = i + 1;
            if (!areaInfoMap.ContainsKey(key))
            {
                areaInfoMap.Add(key, info);
            }
        }

        // Entering area 1 here sets up markers, camera, music and enemies; the players do not
        // exist yet, so they are placed at the same start point directly by the CreatePlayers call
        // below.
        EnterArea(currentIndex);
        AreaInfo entity = GetAreaInfo(currentIndex);

        CreatePlayers(entity.startPoint.transform.position, entity.startPoint.transform.rotation);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.SetTarget(controlledActor._CachedTransform);

        CreateDestinationEfx();
        CreateAttackTargetEfx();

        //
        // Tutorial...
        //
        if (TSingleton<CoreContext>._Get.IsTutorialPlaying(TUTORIAL_ID.BASE_FIGHT))
        {
            StartTimeCount();
            this.levelState = LEVEL_STATE.EXECUTE;
            this.levelStarted = true;
            LevelManager._IsLevelControlEnable = true;

            Time.timeScale = 0.0f;
            LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
            levelInterface.ActiveSkillButton(0, false);
            levelInterface.summonButton._CachedGameObject.SetActive(false);
            levelInterface.ActiveAutoButton(false);

            GlobalConfigs._GamePlayMode = GAME_PLAY_MODE.TUTORIAL;
            GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
            guide.Show(true);
            guide.ShowGuide(this, TUTORIAL_ID.BASE_FIGHT, 0);
        }
        else
        {
            // Outside that tutorial, the start animation runs first and CheckGuide is called when
            // it completes, which either hands over to a guide or starts the level.
            InterfaceManager.DispatchEvent("Activate.Start", HashParameters.Build("onComplete", new Action(() =>
            {
                CheckGuide();
            })));
        }
    }

    protected override void DoUpdate()
    {
        if (null == this.controlledActor)
        {
            return;
        }

        // Death is checked before clearing, so if both happen in the same update the level fails.
        if (controlledActor.IsDead())
        {
            this.levelState = LEVEL_STATE.FAILED;
            return;
        }

        if (IsLevelClear())
        {
            this.levelState = LEVEL_STATE.SUCCEED;
            return;
        }
    }

    protected override void DoSucceed()
    {
        LevelManager._IsLevelControlEnable = false;
        SetTargetFx(null);
        SetTargetEnemy(null);

        AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Win");
        GlobalMonoSingleton<AudioManager>._Get.StopBGM();
        NGUITools.PlaySound(clip);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.ZoomIn();

        // The tutorial level does not report its end here; DoGuideStepEnd sends the same event
        // when the BASE_FIGHT_END step finishes.
        if (Constant._TutorialLevelId != LevelManager._CurrentId)
        {
            DispatchEndEvent();
        }
    }

    /// <summary>
    /// Reports a cleared level with the experience and coin collected in this run; shared by
    /// DoSucceed and the tutorial's final guide step.
    /// </summary>
    private void DispatchEndEvent()
    {
        InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build(
            "levelId", LevelManager._CurrentId,
            "endReason", LEVEL_END_REASON.LEVEL_CLEAR,
            "gainExp", currentExp,
            "gainCoin", currentMoney));
    }

    /// <summary>
    /// Mirrors DoSucceed with the lose sound and a failed end reason; the experience and coin
    /// collected so far are still reported.
    /// </summary>
    protected override void DoFailed()
    {
        LevelManager._IsLevelControlEnable = false;
        SetTargetFx(null);
        SetTargetEnemy(null);

        AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_Lose");
        GlobalMonoSingleton<AudioManager>._Get.StopBGM();
        NGUITools.PlaySound(clip);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.ZoomIn();

        InterfaceManager.DispatchEvent("Activate.LevelEnd", HashParameters.Build(
            "levelId", LevelManager._CurrentId,
            "endReason", LEVEL_END_REASON.LEVEL_FAILED,
            "gainExp", currentExp,
            "gainCoin", currentMoney));
    }

    public override void UseDedicatedActor(int actor)
    {
        base.UseDedicatedActor(actor);

        // The level is worked out from the actor's stored experience plus what this run has
        // earned; e.g. 900 stored plus 200 earned looks up the level for 1100.
        uint exp = ((uint)currentExp) + controlledActor._ActorData._Exp;
        int level = TSingleton<DataManager>._Get.GetLevelFromExp(controlledActor._ActorData._ActorData.RoleExpID, (int)exp);
        // Properties are rebuilt and the UI refreshed only when that level differs from the
        // actor's current one, so switching to an actor at the right level costs nothing.
        if (level != controlledActor._PropertyComponent._Level)
        {
            PropertyComponent property = controlledActor._PropertyComponent;
            Formula.InitActorProperty(ref property, controlledActor._ActorData, (uint)level);
            InterfaceManager.DispatchEvent("Refresh.MainActor", HashParameters.Build("main", controlledActor));
        }
    }

    public override void KillEnemy(Actor ac)
    {
        if (null != ac)
        {
            // Killing a boss tops both counters up to the level's full loot amounts; e.g. with 300
            // loot exp and 120 already earned it adds 180, and it adds nothing if the total is
            // already reached.
            if (ac.IsBoss())
            {
                int exp = ((int)levelLootData.exp) - currentExp;
                if (exp <= 0)
                {
                    exp = 0;
                }
                currentExp += exp;

                int money = ((int)levelLootData.money) - currentMoney;
                if (money <= 0)
                {
                    money = 0;
                }
                currentMoney += money;

                // The boss kill ends the fight for the rest of the group; base.KillEnemy is called
                // only in the normal-enemy branch.
                KillAllEnemy();
            }
            else
            {
                // Each normal kill gives a thirtieth of the loot by integer division, capped at
                // the total; e.g. 300 loot exp gives 10 per kill and reaches the cap after 30
                // kills, while 20 loot exp gives 0 per kill.
                currentExp += (((int)levelLootData.exp) / 30);
                currentExp = Mathf.Clamp(currentExp, 0, (int)levelLootData.exp);

                // At level 30 no level-up check is made; below it the earned exp plus stored exp
                // is compared against the current level's maximum.
                if (controlledActor._PropertyComponent._Level != 30)
                {
                    int maxExp = TSingleton<DataManager>._Get.GetMaxExpByLevel(controlledActor._ActorData._ActorData.RoleExpID, controlledActor._PropertyComponent._Level);
                    uint tempExp = ((uint)currentExp) + controlledActor._ActorData._Exp;
                    // Only one LevelUp happens per kill, however far the total exceeds the
                    // maximum.
                    if (tempExp > maxExp)
                    {
                        controlledActor.LevelUp();
                        InterfaceManager.DispatchEvent("Refresh.MainActor", HashParameters.Build("main", controlledActor));
                    }
                }

                int money = ((int)levelLootData.money) / 30;
                currentMoney += money;
                // The clamp limits the run total, but the coin handed to the actor below is the
                // unclamped per-kill amount.
                currentMoney = Mathf.Clamp(currentMoney, 0, (int)levelLootData.money);
                if (money > 0)
                {
                    controlledActor.IncreaseCoin(money);
                }

                base.KillEnemy(ac);
            }

            // Called after boss and normal kills alike, so the end point shows as soon as the last
            // enemy of the area dies.
            RevealEndPoint();
        }
    }

    protected void RevealEndPoint()
    {
        // Nothing happens while enemies remain; the end point is activated once and its collider
        // enabled so the trigger added in EnterArea can fire.
        if (IsAllEnemyClear())
        {
            AreaInfo info = GetAreaInfo(currentIndex);
            if ((null != info.endPoint) && (!info.endPoint.activeSelf))
            {
                Collider collider = UnityUtils.GetComponent<Collider>(info.endPoint.transform);
                if (null != collider)
                {
                    collider.enabled = true;
                }
                info.endPoint.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The assistant's death also frees the assistant slot; every death goes to the base handler.
    /// </summary>
    public override void KillPlayer(Actor ac)
    {
        if (null != ac && ac == assistantActor)
        {
            assistantActor = null;
        }
        base.KillPlayer(ac);
    }

    public override void Destroy()
    {
        base.Destroy();

        // The check avoids fetching the guide interface just to unregister when it was never
        // loaded.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            var guide = InterfaceManager.GetInterface<GuideInterface>();
            guide.RemoveGuideListener(this);
        }
    }

    /// <summary>
    /// Returns null for any index not in the map, such as 0 or one past the last area; failures
    /// inside the lookup are logged and also give null.
    /// </summary>
    protected AreaInfo GetAreaInfo(int areaIndex)
    {
        AreaInfo info = null;
        try
        {
            areaInfoMap.TryGetValue(areaIndex, out info);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
        return info;
    }

    public override MonsterData GetCurrentMonsterGroup()
    {
        AreaInfo info = GetAreaInfo(currentIndex);
        // With no area for currentIndex the caller gets the default value of MonsterData rather
        // than an error.
        if (null == info) { return default(MonsterData); }
        return info.monsterData;
    }

    public override Actor GetAssistantPlayer()
    {
        return assistantActor;
    }

    public override bool CreateAssistantPlayer(PlayerData assistantData)
    {
        // Only one assistant may exist; while one is alive further requests return false and
        // create nothing.
        if (null != assistantActor)
        {
            return false;
        }

        Team team = assistantData._MyTeams._BattleTeam;
        HeroDataBase hero = null;
        // With a battle team the assistant is its first member; otherwise a hero is built from the
        // player's latest actor, with its experience set to the maximum for that actor's latest
        // level.
        if (null != team)
        {
            hero = assistantData._MyHeros.GetCharacter(team.GetTeamMember(0));
        }
        else
        {
            hero = new HeroDataBase();
            hero._Owner = assistantData;
            hero._ID = assistantData._LatestActorID;
            hero._Exp = (uint)TSingleton<DataManager>._Get.GetMaxExpByLevel(hero._ActorData.RoleExpID, ((int)assistantData._LatestActorLevel));
        }

        ActorData aiActorData = hero._ActorData;

        Actor me = controlledActor;

        //
        // Position...
        // 
        Vector3 position = new Vector3(-1.0f, 0.0f, -1.0f);
        // The fixed offset (-1, 0, -1) is rotated by the inverse of the leader's rotation and
        // added to the leader's position, the same placement EnterArea uses.
        position = Quaternion.Inverse(me._CachedTransform.rotation) * position;
        position += me.GetPosition();

        //
        // Born effect...
        // 
        SetBornFx(position);

        // 
        // Create assistant...
        // 
        assistantActor = CreateActor(aiActorData.RolePID, position, me._CachedTransform.rotation, playerRootNode, Constant._Tag_Assistant, Constant._LayerBit_Player);
        // Properties are computed from the hero and initialised before the actor itself is
        // initialised with the hero data.
        PropertyComponent property = UnityUtils.AddComponent<PropertyComponent>(assistantActor._CachedGameObject);
        Formula.InitActorProperty(ref property, hero);
        property.Init(assistantActor);
        assistantActor.Init(hero);

        // Added to the player-side list so it is handled alongside the party.
        mineActors.Add(assistantActor);
        return true;
    }

    public override bool GetNextTransmitPoint(ref Vector3 point)
    {
        AreaInfo info = GetAreaInfo(currentIndex);
        // A point is offered only when the area has an end point and RevealEndPoint has activated
        // it, i.e. after the area's enemies are cleared.
        if (null == info.endPoint)
        {
            return false;
        }

        if (!info.endPoint.activeSelf)
        {
            return false;
        }

        point = info.endPoint.transform.position;
        return true;
    }

    private bool IsLastestArea(int areaIndex)
    {
        AreaInfo info = GetAreaInfo(areaIndex);
        return IsLastestArea(info);
    }

    /// <summary>
    /// The last area is the one without an end point; an unknown index gives null here and
    /// therefore false.
    /// </summary>
    private bool IsLastestArea(AreaInfo info)
    {
        return (null != info) && (null == info.endPoint);
    }

    /// <summary>
    /// Success needs both the final area and no enemies left; clearing an earlier area only reveals
    /// its end point.
    /// </summary>
    public override bool IsLevelClear()
    {
        return IsLastestArea(this.currentIndex) && IsAllEnemyClear();
    }

    void OnTransmitTrigger(object obj)
    {
        // The payload is the area index given to the trigger in EnterArea; reaching the final
        // area's index does nothing.
        int triggerIndex = (int)obj;
        Debug.Log("# Transmit trigger, current area index:" + triggerIndex);
        if (IsLastestArea(triggerIndex))
        {
            return;
        }

        // Control is cut for the transition and restored in the fade-in callback, whether or not
        // levelStarted is set.
        LevelManager._IsLevelControlEnable = false;
        GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build(
            "effect", "ScreenFade",
            "fade", TextureFadeInOutScreenEffect.FadeType.FadeOut,
            "time", 1.0f,
            "onEffectEnd", new Action<object>((what) =>
            {
                if (null != controlledActor)
                {
                    // Navigation is turned off before EnterArea moves the actors to the new start
                    // point, and EnterArea turns it back on after placing them.
                    controlledActor.EnableNavMeshComponent(false);
                }
                if (null != assistantActor)
                {
                    assistantActor.EnableNavMeshComponent(false);
                }
                // The index is incremented before EnterArea runs, so the trigger it adds carries
                // the new area's index.
                EnterArea(++currentIndex);
            })));

        GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build(
            "effect", "ScreenFade",
            "fade", TextureFadeInOutScreenEffect.FadeType.FadeIn,
            "time", 1.0f,
            "onEffectEnd", new Action<object>((what) =>
            {
                LevelManager._IsLevelControlEnable = true;
            })));
    }

    /// <summary>
    /// Resets every area's start and end points, removing old triggers and disabling their
    /// colliders, so only the entered area's end point can fire. That end point gets a fresh
    /// trigger but stays hidden until RevealEndPoint reveals it.
    /// </summary>
    virtual protected void EnterArea(int areaIndex)
    {
        // An unknown index leaves the current area untouched.
        AreaInfo info = GetAreaInfo(areaIndex);
        if (null == info)
        {
            return;
        }

        // Every area, including the one being entered, is reset first, so a stale trigger from an
        // earlier area cannot fire again.
        foreach (AreaInfo entity in areaInfoMap.Values)
        {
            if (null != entity.startPoint)
            {
                ObjectTrigger trigger = entity.startPoint.GetComponent<ObjectTrigger>();
                UnityUtils.DestroyImmediate(trigger);

                Collider startCollider = UnityUtils.GetComponent<Collider>(entity.startPoint.transform);
                if (null != startCollider)
                {
                    startCollider.enabled = false;
                }
                entity.startPoint.SetActive(false);
            }

            if (null != entity.endPoint)
            {
                ObjectTrigger trigger = entity.endPoint.GetComponent<ObjectTrigger>();
                UnityUtils.DestroyImmediate(trigger);

                Collider endCollider = UnityUtils.GetComponent<Collider>(entity.endPoint.transform);
                if (null != endCollider)
                {
                    endCollider.enabled = false;
                }
                entity.endPoint.SetActive(false);
            }
        }

        // The start point is shown as a marker only; its collider stays off and no trigger is
        // added to it.
        if (null != info.startPoint)
        {
            Collider startCollider = UnityUtils.GetComponent<Collider>(info.startPoint.transform);
            if (null != startCollider)
            {
                startCollider.enabled = false;
            }
            info.startPoint.SetActive(true);
        }

        if (null != info.endPoint)
        {
            ObjectTrigger trigger = UnityUtils.AddComponent<ObjectTrigger>(info.endPoint);
            // The trigger reacts to the player tag; currentIndex equals areaIndex at both call
            // sites, because OnTransmitTrigger increments it before calling this.
            trigger.Init(TRIGGER_TYPE.TRANSMIT_POINT, Constant._Tag_Player, currentIndex, OnTransmitTrigger);
            // The end point stays hidden and inert until RevealEndPoint activates it after the
            // area's enemies are cleared.
            info.endPoint.SetActive(false);
        }

        GlobalMonoSingleton<AudioManager>._Get.PlayBGM(info.clip, true);

        // The camera is reinitialised for this area's mode, then reset and given the area's
        // boundary, field of view and framing, anchored at the area root's position.
        GlobalMonoSingleton<CameraManager>._Get.Init(info.cameraData.CAMERA_MODE);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.Reset();
        GlobalMonoSingleton<CameraManager>._Get.SetCameraBoundary(info.cameraData.x_min, info.cameraData.x_max, info.cameraData.z_min, info.cameraData.z_max);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.SetFov(info.cameraData.followFOV);
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.angel = info.cameraData.angel;
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.distance = info.cameraData.distance;
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.lookdir = info.cameraData.lookdir;
        GlobalMonoSingleton<CameraManager>._Get.currentGameCamera.AreaPos = info.areaRoot.transform.position;

        // On the first entry from Create the players do not exist yet; afterwards the leader is
        // moved to the new start point.
        if (null != controlledActor)
        {
            controlledActor.SetPosition(info.startPoint.transform.position);
            controlledActor.EnableNavMeshComponent(true);
        }

        if (null != assistantActor)
        {
            // The assistant is placed at the same rotated (-1, 0, -1) offset from the leader as in
            // CreateAssistantPlayer.
            Vector3 position = new Vector3(-1.0f, 0.0f, -1.0f);
            position = Quaternion.Inverse(this.controlledActor._CachedTransform.rotation) * position;
            position += this.controlledActor.GetPosition();
            assistantActor.SetPosition(position);
            assistantActor.EnableNavMeshComponent(true);
        }

        // The previous area's enemies are removed before this area's group is spawned.
        DestroyAllActor(enemyActors);
        MonsterData monsterGroup = info.monsterData;
        if (monsterGroup.Num > 0)
        {
            for (int i = 0; i < monsterGroup.groupData.Count; ++i)
            {
                GroupData groupData = monsterGroup.groupData[i];
                Vector3 walkerOffset = info.areaRoot.transform.position;
                // Group coordinates are offsets from the area root in X and Z, with Y fixed at 0.
                Vector3 position = new Vector3(groupData.X, 0.0f, groupData.Z) + walkerOffset;
                MonsterDataBase data = new MonsterDataBase();
                data._ID = groupData.MID;
                // The tag depends on the monster's role type, so bosses get the boss tag and take
                // the boss branch in KillEnemy.
                string tag = (data._ActorData.RoleType == ACTOR_TYPE.BOSS) ? Constant._Tag_Boss : Constant._Tag_Monster;
                Actor act = CreateActor(groupData.MID, position, Quaternion.identity, enemyRootNode, tag, Constant._LayerBit_Enemy);

                PropertyComponent property = UnityUtils.AddComponent<PropertyComponent>(act._CachedGameObject);
                Formula.InitActorProperty(ref property, data);
                property.Init(act);

                // Each monster is turned by FaceAroundY degrees about the vertical axis after its
                // properties are set up.
                act._CachedTransform.Rotate(Vector3.up, groupData.FaceAroundY);
                act.Init(data);
                act.SetGroupID(groupData.Group);
                enemyActors.Add(act);
            }
        }

        // Only after the level has started; during the first entry from Create control stays off
        // until the start sequence finishes.
        if (levelStarted)
        {
            LevelManager._IsLevelControlEnable = true;
        }

        InterfaceManager.DispatchEvent("Refresh.LevelInfo", HashParameters.Build("areaIndex", areaIndex));
    }

    // IGuideObject
    public void CheckGuide()
    {
        // The next-dungeon and friend-dungeon tutorials advance the guide and leave starting the
        // level to a later guide step end; any other tutorial state closes the guide if shown and
        // starts the level at once.
        switch (TSingleton<CoreContext>._Get._TutorialId)
        {
            case TUTORIAL_ID.NEXT_DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowNextGuide(this);
                }
                break;

            case TUTORIAL_ID.FRIEND_DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowNextGuide(this);
                }
                break;

            default:
                {
                    if (InterfaceManager.IsInterfaceShown<GuideInterface>())
                    {
                        InterfaceManager.CloseInterface<GuideInterface>();
                    }

                    LevelManager._IsLevelControlEnable = true;
                    StartTimeCount();
                    this.levelState = LEVEL_STATE.EXECUTE;
                    this.levelStarted = true;
                }
                break;
        }
    }

    public void DoGuideStepStart(TutorialStep step)
    {
        // Called when a guide step begins; the action1 values for the base fight take priority,
        // and other steps are handled by action2.
        switch (step.action1)
        {
            case TUTORIAL_ACTION1.BASE_FIGHT_START:
                {
                    LockPlayerInput(true);
                }
                break;

            case TUTORIAL_ACTION1.BASE_FIGHT_END:
                {
                    LockPlayerInput(false);
                    Time.timeScale = 1f;
                }
                break;

            default:
                {
                    switch (step.action2)
                    {
                        case TUTORIAL_ACTION2.MOVE:
                            {
                                // Most steps freeze time and lock input so nothing happens until
                                // the player does what the guide shows.
                                Time.timeScale = 0.0f;
                                LockPlayerInput(true);
                                SetTargetFx(step.targetPoint);
                            }
                            break;

                        case TUTORIAL_ACTION2.ATTACK:
                            {
                                Time.timeScale = 0.0f;
                                LockPlayerInput(true);

                                Actor enemy = controlledActor.GetClosestActorWithinSight(0);
                                SetTargetFx(enemy.GetPosition());

                                //Show pointer...
                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                // The pointer here receives a viewport point (0 to 1 across the
                                // screen) for the nearest enemy, while the skill and auto steps
                                // pass a world position of a UI transform.
                                Vector3 targetScreenPoint = Camera.main.WorldToViewportPoint(enemy.GetPosition());
                                guide.ShowPointer(true, targetScreenPoint);
                            }
                            break;

                        case TUTORIAL_ACTION2.ATTACK_CHEST:
                            {
                                Time.timeScale = 0.0f;
                                LockPlayerInput(true);
                            }
                            break;

                        case TUTORIAL_ACTION2.SKILL:
                            {
                                Time.timeScale = 0.0f;
                                LockPlayerInput(true);

                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                SkillButton skillButton = levelInterface.ActiveSkillButton(0, true);

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.ShowPointer(false, skillButton._CachedTransform.position);
                            }
                            break;

                        case TUTORIAL_ACTION2.SWITCH_ACTOR:
                            {
                                Time.timeScale = 0.0f;
                                LockPlayerInput(true);
                            }
                            break;

                        case TUTORIAL_ACTION2.CLICK_AUTO_BUTTON:
                            {
                                Time.timeScale = 0.0f;

                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                Transform autoButton = UnityUtils.GetButtonTransfom(levelInterface._CachedGameObject, "ToggleAuto");

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.ShowPointer(false, autoButton.position);
                            }
                            break;

                        case TUTORIAL_ACTION2.INTRO_ASSISTANT_BUTTON:
                            {
                                // Intro steps keep time running because the timer coroutine uses
                                // scaled time and would not finish at a time scale of 0; the guide
                                // advances after 1.5 seconds unless the step ends sooner.
                                Time.timeScale = 1.0f;
                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                Transform aiButton = UnityUtils.GetButtonTransfom(levelInterface._CachedGameObject, "OnAssistant");

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.SetBubblePosition(aiButton.position);

                                StartCoroutine("TutorialTimeRoutine", 1.5f);
                            }
                            break;

                        case TUTORIAL_ACTION2.INTRO_SKILL_BUTTON:
                            {
                                Time.timeScale = 1.0f;
                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                SkillButton skillButton = levelInterface.ActiveSkillButton(0, true);

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.SetBubblePosition(skillButton._CachedTransform.position);

                                StartCoroutine("TutorialTimeRoutine", 1.5f);
                            }
                            break;

                        case TUTORIAL_ACTION2.POINTER_ASSISTANT_BUTTON:
                            {
                                Time.timeScale = 1.0f;
                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                Transform aiButton = UnityUtils.GetButtonTransfom(levelInterface._CachedGameObject, "OnAssistant");

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.ShowCircle(false, aiButton.position);
                            }
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Called when a guide step ends; it resumes time and carries out the shown action for the
    /// player, then schedules or performs the move to the next guide step.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action1)
        {
            case TUTORIAL_ACTION1.BASE_FIGHT_END:
                {
                    LockPlayerInput(false);
                    Time.timeScale = 1f;

                    // The tutorial level reports its result here, because DoSucceed skips the end
                    // event for that level.
                    DispatchEndEvent();
                }
                break;

            case TUTORIAL_ACTION1.NEXT_DUNGEON_END:
                {
                    Time.timeScale = 1f;

                    LevelManager._IsLevelControlEnable = true;
                    StartTimeCount();
                    this.levelState = LEVEL_STATE.EXECUTE;
                    this.levelStarted = true;

                    // The level starts for both guided dungeons, but completion is sent only for
                    // the next-dungeon tutorial.
                    if (TSingleton<CoreContext>._Get._TutorialId == TUTORIAL_ID.NEXT_DUNGEON)
                    {
                        TSingleton<CoreContext>._Get.SendTutorialCompleted();
                    }
                }
                break;

            default:
                {
                    switch (step.action2)
                    {
                        case TUTORIAL_ACTION2.MOVE:
                            {
                                Time.timeScale = 1.0f;
                                SetTargetFx(null);

                                // The player is moved to the step's target point, and the guide
                                // continues after the step's delay time.
                                HashParameters param = HashParameters.Build(
                                    "CMD", OBJECT_COMMAND.CMD_MOVE_TO,
                                    "Point", step.targetPoint);
                                controlledActor.DoCommand(ref param);
                                StartCoroutine("TutorialTimeRoutine", step.delayTime);
                            }
                            break;

                        case TUTORIAL_ACTION2.ATTACK:
                            {
                                Time.timeScale = 1f;

                                Actor enemy = controlledActor.GetClosestActorWithinSight(0);
                                controlledActor.SetTarget(enemy);

                                // The guide continues half a second after the targeted enemy dies.
                                StartCoroutine("ActorDeadRoutine", enemy);
                            }
                            break;

                        case TUTORIAL_ACTION2.ATTACK_CHEST:
                            {
                                Time.timeScale = 1f;
                            }
                            break;

                        case TUTORIAL_ACTION2.SKILL:
                            {
                                Time.timeScale = 1f;

                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                SkillButton skillButton = levelInterface.ActiveSkillButton(0, true);
                                UnityUtils.Call(skillButton._CachedGameObject, "OnUseSkill");

                                // The guide is advanced here only when the skill left the actor
                                // with an Actor target; otherwise no wait is started.
                                if (null != controlledActor._Target
                                    && controlledActor._Target is Actor)
                                {
                                    Actor enemy = controlledActor._Target as Actor;
                                    StartCoroutine("ActorDeadRoutine", enemy);
                                }
                            }
                            break;

                        case TUTORIAL_ACTION2.INTRO_ASSISTANT_BUTTON:
                            {
                                // Ending an intro step early cancels the pending timer started
                                // with that step, so the guide does not advance twice.
                                StopCoroutine("TutorialTimeRoutine");
                            }
                            break;

                        case TUTORIAL_ACTION2.INTRO_SKILL_BUTTON:
                            {
                                StopCoroutine("TutorialTimeRoutine");
                            }
                            break;

                        case TUTORIAL_ACTION2.CLICK_AUTO_BUTTON:
                            {
                                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();
                                AutoplayButton autoButton = levelInterface.ActiveAutoButton(true);
                                // Turns auto play on through the button's own handler, then moves
                                // straight to the next guide step.
                                UnityUtils.Call(autoButton._CachedGameObject, "ToggleAuto");

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                guide.ShowNextGuide();
                            }
                            break;

                        case TUTORIAL_ACTION2.START_DUNGEON:
                            {
                                LockPlayerInput(false);
                                Time.timeScale = 1f;

                                LevelManager._IsLevelControlEnable = true;
                                StartTimeCount();
                                this.levelState = LEVEL_STATE.EXECUTE;
                                this.levelStarted = true;

                                GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                                // After this step the level runs normally and the guide no longer
                                // blocks input.
                                guide.isModal = false;
                            }
                            break;
                    }
                }
                break;
        }
    }
    
    public void LockPlayerInput(bool isLock)
    {
        // The lock is global to the level manager; locking also halts the leader's current
        // navigation, while unlocking changes nothing else.
        LevelManager._LockInput = isLock;
        if (isLock && null != controlledActor)
        {
            controlledActor.StopNavMesh(false);
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so callers set Time.timeScale to 1 before starting this.
    /// </summary>
    private IEnumerator TutorialTimeRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
        guide.ShowNextGuide();
    }

    /// <summary>
    /// Polls once per frame until the actor dies; a null actor skips straight to the half-second
    /// pause before the next guide step.
    /// </summary>
    private IEnumerator ActorDeadRoutine(Actor actor)
    {
        if (null != actor)
        {
            while (!actor.IsDead())
            {
                yield return null;
            }
        }

        yield return new WaitForSeconds(0.5f);
        GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
        guide.ShowNextGuide();
    }
}
