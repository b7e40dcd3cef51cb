/*
 * Holds the player's session state in one singleton: game mode, tutorial step, packed progress
 * level, a bitmask of one-shot items, and the state to enter after the next level load. The Enter
 * and Exit methods record the mode and a HashParameters naming the next state, then ask
 * LevelManager to load a scene. When loading ends, OnLevelLoaded reads that HashParameters to
 * switch the state machine, dispatch events and run an onSuccess callback. So an Enter or Exit
 * call has to come before OnLevelLoaded. Level IDs pack a theme in the high byte and an index in
 * the low byte, and the dungeon-progress checks decode them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Data;
using Game.Framework;
using Game.Extension;
using Game.Context.Friend;
using Game.Context.DataCommunication;
using Game.Context.Mission;
using Game.Context.Mail;
using Game.Context.Chat;
using Game.Context.Activity;

namespace Game.Context
{

    /// <summary>
    /// The shared instance comes from TSingleton&lt;CoreContext&gt;._Get, as IsDungeonPassed uses
    /// it.
    /// </summary>
    public sealed class CoreContext : TSingleton<CoreContext>
    {
        /// <summary>
        /// Packed progress level, never above Constant._Max_DungeonID because the _CurrentLevelID
        /// setter clamps it.
        /// </summary>
        private ushort progressLevelID;
        private Recorder recorder;

        /// <summary>
        /// Gets the recorder.
        /// </summary>
        public Recorder _Recorder
        {
            get
            {
                // Created on the first read, so every later read returns the same Recorder.
                if (recorder == null)
                    recorder = new Recorder();
                return recorder;
            }
        }

        /// <summary>
        /// Gets the current gameMode
        /// </summary>
        public GAME_MODE _GameMode { get; private set; }
        public TUTORIAL_ID _TutorialId { get; private set; }
        public ushort _CurrentLevelID
        {
            get { return this.progressLevelID; }
            set
            {
                this.progressLevelID = value;

                // Example: setting 2000 stores 1621.
                if (value > Constant._Max_DungeonID)
                    this.progressLevelID = Constant._Max_DungeonID;
            }
        }
        public ushort _PrevLevelID { get; set; }
        public ushort _BossHP { get; set; }
        /// <summary>
        /// Null until an Enter or Exit method assigns it; OnLevelLoaded writes to it and reads it.
        /// </summary>
        public HashParameters _NextState { get; private set; }

        public PlayerData _SummonFriendData { get; set; }
        /// <summary>
        /// One bit per ONE_SHOT_ITEM flag.
        /// </summary>
        public uint _OneShotItems { get; private set; }
        public bool _AutoPlay { get; set; }
        public bool _AutoFightback
        {
            get
            {
                // Read from GlobalConfigs on every access, with nothing stored here.
                return GlobalConfigs._AutoFightBack;
            }
        }

        public void Init()
        {
        }

        public void SetOneShotItem(uint oneShotItems)
        {
            this._OneShotItems = oneShotItems;
        }

        public void AddOneShotItem(ONE_SHOT_ITEM item)
        {
            // Example: 0b0001 with item 0b0100 becomes 0b0101; adding a flag twice changes
            // nothing.
            this._OneShotItems |= (uint)item;
        }

        public void RemoveOneShotItem(ONE_SHOT_ITEM item)
        {
            // Clears only that item's bits: 0b0101 becomes 0b0001.
            this._OneShotItems &= ~(uint)item;
        }

        public void RemoveAdvancedOneShotItems()
        {
            uint mask = BattleOneShotItem._Advanced_All;
            // Clears every bit set in _Advanced_All and leaves the rest.
            this._OneShotItems &= ~mask;
        }

        public uint GetNormalOneShotItems(GAME_MODE gameMode)
        {
            uint[] items = BattleOneShotItem.GetOneShotItems(gameMode);
            uint mask = 0;

            // Combines all item flags allowed for the mode into one mask; an empty array leaves
            // the mask 0, so the result is 0.
            for (int i = 0; i < items.Length; ++i)
            {
                mask |= items[i];
            }

            return this._OneShotItems & mask;
        }

        public bool ContainsOneShotItem(ONE_SHOT_ITEM item)
        {
            // True if any bit of the item is set, so a multi-bit item counts as contained when
            // only part of it is present.
            return (this._OneShotItems & (uint)item) != 0;
        }

        public bool IsDungeonFirstUnlocked(int theme, int index)
        {
            // check whether this dungeon is passed.
            if (this.IsDungeonPassed(theme, index) && !this.IsDungeonPassed(theme, index, this._PrevLevelID))
            {
                return (true);
            }

            return (false);
        }

        public bool IsDungeonPassed(int theme, int index, ushort recordLevel)
        {
            // Example: recordLevel 0x0205 gives theme 2 and raw index 5.
            int recordTheme = (((int)recordLevel) & 0xFF00) >> 8;

            // theme less than 1 means that none of levels completed.
            if (recordTheme < theme)
            {
                return (false);
            }

            uint recordIndex = ((uint)recordLevel) & 0xFF;

            // The theme's level list must hold at least one entry, because its first levelId is
            // the base for the relative index.
            List<LevelData> dataList = DataManager._Get.GetLevelFromTheme((uint)theme);
            uint firstLevelOfTheme = dataList[0].levelId;
            // Index is relative to the theme's first level; subtracting as long keeps a negative
            // difference from wrapping.
            return (index < (long)recordIndex - (long)firstLevelOfTheme);
        }

        public bool IsDungeonPassed(int theme, int index)
        {
            ushort currentLevel = this._CurrentLevelID;
            return (this.IsDungeonPassed(theme, index, TSingleton<CoreContext>._Get._CurrentLevelID));
        }

        /// <summary>
        /// Check the dungeon is passed or not 
        /// </summary>
        /// <returns><c>true</c>, if passed, <c>false</c> otherwise.</returns>
        /// <param name="theme">Theme.</param>
        /// <param name="levelID">Level I.</param>
        public bool IsDungeonPassed(int theme, uint levelID)
        {
            ushort maxLevel = this._CurrentLevelID;
            int recordTheme = (((int)maxLevel) & 0xFF00) >> 8;

            // theme less than 1 means that none of levels completed.
            if (recordTheme < theme)
            {
                return (false);
            }

            uint recordIndex = ((uint)maxLevel) & 0xFF;
            // The raw low byte is compared with levelID, not offset by the theme's first level.
            // Example: current 0x0105 gives true for levelID 4 and false for 5.
            if (recordIndex <= levelID)
            {
                return (false);
            }

            return (true);
        }

        public void InitManager()
        {
            // DataManager runs before the other managers; the two GlobalMonoSingleton types are
            // then rebuilt with ForceReinitialize.
            DataManager._Get.Init(false);
            MissionManager._Get.Init(true);
            ChatManager._Get.Init(true);
            MailManager._Get.Init(true);
            ActivityManager._Get.Init(true);
            GlobalMonoSingleton<TimeEventController>.ForceReinitialize();
            GlobalMonoSingleton<FriendManager>.ForceReinitialize();
        }

        /// <summary>
        /// Enters the level.
        /// </summary>
        /// <param name="id">unfinished param</param>
        public void EnterBountyBattleLevel( uint id )
        {
            Debug.Log("# EnterLevel with id: " + id);
            // Bounty battles always run in DUNGEON mode but load through EnterBountyDungeon.
            this._GameMode = GAME_MODE.DUNGEON;
            this._NextState = HashParameters.Build("state", "BATTLE");
            GlobalMonoSingleton<FriendManager>._Get.userData.ClearRandomOneShotItem(this._GameMode);
            GlobalMonoSingleton<LevelManager>._Get.EnterBountyDungeon(id);
        }

        /// <summary>
        /// Enters the level.
        /// </summary>
        /// <param name="mode">Mode.</param>
        /// <param name="id">unfinished param</param>
        public void EnterBattleLevel(GAME_MODE mode, uint id = 0)
        {
            Debug.Log("# EnterLevel with id: " + id);
            this._GameMode = mode;
            this._NextState = HashParameters.Build("state", "BATTLE");
            // Random one-shot items for the new mode are cleared before the level starts loading.
            GlobalMonoSingleton<FriendManager>._Get.userData.ClearRandomOneShotItem(mode);

            // id is used only in DUNGEON mode. Any other mode still sets _GameMode and _NextState
            // but loads nothing here.
            switch (this._GameMode)
            {
                case GAME_MODE.DUNGEON:
                    GlobalMonoSingleton<LevelManager>._Get.EnterDungeon(id);
                    break;
                case GAME_MODE.ENDLESS:
                    GlobalMonoSingleton<LevelManager>._Get.EnterEndless();
                    break;
                case GAME_MODE.PVP:
                    GlobalMonoSingleton<LevelManager>._Get.EnterPVP();
                    break;
                case GAME_MODE.BOSS:
                    GlobalMonoSingleton<LevelManager>._Get.EnterBoss();
                    break;
            }
        }

        /// <summary>
        /// Exit the Battle level, from BattleLoading to Lobby
        /// </summary>
        public void ExitBattleLevel(string nextState)
        {
            // Unlike the HashParameters overload, this one leaves _GameMode unchanged.
            HashParameters hashParam = new HashParameters();
            hashParam.Add("state", nextState);
            this.ExitLevel(hashParam);
        }

        public void ExitBattleLevel(HashParameters nextState)
        {
            this._GameMode = GAME_MODE.INVALID;
            this.ExitLevel(nextState);
        }

        /// <summary>
        /// Exits the level, loads back to Lobby
        /// </summary>
        public void ExitLevel(HashParameters nextState)
        {
            this._NextState = nextState;
            // One-shot items are replaced by the optional "oneShotItems" value in nextState, or 0
            // when absent.
            this._OneShotItems = 0;
            this._OneShotItems |= nextState.Get<uint>("oneShotItems", 0);

            SPECIAL_EVENT currentEvent = SPECIAL_EVENT.MAX;
            UserData userData = GlobalMonoSingleton<FriendManager>._Get.userData;

            GlobalMonoSingleton<FriendManager>._Get.userData.ClearPVPBonus();
            if (null != GlobalMonoSingleton<FriendManager>._Get.enemyData)
            {
                // The enemy's PVP bonus is cleared only when enemy data exists.
                GlobalMonoSingleton<FriendManager>._Get.enemyData.ClearPVPBonus();
            }
            GlobalMonoSingleton<LevelManager>._Get.EnterLobby();
            // Restores normal time, which PauseGame may have stopped.
            this.PauseTime(false);
        }

        public void PauseGame(bool pause)
        {
            // Acts only on pausing while LevelInterface is shown and its pause window is inactive,
            // so repeated calls do not resend; PauseGame(false) does nothing.
            if (pause && InterfaceManager.IsInterfaceShown<LevelInterface>())
            {
                // send restart-game message to LevelInterface.
                LevelInterface levelInterface = InterfaceManager.GetInterface<LevelInterface>();

                if (!levelInterface.pauseWindow.IsActive())
                {
                    levelInterface.SendMessage("PauseGame", true);
                    this.PauseTime(true);
                }
            }
        }

        public void PauseTime(bool pause)
        {
            // timeScale is 0 while paused and 1 otherwise.
            Time.timeScale = (pause ? 0 : 1) * 1.0f;
        }

        /// <summary>
        /// Exits the game.
        /// </summary>
        public void ExitGame()
        {
            GlobalMonoSingleton<AppManager>._Get.QuitApplication();
        }

        public void OnLevelLoaded(bool levelChanged)
        {
            IClientState state = null;
            // Added so the target state's Translate can read whether the level changed.
            this._NextState.Set("levelChanged", levelChanged);
            // The state name comes from the "state" key; when GetState fails, Translate is
            // skipped.
            bool success = GlobalMonoSingleton<AppManager>._Get._StateMachine.GetState(this._NextState.Get("state", string.Empty), out state);
            if (success)
            {
                state.Translate(this._NextState);
            }
            GlobalMonoSingleton<AppManager>._Get._StateMachine.ChangeState(state);

            InterfaceManager.DispatchEvent("Notify.LevelLoaded", HashParameters.Build("changed", levelChanged));
            // Dispatches an optional follow-up event; the name defaults to an empty string and its
            // parameters to null.
            InterfaceManager.DispatchEvent(this._NextState.Get("eventName", string.Empty), this._NextState.Get<HashParameters>("eventParam", null));

            // An optional callback from _NextState runs last, after the state change and events.
            Action action = this._NextState.Get<Action>("onSuccess", null);
            Game.Extension.Utils.GeneralUtils.Invoke(ref action, true);
        }

        #region Tutorial

        public bool IsAutoButtonEnabled()
        {
            // The auto button unlocks from the NEXT_DUNGEON step onward, or once the tutorial is
            // over.
            return this.IsTutorialFinished() || (byte)this._TutorialId >= (byte)TUTORIAL_ID.NEXT_DUNGEON;
        }

        /// Whether the tutorial with match the current one
        public bool IsTutorialPlaying(TUTORIAL_ID id)
        {
            return (id == this._TutorialId);
        }

        public bool IsTutorialFinished()
        {
            // NONE counts as finished, because SetTutorial stores any step at or past MAX as
            // NONE.
            return (byte)this._TutorialId >= (byte)TUTORIAL_ID.MAX || this._TutorialId == TUTORIAL_ID.NONE;
        }

        public void SetTutorial(TUTORIAL_ID id)
        {
            if ((byte)id >= (byte)TUTORIAL_ID.MAX)
            {
                // Any step at or past MAX is stored as NONE, which IsTutorialFinished treats as
                // done.
                this._TutorialId = TUTORIAL_ID.NONE;
                return;
            }
            this._TutorialId = id;
        }

        public void SendTutorialCompleted(TUTORIAL_ID tutorialId)
        {
            // Advances the local step before the server replies; completing the last step lands on
            // MAX, which is stored as NONE.
            SetTutorial(tutorialId + 1);
            TSingleton<DataCommunicationManager>._Get.SendTutorialCompleted(HashParameters.Build("TutorialId", (byte)tutorialId, "onSuccess",
                new Action<Hashtable>(TSingleton<DataCommunicationManager>._Get.ReceiveTutorial)));
        }

        public void SendTutorialCompleted()
        {
            // Reports the step currently stored.
            SendTutorialCompleted(_TutorialId);
        }

        #endregion

        #region Launch Game

        public void EnterGame()
        {
            // At BASE_FIGHT the player goes straight into the tutorial dungeon instead of the
            // lobby.
            if (_TutorialId == TUTORIAL_ID.BASE_FIGHT)
            {
                EnterBattleLevel(GAME_MODE.DUNGEON, Constant._TutorialLevelId);
            }
            else
            {
                GlobalMonoSingleton<AppManager>._Get._StateMachine.ChangeState("LOADING");
                // LOBBY starts after a delay of 2 in DelayAction's units, once LOADING is active.
                GlobalMonoSingleton<AppManager>._Get.DelayAction(() =>
                {
                    GlobalMonoSingleton<AppManager>._Get._StateMachine.ChangeState("LOBBY");
                    // after the loading of initializing the lobby then we activate the notice.
                    InterfaceManager.DispatchEvent("Activate.Notice", null);
                }, 2);
            }
        }

        public void SwitchAccount()
        {
            // ExitLevel loads the lobby scene, and OnLevelLoaded then switches to LAUNCH.
            ExitLevel(HashParameters.Build("state", "LAUNCH"));
            InterfaceManager.DispatchEvent("Activate.LoginWindow", HashParameters.Build("activateAccountWindow", true));
        }
        #endregion

        protected override void OnDelete()
        {
        }
    }
}
