/*
 * Shows the end-of-level summary for dungeon, endless, world-boss and PVP play. On show it hides
 * all four sub-panels and tells the server the player left battle. Once that succeeds, it fills
 * the panel for the current game mode. PVP is not in that switch: it is filled through the
 * "Refresh.PVPSummary" event registered in BeforeStart. Most figures come from other interfaces
 * via InterfaceManager.RequestVariable and from the FriendManager user data. Button handlers exit
 * the level to the lobby with an event name telling the lobby what to do next, and the guide
 * methods let the tutorial point at and trigger these buttons.
 */
using Game.Context;
using Game.Context.DataCommunication;
using Game.Context.Friend;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelSummaryInterface : InterfacePage, IGuideObject
{
    /// <summary>
    /// The values index nextLevelButtons, so that array must be ordered retry, next stage, shop;
    /// RETRY's value 0 is also passed to ShowGuide as a step number.
    /// </summary>
    enum SUMMARY_BUTTONS
    {
        RETRY,
        NEXT_STAGE,
        SHOP
    }

    [Header("EndlessSummary")]
    public GameObject endlessObj;
    public UILabel historyScoreLabel;
    public UILabel roundLabel;
    public UILabel scoreLabel;
    public UILabel participateCountLabel;
    public UILabel endlessCoinLabel;

    [Header("PVESummary")]
    public GameObject PVEObj;
    public UILabel coinLabel;
    public UILabel failTipLabel;
    public UILabel timeLabel;
    public UILabel expBonusLabel;

    public UISprite expWarning;
    public UISprite failTipSprite;
    public UISprite newRecoredSprite;
    public GameObject[] nextLevelButtons;
    public LevelResultCharacterSlot[] characterSlots;
    public LevelResultPlayerRewardInfo[] rewardItems;

    [Header("PVPSummary")]
    public GameObject PVPObj;
    public UISprite prizeSprite;
    public UILabel curScore;
    public UILabel gainScore;
    public UILabel totalScore;
    public UILabel winCombo;

    [Header("BossSummary")]
    public GameObject bossObj;
    public UILabel bossTotalScoreLabel;
    public UILabel bossScoreLabel;
	public UILabel bossTimeLabel;
    public UILabel bossJoinCountLabel;

    /// <summary>
    /// One entry per team hero slot, written by SavePrevExp(int); slots are numbered from 1 but
    /// stored from index 0.
    /// </summary>
    uint[] prevExp = new uint[Constant._Max_TeamHerosCount];
    
    #region Inherited Members
    
    protected override void BeforeStart()
    {
        base.BeforeStart();

        // PVP results arrive through this event rather than through the game-mode switch in
        // OnShowInterface.
        RegisterEventHandler("Refresh.PVPSummary", new Action<HashParameters>(RefreshPVPSummary));
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface ();
        
        // All panels start hidden so only the one chosen later shows; if leaving battle never
        // succeeds, or the mode is not one of the three handled, none becomes visible.
        NGUITools.SetActiveSelf(PVEObj, false);
        NGUITools.SetActiveSelf(endlessObj, false);
        NGUITools.SetActiveSelf(PVPObj, false);
		NGUITools.SetActiveSelf(bossObj, false);

        // The panel is filled only inside the success callback, after the server has acknowledged
        // leaving the battle.
        DataCommunicationManager._Get.SendLeaveBattle(HashParameters.Build(
            "onSuccess", new Action<Hashtable>((Hashtable message) =>
        {
            switch (CoreContext._Get._GameMode)
            {
                case GAME_MODE.DUNGEON:
                    ShowPVESummary();
                    break;
                case GAME_MODE.ENDLESS:
                    ShowEndlessSummary();
                    break;
				case GAME_MODE.BOSS:
					ShowBossSummary();
					break;
            }
        })));
    }
    
    public override void OnHideInterface()
    {
		// Stopping by name only affects a coroutine started by name, which is why ShowPVESummary
		// starts UpdateRoutine with the string form.
		StopCoroutine("UpdateRoutine");
        base.OnHideInterface();
        
        // The listener is removed only when the guide interface is already loaded, so hiding this
        // page does not require it.
        if (InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
            guideInterface.RemoveGuideListener(this);
        }
    }

    #endregion

    /// <summary>
    /// Passes 1-based slot numbers 1..Max to the private overload, which stores each into prevExp
    /// at slot - 1.
    /// </summary>
    public void SavePrevExp()
    {
        for (int i = 0; i < Constant._Max_TeamHerosCount; ++i)
        {
            SavePrevExp(i + 1);
        }
    }

    #region Endless Summary
    
    void ShowEndlessSummary()
    {
        NGUITools.SetActiveSelf(endlessObj, true);

        var userData = GlobalMonoSingleton<FriendManager>._Get.userData;
        // RequestVariable returns an object; the (int) cast unboxes it and throws unless the
        // stored value is a boxed int.
        int score = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainScore");
        int coin = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainCoin");
        int round = (int)InterfaceManager.RequestVariable<LevelInterface>("endlessRound");

        // The "#,###0" pattern groups thousands and always prints at least one digit: 1234567
        // gives "1,234,567" and 0 gives "0".
        GameLayerInterface.SetLabelText(historyScoreLabel, string.Format("{0:#,###0}", userData.GetMoney(MONEY_TYPE.MT_SURVIVE)));
        GameLayerInterface.SetLabelText(roundLabel, round.ToString());
        GameLayerInterface.SetLabelText(scoreLabel, string.Format("{0:#,###0}", score));
        // Index 0 of _JionRNum is the endless join count; ShowBossSummary reads index 1.
        GameLayerInterface.SetLabelText(participateCountLabel, userData._Records._JionRNum[0].ToString());
        GameLayerInterface.SetLabelText(endlessCoinLabel, string.Format("{0:#,###0}", coin));
    }

    #endregion

	#region World boss Summary
	
	void ShowBossSummary()
	{
		NGUITools.SetActiveSelf(bossObj, true);
		
		var userData = GlobalMonoSingleton<FriendManager>._Get.userData;
		int score = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainScore");
		int seconds = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("seconds", 0);

		GameLayerInterface.SetLabelText(bossScoreLabel, string.Format("{0:#,###0}", score));
		GameLayerInterface.SetLabelText(bossTotalScoreLabel, string.Format("{0:#,###0}", userData.GetMoney(MONEY_TYPE.MT_WORLDBOSS)));
        GameLayerInterface.SetLabelText(bossJoinCountLabel, userData._Records._JionRNum[1].ToString());
		// TimeSpan.Minutes is only the minutes component, so longer times wrap: 3725 seconds is 1h
		// 2m 5s and shows "02:05".
		var t = TimeSpan.FromSeconds(seconds);
		GameLayerInterface.SetLabelText(bossTimeLabel, string.Format("{0:D2}:{1:D2}",t.Minutes,t.Seconds));
	}
	
	#endregion

    #region PVP Summary

    /// <summary>
    /// Returns to the lobby with Command.Lobby, passing the current enemy data under "character".
    /// </summary>
    void OnEnterCounterpart()
    {
        var enemyData = GlobalMonoSingleton<FriendManager>._Get.enemyData;

        CoreContext._Get.ExitLevel(HashParameters.Build(
            "state", "LOBBY",
            "eventName", "Command.Lobby",
            "eventParam", HashParameters.Build(
                "character", enemyData)));
    }

    /// <summary>
    /// Returns to the lobby with Command.PVPAgain and the one-shot items for the current game mode.
    /// </summary>
    void OnRefight()
    {
        var gameMode = CoreContext._Get._GameMode;

        CoreContext._Get.ExitLevel(HashParameters.Build(
            "state", "LOBBY",
            "eventName", "Command.PVPAgain",
            "oneShotItems", CoreContext._Get.GetNormalOneShotItems(gameMode)));
    }

    void RefreshPVPSummary(HashParameters parameters)
    {
        NGUITools.SetActiveSelf(PVPObj, true);

		var score = parameters.Get<int>("curScore");
        var gain = parameters.Get<int>("gainScore");
        var mode = parameters.Get<PVP_MODE>("mode");

        var userData = GlobalMonoSingleton<FriendManager>._Get.userData;

        // Unlike the PVE path, the end reason is read from this interface's own "endReason"
        // variable; it is unboxed as int before the enum cast.
        var levelStatus = (LEVEL_END_REASON)(int)InterfaceManager.RequestVariable<LevelSummaryInterface>("endReason");
        // Any outcome other than LEVEL_CLEAR uses the "shibai" sprite.
        prizeSprite.spriteName = (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR ? "shengli" : "shibai");

        GameLayerInterface.SetLabelText(curScore, string.Format("{0:#,###0}", (int)score));
        GameLayerInterface.SetLabelText(gainScore, string.Format("{0:#,###0}", (int)gain));
		// The total is computed here rather than received: curScore 1200 and gainScore 35 show
		// "1,235".
		GameLayerInterface.SetLabelText(totalScore, string.Format("{0:#,###0}", (int)score + (int)gain));
        // The win-streak counter depends on the PVP mode: _PNCWNum for NEWPLAYER, _PMCWNum for
        // every other mode.
        GameLayerInterface.SetLabelText(winCombo, mode == PVP_MODE.NEWPLAYER ?
            userData._Records._PNCWNum.ToString() : userData._Records._PMCWNum.ToString());
    }

    #endregion

    void ShowPVESummary()
    {
        NGUITools.SetActiveSelf(PVEObj, true);

        // The lobby's selected dungeon, with 0u as the second argument, is used both as an index
        // into the dungeon records and later compared with the low byte of the current level ID.
        var dungeonID = (uint)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedLevel", 0u);
        int index = (int)dungeonID;

        var friend = GlobalMonoSingleton<FriendManager>._Get;

        // ushort.MaxValue marks "no recorded time"; it remains when the index is past the records
        // or when the record itself stores that value, and then "--" is shown.
        ushort seconds = ushort.MaxValue;
        
        if (index < friend.userData._Records._DungeonRecords.Length)
        {
            seconds = friend.userData._Records._DungeonRecords[index]._UseTime;
        }

        if(seconds == ushort.MaxValue)
        {
            GameLayerInterface.SetLabelText(timeLabel, "--");
        }
        else
        {
			var t = TimeSpan.FromSeconds(seconds);
			GameLayerInterface.SetLabelText(timeLabel, string.Format("{0:D2}:{1:D2}",t.Minutes,t.Seconds));
        }

        // A positive bonus of 20 shows "20%"; zero or less always shows "0%".
        if (friend.userData._ExpSolution._ExpBonus > 0)
        {
            GameLayerInterface.SetLabelText(expBonusLabel, string.Format("{0}%", friend.userData._ExpSolution._ExpBonus));
        }
        else
        {
            GameLayerInterface.SetLabelText(expBonusLabel, "0%");
        }

        // The list is indexed by slot position, so it needs an entry for every filled team slot;
        // if the variable is not a List<uint>, "as" yields null and the first filled slot throws.
        var exps = InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("prevExps") as List<uint>;

        for (int i = 0; i < characterSlots.Length; ++i )
        {
            // Each slot is cleared first, so empty team positions do not keep data from an earlier
            // showing.
            characterSlots[i].Set(0, 0);
            
            // A member ID of 0 means the team position is empty.
            uint heroDatabaseID = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMember(i);
            if (heroDatabaseID > 0)
            {
                characterSlots[i].Set(heroDatabaseID, exps[i]);
            }
        }

        var rewards = (List<LevelResultRewardData>)InterfaceManager.RequestVariable<LevelInterface, LevelRewardWindow>("rewardReceived");

		// All reward items are hidden, and only those given data below are shown again.
		for (int i = 0; i < rewardItems.Length; ++i)
        {
			NGUITools.SetActiveSelf(rewardItems[i]._CachedGameObject, false);
        }

        if (rewards != null)
        {
            // A single reward uses the overload with 0f and needs at least one reward item. With
            // more rewards the default overload is used, and rewards beyond rewardItems.Length are
            // not shown.
            if (rewards.Count == 1)
            {
                NGUITools.SetActiveSelf(rewardItems[0]._CachedGameObject, true);
                rewardItems[0].SetRewardData(rewards[0], 0f);
            }
            else
            {
                for (int i = 0; i < rewards.Count; ++i)
                {
                    if (i < rewardItems.Length)
                    {
                        rewardItems[i].SetRewardData(rewards[i]);
						NGUITools.SetActiveSelf(rewardItems[i]._CachedGameObject, true);
                    }
                }
            }
        }

        // The shop button is hidden by default and shown again only on a clear.
        NGUITools.SetActiveSelf(nextLevelButtons[(int)SUMMARY_BUTTONS.SHOP], false);

        LEVEL_END_REASON levelStatus = (LEVEL_END_REASON)(int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason");

        if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR)
        {
            var curLevelID = CoreContext._Get._CurrentLevelID;
            // Only the low 8 bits of the level ID are compared: 0x0203 gives 3. CheckGuide, called
            // at the end, sets the state of the button bound to OnNextLevel again.
            uint levelIndex = 255u & curLevelID;

            if (levelIndex == dungeonID)
            {
                NGUITools.SetActiveSelf(nextLevelButtons[(int)SUMMARY_BUTTONS.NEXT_STAGE], false);
            }

            NGUITools.SetActiveSelf(nextLevelButtons[(int)SUMMARY_BUTTONS.SHOP], true);
            UpdateFailTip();
        }
        
        // Started by name so OnHideInterface can stop it by name.
        StartCoroutine("UpdateRoutine");
        
        CheckGuide();
    }
    
    void OnSubmitSummary()
    {
        // The level exit is passed to FadeOutFromScene as its callback.
        FadeOutFromScene(new Action(() =>
        {
            // During the mission or friend tutorial the player goes straight to the lobby
            // interface instead of through OnReturnToLobbyFromOtherScenes.
            if (CoreContext._Get.IsTutorialPlaying(TUTORIAL_ID.MISSION) ||
                CoreContext._Get.IsTutorialPlaying(TUTORIAL_ID.FRIEND))
            {
                CoreContext._Get.ExitLevel(HashParameters.Build(
                    "state", "LOBBY",
                    "onSuccess", new Action(() =>
                    {
                        InterfaceManager.ToggleInterface<LobbyInterface>();
                    })));
                return;
            }
            
            OnReturnToLobbyFromOtherScenes();
        }));
    }
    #region Player rewards

    void OnGotoShop()
    {
        FadeOutFromScene(new Action(() =>
        {
            CoreContext._Get.ExitLevel(HashParameters.Build("state", "LOBBY",
            "onSuccess", new Action(() =>
            {
                //获取奖励到达商店
                InterfaceManager.ToggleInterface<ShopInterface>();
            })));
        }));
    }

    /// <summary>
    /// Differs from OnTryAgain only in the event name, Command.NextLevel, that the lobby receives.
    /// </summary>
    void OnNextLevel()
    {
        FadeOutFromScene(new Action(() =>
        {
            var gameMode = CoreContext._Get._GameMode;

            CoreContext._Get.ExitLevel(HashParameters.Build(
                "state", "LOBBY",
                "eventName", "Command.NextLevel",
                "oneShotItems", CoreContext._Get.GetNormalOneShotItems(gameMode)
                ));
        }));
    }

    /// <summary>
    /// Same as OnNextLevel except the lobby receives Command.TryAgain.
    /// </summary>
    void OnTryAgain()
    {
        FadeOutFromScene(new Action(() =>
        {
            var gameMode = CoreContext._Get._GameMode;

            CoreContext._Get.ExitLevel(HashParameters.Build(
                "state", "LOBBY",
                "eventName", "Command.TryAgain",
                "oneShotItems", CoreContext._Get.GetNormalOneShotItems(gameMode)
                ));
        }));
    }
    
    #endregion
    
    void UpdateFailTip()
    {
    }

    /// <summary>
    /// slot is 1-based: slot 1 writes prevExp[0], and slot 0 would index -1 and throw. A null
    /// character leaves the stored value unchanged.
    /// </summary>
    void SavePrevExp(int slot)
    {
        var character = GlobalMonoSingleton<FriendManager>._Get.GetMyCharacterDataBySlotIndex(slot);

        if (character != null)
        {
            prevExp[slot - 1] = character._Exp;
        }
    }

    /// <summary>
    /// Counts the coin label up from 0 after a 0.5 s pause. slerp grows by deltaTime * 0.5 per
    /// frame, so the count takes about two seconds; for 1000 coins at slerp 0.25 the label reads
    /// "250". Mathf.Lerp clamps t at 1, so the last frame shows the full amount even if slerp
    /// overshoots.
    /// </summary>
    IEnumerator UpdateRoutine()
    {
        float slerp = 0f;
        uint coinStart = 0;
        int coinCountTo = (int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("gainCoin", 0);

        GameLayerInterface.SetLabelText(coinLabel, coinStart.ToString());

        yield return new WaitForSeconds(0.5f);

        while (slerp < 1f)
        {
            slerp += Time.deltaTime * 0.5f;

            GameLayerInterface.SetLabelText(coinLabel, string.Format("{0:#,###0}", (int)Mathf.Lerp(coinStart, coinCountTo, slerp)));
            yield return null;
        }
    }

    /// <summary>
    /// Finds the button by its handler name "OnNextLevel" under this page and changes its state
    /// only when it differs. The transform is returned so guide pointers can be placed on it.
    /// </summary>
    Transform ActiveNextLevelButton(bool active)
    {
        var nextLevelTransform = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnNextLevel", true);

        if (active != nextLevelTransform.gameObject.activeSelf)
        {
            nextLevelTransform.gameObject.SetActive(active);
        }

        return nextLevelTransform;
    }

    #region Guide

	public void CheckGuide()
	{
		LEVEL_END_REASON levelStatus = (LEVEL_END_REASON)(int)InterfaceManager.RequestVariable<LevelInterface, LevelResultWindow>("endReason");
		
		// Relies on enum order: any tutorial ID at or past ENHANCE_DUNGEON counts, and dungeon (1,
		// 2) must also be passed; the button is shown only on a clear.
		bool canNextLevel = CoreContext._Get._TutorialId >= TUTORIAL_ID.ENHANCE_DUNGEON && CoreContext._Get.IsDungeonPassed(1, 2);
		ActiveNextLevelButton(canNextLevel && levelStatus == LEVEL_END_REASON.LEVEL_CLEAR);

		// Every case acts only on LEVEL_CLEAR, and some also need a particular dungeon passed. The
		// FRIEND_DUNGEON case continues the running guide with ShowNextGuide without calling
		// Show(true); the others start a given guide at a given step.
		switch (CoreContext._Get._TutorialId)
		{
		case TUTORIAL_ID.FRIEND_DUNGEON:
			if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR)
            {
				var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface.isModal = true;
                guideInterface.MoveToFront();
                guideInterface.ShowNextGuide(this);
            }
			break;
		case TUTORIAL_ID.ENHANCE:
			if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR)
			{
				var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
				guideInterface.Show(true);
				guideInterface.isModal = true;
				guideInterface.MoveToFront();
				guideInterface.ShowGuide(this, TUTORIAL_ID.ENHANCE_MATERIAL, 3);
			}
			break;
        case TUTORIAL_ID.ENHANCE_DUNGEON:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR)
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
				guideInterface.ShowGuide(this, TUTORIAL_ID.ENHANCE_DUNGEON, 3);
            }
            break;
        case TUTORIAL_ID.EQUIP:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR)
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
				guideInterface.ShowGuide(this, TUTORIAL_ID.ENHANCE_DUNGEON, 3);
            }
            break;
        case TUTORIAL_ID.CHALLENGE:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR && CoreContext._Get.IsDungeonPassed(1, 4))
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
                // (int)SUMMARY_BUTTONS.RETRY is 0, so the guide starts at step 0.
                guideInterface.ShowGuide(this, TUTORIAL_ID.CHALLENGE, (int)SUMMARY_BUTTONS.RETRY);
            }
            break;
        case TUTORIAL_ID.PVP:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR && CoreContext._Get.IsDungeonPassed(1, 7))
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
                guideInterface.ShowGuide(this, TUTORIAL_ID.PVP, (int)SUMMARY_BUTTONS.RETRY);
            }
            break;
        case TUTORIAL_ID.BOSS:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR && CoreContext._Get.IsDungeonPassed(1, 9))
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
                guideInterface.ShowGuide(this, TUTORIAL_ID.BOSS, (int)SUMMARY_BUTTONS.RETRY);
            }
            break;
        case TUTORIAL_ID.MASTER:
            if (levelStatus == LEVEL_END_REASON.LEVEL_CLEAR && CoreContext._Get.IsDungeonPassed(2, 14))
            {
                var guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.Show(true);
                guideInterface.isModal = true;
                guideInterface.MoveToFront();
                guideInterface.ShowGuide(this, TUTORIAL_ID.MASTER, (int)SUMMARY_BUTTONS.RETRY);
            }
            break;
		}
	}

    /// <summary>
    /// Places the guide pointer on the button a tutorial step targets; ActiveNextLevelButton(true)
    /// first makes the next-level button active, so its position can be pointed at.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
        case TUTORIAL_ACTION2.ENTER_NEXT_DUNGEON:
            {
                var trans = ActiveNextLevelButton(true);
				GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.ShowPointer(false, trans.position);
            }
            break;
        case TUTORIAL_ACTION2.CLICK_SUBMIT_SUMMARY:
            {
                var trans = UnityUtils.GetButtonTransfom(_CachedGameObject, "OnSubmitSummary", false);
				GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
                guideInterface.ShowPointer(false, trans.position);
            }
            break;
        }
    }

    /// <summary>
    /// action1 reports completion only when the matching tutorial is the one running. action2 then
    /// performs the pressed button's effect.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action1)
        {
        case TUTORIAL_ACTION1.ENHANCE_MATERIAL_END:
            if (CoreContext._Get._TutorialId == TUTORIAL_ID.ENHANCE_MATERIAL)
            {
                CoreContext._Get.SendTutorialCompleted();
            }
            break;
        case TUTORIAL_ACTION1.FRIEND_DUNGEON_END:
            if (CoreContext._Get._TutorialId == TUTORIAL_ID.FRIEND_DUNGEON)
            {
                CoreContext._Get.SendTutorialCompleted();
            }
            break;
        }

        switch (step.action2)
        {
        case TUTORIAL_ACTION2.ENTER_NEXT_DUNGEON:
            OnNextLevel();
            break;
        case TUTORIAL_ACTION2.CLICK_SUBMIT_SUMMARY:
            // Like the tutorial branch of OnSubmitSummary, this exits straight to the lobby
            // interface, but it skips the fade-out.
            CoreContext._Get.ExitLevel(HashParameters.Build("state", "LOBBY",
            "onSuccess", new Action(() =>
            {
                InterfaceManager.ToggleInterface<LobbyInterface>();
            })));
            break;
        }
    }

    #endregion
}
