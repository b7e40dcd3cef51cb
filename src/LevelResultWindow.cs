/*
 * Drives the end-of-battle screen. Translate stores the outcome values and republishes most of
 * them under LevelInterface. OnShowInterface hides the sub-windows and starts a timed routine: it
 * vibrates, stops music, plays a slide-in clear or failed banner, then sends the game-over
 * request. OnResultRequested handles the server reply by game mode. Normal levels update hero exp,
 * best clear time, level IDs and the reward list, while endless and boss modes hand off to a
 * summary event. OnExit fades the screen and returns to the lobby.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Game.Context;

public sealed class LevelResultWindow : InterfaceWindow
{
  public InterfaceWindow       levelClearWindow;
  public InterfaceWindow       levelFailedWindow;
  public LevelRewardWindow     levelRewardWindow;
  public UILabel               clearLabel;
  public UILabel               failedLabel;
  public UISpriteAnimationExSet successAnimationSet;
  /// <summary>
  /// These five values are filled by Translate and read later by the show routine and SendGameOver.
  /// </summary>
  LEVEL_END_REASON             levelEndReason;
  int                          rewardCoin;
  int                          rewardExp;
  int                          rewardScore;
  int                          seconds;

  void OnExit()
  {
    // The fade-out's end callback leaves the battle level and switches to the lobby interface.
    GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build(
      "effect"  , "ScreenFade",
      "fade"    , TextureFadeInOutScreenEffect.FadeType.FadeOut,
      "time"    , 1.0f,
      "onEffectEnd", new System.Action<object>(what => 
    {
      Game.Extension.TSingleton<CoreContext>._Get.ExitBattleLevel("LOBBY");
      InterfaceManager.ToggleInterface<LobbyInterface>();
    })));
    // A fade-in is registered right after the fade-out, and its end callback does nothing.
    GlobalMonoSingleton<ScreenEffectController>._Get.AddEffect(HashParameters.Build(
      "effect"  , "ScreenFade",
      "fade"    , TextureFadeInOutScreenEffect.FadeType.FadeIn,
      "time"    , 1.0f,
      "onEffectEnd", new System.Action<object>(what => {})));
  }

  public override void OnShowInterface()
  {
    base.OnShowInterface();
    // Sub-windows start hidden and the success animations are reset, so a window shown again
    // begins from a blank state.
    levelRewardWindow.Show(false);
    levelClearWindow.Show(false);
    levelFailedWindow.Show(false);
    successAnimationSet.ResetAnimations();
    StartCoroutine(ShowInterfaceRoutine());
  }

  public override void Translate(HashParameters parameters)
  {
    base.Translate(parameters);
    // Missing keys fall back to a clear with zero rewards and zero seconds.
    levelEndReason  = parameters.Get<LEVEL_END_REASON>("endReason", LEVEL_END_REASON.LEVEL_CLEAR);
    rewardCoin      = parameters.Get<int>("gainCoin",  0);
    rewardExp       = parameters.Get<int>("gainExp",   0);
    rewardScore     = parameters.Get<int>("gainScore", 0);
    seconds         = parameters.Get<int>("seconds",   0);
    // Four of the five values are registered for other interfaces. The exp value stays local and
    // only goes into SendGameOver.
    InterfaceManager.RegisterVariable<LevelInterface, LevelResultWindow>("endReason", levelEndReason);
    InterfaceManager.RegisterVariable<LevelInterface, LevelResultWindow>("gainCoin",  rewardCoin);
    InterfaceManager.RegisterVariable<LevelInterface, LevelResultWindow>("gainScore", rewardScore);
    InterfaceManager.RegisterVariable<LevelInterface, LevelResultWindow>("seconds",   seconds);
  }

  void ShowClearAnimation()
  {
    GameLayerInterface.SetLabelText(clearLabel, Localization.Localize("UI_BATTLE_DUNGEON_SUCCESS"));
    // The dungeon text is set first and then replaced for every mode other than DUNGEON.
    if (Game.Extension.TSingleton<CoreContext>._Get._GameMode != GAME_MODE.DUNGEON)
      GameLayerInterface.SetLabelText(clearLabel, Localization.Localize("UI_BATTLE_CHALLENGE_SUCCESS"));

    // The configure callback slides the banner from x=960 to 0 over 0.3 s after 0.1 s. The other
    // callback starts the success animations, and when they finish it slides the banner out to
    // x=-960 over 0.2 s.
    TweenMoveShowEffect effect = levelClearWindow.AddEffect<TweenMoveShowEffect>(true, obj => {
      successAnimationSet.StartAnimations();
      successAnimationSet._OnAnimationFinished = () => {
        levelClearWindow.AddEffect<TweenMoveShowEffect>(false, null, obj1 => {
          TweenMoveShowEffect tween = (TweenMoveShowEffect)obj1;
          tween._MoveFrom = Vector3.zero;
          tween._MoveTo = new  Vector3(-960f, 0, 0);
          tween._DelayTime = 0.1f;
          tween._LastTime = 0.2f;
          tween._EaseType = iTween.EaseType.easeOutQuad;
        });
      };
    }, obj1 => {
      TweenMoveShowEffect tween = (TweenMoveShowEffect)obj1;
      tween._MoveFrom = new Vector3(960f, 0, 0);
      tween._MoveTo = Vector3.zero;
      tween._LastTime = 0.3f;
      tween._DelayTime = 0.1f;
      tween._EaseType = iTween.EaseType.easeInQuad;
    });
  }

  void ShowFailedAnimation()
  {
    GameLayerInterface.SetLabelText(failedLabel, Localization.Localize("UI_BATTLE_DUNGEON_FAILED"));
    if (Game.Extension.TSingleton<CoreContext>._Get._GameMode != GAME_MODE.DUNGEON)
      GameLayerInterface.SetLabelText(failedLabel, Localization.Localize("UI_BATTLE_CHALLENGE_FAILED"));

    // Same slide-in as the clear banner, but with no success animations. The slide-out waits 1.0 s
    // so the failure text stays readable.
    TweenMoveShowEffect effect = levelFailedWindow.AddEffect<TweenMoveShowEffect>(true, obj => {
      levelFailedWindow.AddEffect<TweenMoveShowEffect>(false, null, obj1 => {
        TweenMoveShowEffect tween = (TweenMoveShowEffect)obj1;
        tween._MoveFrom = Vector3.zero;
        tween._MoveTo = new  Vector3(-960f, 0, 0);
        tween._DelayTime = 1.0f;
        tween._LastTime = 0.2f;
        tween._EaseType = iTween.EaseType.easeOutQuad;
      });
    }, obj1 => {
      TweenMoveShowEffect tween = (TweenMoveShowEffect)obj1;
      tween._MoveFrom = new Vector3(960f, 0, 0);
      tween._MoveTo = Vector3.zero;
      tween._LastTime = 0.3f;
      tween._DelayTime = 0.1f;
      tween._EaseType = iTween.EaseType.easeInQuad;
    });
  }

  void SendGameOver()
  {
    // Every mode sends the end reason, exp and silver, with OnResultRequested as the success
    // callback.
    HashParameters parameters = HashParameters.Build(
      "levelEndReason", levelEndReason,
      "gainExp",        rewardExp,
      "gainSilver",     rewardCoin,
      "onSuccess",      (System.Action<System.Collections.Hashtable>)OnResultRequested
    );
    // Endless mode also reports score and the round count read from LevelInterface, which defaults
    // to 0. Boss mode adds only the score.
    if (Game.Extension.TSingleton<CoreContext>._Get._GameMode == GAME_MODE.ENDLESS)
    {
      parameters.Add("gainScore", rewardScore);
      parameters.Add("endlessRound", InterfaceManager.RequestVariable<LevelInterface>("endlessRound", 0));
    }
    if (Game.Extension.TSingleton<CoreContext>._Get._GameMode == GAME_MODE.BOSS)
    {
      parameters.Add("gainScore", rewardScore);
    }
    Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendGameOver(parameters);
  }

  IEnumerator ShowInterfaceRoutine()
  {
    GlobalMonoSingleton<AppManager>._Get.Vibrate();
    GlobalMonoSingleton<AudioManager>._Get.StopBGM();
    // The banner appears 2 s after the window opens. The request is sent 4.5 s later, about 6.5 s
    // after opening.
    yield return new WaitForSeconds(2.0f);
    if (levelEndReason == LEVEL_END_REASON.LEVEL_CLEAR)
    {
      ShowClearAnimation();
    }
    else
    {
      ShowFailedAnimation();
    }
    yield return new WaitForSeconds(4.5f);
    SendGameOver();
  }

  void OnResultRequested(System.Collections.Hashtable message)
  {
    // DUNGEON and every other unlisted mode take the normal level path.
    switch (Game.Extension.TSingleton<CoreContext>._Get._GameMode)
    {
    case GAME_MODE.ENDLESS:   SetEndlessResult(message); break;
    case GAME_MODE.BOSS:      SetBossResult(message);    break;
    default:
      SetLevelResult(message);
      break;
    }
  }

  void SetLevelResult(System.Collections.Hashtable message)
  {
    // prepare variable for hero exp animation
    List<uint> prevExps = new List<uint>();
    // Hero slots are 1-based, hence i + 1. Empty slots are skipped, so the list can be shorter
    // than the team and its positions don't always match slot numbers.
    for (int i = 0; i < Constant._Max_TeamHerosCount; i++)
    {
      Game.Context.Item.HeroDataBase hero = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterDataBySlotIndex(i + 1);
      if (hero != null) prevExps.Add(hero._Exp);
    }
    // Captured before the new exp values are stored below, so the reward screen can animate from
    // the old values.
    InterfaceManager.RegisterVariable<LevelInterface, LevelResultWindow>("prevExps", prevExps);

    // check result
    Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
    Game.Extension.Utils.GeneralUtils.Assert(data != null);
    // calculate records
    Game.Context.Friend.UserData userData = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData;
    uint selectedDungeonID = (uint)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedLevel", 0u);
    // The best time is touched only for a cleared level whose ID is inside the records array.
    if ((levelEndReason == LEVEL_END_REASON.LEVEL_CLEAR) && (selectedDungeonID < userData._Records._DungeonRecords.Length))
    {
      // A missing UseTime defaults to 65535, the ushort maximum, which can never be below a stored
      // time, so the record stays. For example, a record of 120 with a UseTime of 95 is lowered to
      // 95.
      ushort useTime = HashParameters.Get<ushort>(data, "UseTime", 65535);
      if (useTime < userData._Records._DungeonRecords[selectedDungeonID]._UseTime)
      {
        userData._Records._DungeonRecords[selectedDungeonID]._UseTime = useTime;
      }
    }
    else
      Debug.Log("#Dungeon records array is not enough!");
    // save states
    Game.Extension.TSingleton<CoreContext>._Get._PrevLevelID = Game.Extension.TSingleton<CoreContext>._Get._CurrentLevelID;
    // PrevLevelID must be copied first because this line overwrites the current ID. A missing
    // MaxSceneID keeps the current value.
    Game.Extension.TSingleton<CoreContext>._Get._CurrentLevelID = HashParameters.Get<ushort>(data, "MaxSceneID", Game.Extension.TSingleton<CoreContext>._Get._CurrentLevelID);
    // save hero exp
    ArrayList ar = HashParameters.Get<ArrayList>(data, "HeroExp", null);
    if (ar != null)
    {
      // Entries that aren't tables or have a zero HeroUID are skipped. A missing CurExp writes 0.
      for (int i = 0; i < ar.Count; i++)
      {
        Hashtable ha = HashParameters.Get<Hashtable>(ar, i, null);
        if (ha == null) continue;
        uint uid = HashParameters.Get<uint>(ha, "HeroUID", 0u);
        if (uid == 0) continue;
        uint curExp = HashParameters.Get<uint>(ha, "CurExp", 0u);
        GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.SetCharacterExp(uid, curExp);
      }
    }
    // save reward data
    ArrayList rewards = HashParameters.Get<ArrayList>(data, "LootList", null);
    // A missing LootList is passed on as null.
    levelRewardWindow.SetRewardData(rewards);
  }

  void SetEndlessResult(System.Collections.Hashtable message)
  {
    // Endless and boss results both move on by dispatching Activate.Summary with no arguments.
    InterfaceManager.DispatchEvent("Activate.Summary", null);
  }

  void SetBossResult(System.Collections.Hashtable message)
  {
    InterfaceManager.DispatchEvent("Activate.Summary", null);
  }
}
