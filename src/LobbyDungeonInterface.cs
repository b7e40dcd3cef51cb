/*
 * Shows the dungeon lobby: seven themes as tabs, each with a scrolling grid of its levels, locked
 * beyond the player's progress. Level data is loaded once per theme and sorted by id, so index 0
 * is always a theme's first level. Grid index, level id and the 1-based "levelIndex" convert by
 * adding or subtracting that first id. Progress comes from the current level id: its high byte is
 * the highest unlocked theme and its low byte the current level. Selections pass to the prebattle
 * screen and later shows through registered interface variables. The first tab selection on a show
 * plays any unlock animations and then starts the tutorial guide.
 */
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyDungeonInterface : InterfacePage, IGuideObject
{
    public UIGridEx itemGrid;
    public UIScrollViewEx scrollView;
    public UITabItem[] themeTabs;
    public UISprite[] lockSprites;
    public UILabel[] themeNameLabels;
    public InterfaceWindow rankWindow;
    public InterfaceWindow dropWindow;

    /// <summary>
    /// Sizes themeLevels; OnShowInterface walks themeTabs.Length instead, so the tab, lock and
    /// label arrays must not be longer than this.
    /// </summary>
    public static int NUM_OF_THEMES = 7;
    /// <summary>
    /// Visible grid rows; a highlighted level beyond this many rows makes the list scroll.
    /// </summary>
    private static int MAX_DUNGEON_PER_PAGE = 5;

	private bool initialised;
	private int selectedTheme;
	/// <summary>
	/// Level id chosen in the grid, also registered as "selectedLevel" for the prebattle screen.
	/// </summary>
	private uint selectedLevel;
	private int currentTheme;
	/// <summary>
	/// Low byte of the core context's current level id, compared directly with level ids to lock
	/// grid items.
	/// </summary>
	private int currentLevel;
	/// <summary>
	/// 1-based theme whose tab is selected on show; OnHideInterface and ScrollToDungeon clear this
	/// tab before another is selected.
	/// </summary>
	private int requestedTheme;
	/// <summary>
	/// Index 0 holds theme 1; each list is created in BeforeStart and filled once on the first
	/// show.
	/// </summary>
	private List<LevelData>[] themeLevels = new List<LevelData>[NUM_OF_THEMES];
	
	
	#region Static
	/// <summary>
	/// Puts a lock sprite on a new panel at the sibling's position and scale, shakes it for 1.5 s,
	/// then moves it 120 units down while fading alpha 1 to 0 over 0.5 s after a 0.15 s delay.
	/// Input is ignored from the call until the fade's completion, which destroys the panel, runs
	/// onComplete and restores input.
	/// </summary>
	public static void UnlockEffect(Transform sibling, Action onComplete)
    {
        // The panel goes under the sibling's parent, so copying the sibling's local position and
        // scale places it exactly over the sibling.
        UIPanel lockPanel = NGUITools.AddChild<UIPanel>(sibling.parent.gameObject);
        UISprite lockSprite = NGUITools.AddChild<UISprite>(lockPanel.cachedGameObject);
        lockPanel.depth = 3;
        Interface.ChangeSprite(lockSprite, "CommonAtlas", "suo");
        lockSprite.MakePixelPerfect();

        lockPanel.cachedTransform.localPosition = sibling.localPosition;
        lockPanel.cachedTransform.localScale = sibling.localScale;

        Interface.AddEffect<TweenShakeShowEffect>(lockPanel.cachedGameObject, true,
            obj =>
            {
                TweenShowInterfaceEffect moveEffect = Interface.AddEffect<TweenMoveShowEffect>(lockPanel.cachedGameObject, true, null, obj1 =>
                {
                    TweenMoveShowEffect effect = (TweenMoveShowEffect)obj1;
                    effect._MoveFrom = lockPanel.cachedTransform.localPosition;
                    effect._MoveTo = lockPanel.cachedTransform.localPosition + Vector3.down * 120;
                    effect._DelayTime = 0.15f;
                    effect._LastTime = 0.5f;
                });

                // The first lambda runs when the fade ends and the second sets its values;
                // moveEffect is handed in so both act on the same panel.
                Interface.AddEffect<TweenAlphaEffect>(lockPanel.cachedGameObject, true, obj1 =>
                {
                    TweenAlphaEffect alphaEffect = obj1 as TweenAlphaEffect;
                    UnityUtils.Destroy(alphaEffect._CachedGameObject);

                    GeneralUtils.Invoke(ref onComplete);
                    InterfaceManager.IgnoreInput(false);
                }, obj1 =>
                {
                    TweenAlphaEffect alphaEffect = (TweenAlphaEffect)obj1;
                    alphaEffect._AlphaFrom = 1;
                    alphaEffect._AlphaTo = 0;
                    alphaEffect._DelayTime = 0.15f;
                    alphaEffect._LastTime = 0.5f;
                }, moveEffect);
            }, obj =>
            {
                TweenShakeShowEffect effect = (TweenShakeShowEffect)obj;
                effect._ShakeAmount = new Vector3(0, 0, 30);
                effect._LastTime = 1.5f;
            });

        // Paired with IgnoreInput(false) in the fade's completion; if that completion never runs,
        // input stays blocked.
        InterfaceManager.IgnoreInput(true);
    }

    /// <summary>
    /// Plays a non-looping sprite animation 40 units below the parent's origin at the given size.
    /// When its one run ends, the sprite is destroyed and onComplete runs.
    /// </summary>
    public static void BreakGlassEffect(Transform parent, int width, int height, Action onComplete)
    {
        UISprite sprite = NGUITools.AddChild<UISprite>(parent.gameObject);
        Interface.ChangeSprite(sprite, "DungeonEffectAtlas", "xfbkq01");
        sprite.cachedTransform.localPosition = Vector3.down * 40;
        sprite.cachedTransform.localScale = Vector3.one;
        sprite.width = width;
        sprite.height = height;
        sprite.depth = 14;
        UISpriteAnimationEx anim = sprite.cachedGameObject.AddComponent<UISpriteAnimationEx>();
        anim.namePrefix = "xfbkq";
        anim.framesPerSecond = 15;
        anim.loop = false;
        anim._OnceFinishedListener += () =>
        {
            Destroy(sprite.cachedGameObject);
            GeneralUtils.Invoke(ref onComplete);
        };
    }
    #endregion

    protected override void BeforeStart()
    {
        base.BeforeStart();
        // Theme numbers are 1-based throughout, so 1 is the first theme.
        selectedTheme = 1;
        itemGrid._GridItemPrefab = "GUI/Widget/DungeonGridItem";
        itemGrid._OnFillGridItem = OnFillGridItem;
        // Cleared so the first OnShowInterface loads the level lists.
        initialised = false;

        for (int i = 0; i < NUM_OF_THEMES; ++i)
        {
            themeLevels[i] = new List<LevelData>();
        }

        RegisterEventHandler("Command.TryAgain", CommandTryAgain);
        RegisterEventHandler("Command.NextLevel", CommandNextLevel);
        RegisterEventHandler("Activate.RankWindow", ActivateRankWindow);
        RegisterEventHandler("Activate.DropWindow", ActivateDropWindow);
        RegisterEventHandler("Scroll.ToDungeon", ScrollToDungeon);
    }

    public override void OnShowInterface()
    {
        base.OnShowInterface();

        // Level data is appended only once; without this flag every show would add the same levels
        // again.
        if (!initialised)
        {
            for (uint i = 0; i < NUM_OF_THEMES; ++i)
            {
                // Data manager themes are 1-based, so list i holds theme i + 1.
                List<LevelData> levels = TSingleton<DataManager>._Get.GetLevelFromTheme(i + 1);
                if (null != levels)
                {
                    themeLevels[i].AddRange(levels);
                }
            }

            initialised = true;
        }

        //decode current level to theme + level
        ushort currentLevelID = TSingleton<CoreContext>._Get._CurrentLevelID;
        currentLevel = currentLevelID & 0xFF;
        currentTheme = 1;
        // For example an id of 0x0312 gives unlockedTheme 3 and currentLevel 18.
        int unlockedTheme = (currentLevelID & 0xFF00) >> 8; //highest unlocked theme

        Color unlockedThemeColor = new Color(244f/255, 237f/255, 168f/255);

        for (int i = 0; i < themeTabs.Length; ++i)
        {
            themeTabs[i].userData = i + 1;
            themeTabs[i]._OnTabSelected = OnSelectTheme;
            TipsSource tips = themeTabs[i].GetComponent<TipsSource>();
            // The tip and the lock sprite appear only for themes above the highest unlocked one,
            // e.g. tabs 4 to 7 when unlockedTheme is 3.
            tips.enabled = unlockedTheme < i + 1;
            tips._HideSeconds = 3;
            tips._Tips = Localization.Localize("UI_DUNGEON_TAB_CON");

            NGUITools.SetActiveSelf(lockSprites[i].cachedGameObject, (unlockedTheme < i + 1));
            themeNameLabels[i].color = unlockedTheme >= i + 1 ? unlockedThemeColor : Color.gray;

            if (themeLevels[i].Count > 0)
            {
                // The tab name is read before the sort, so it comes from the first level in the
                // data manager's order.
                themeNameLabels[i].text = themeLevels[i][0].levelName;

                // Sorted ascending by id; every later firstLevel lookup relies on index 0 being
                // the lowest id.
                themeLevels[i].Sort(SortByLevel);
            }
        }

        // -1 means no theme was registered by an earlier selection.
        requestedTheme = (int)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedTheme", -1);

        if (requestedTheme == -1)
            requestedTheme = unlockedTheme;
        else
        {
            //highlight next unlock!
            uint nextLevel;
            int nextTheme;
            GetNextLevelTheme(out nextLevel, out nextTheme);
            // If the next level is already passed, the registered theme is kept rather than
            // jumping ahead.
            if (TSingleton<CoreContext>._Get.IsDungeonPassed(nextTheme, nextLevel))
                nextTheme = requestedTheme;
            requestedTheme = nextTheme;
        }

        // A one-shot handler: the first selection also plays unlock animations and the guide, then
        // the handler is swapped back to plain OnSelectTheme. It is set before the tab is selected,
        // which on a later show runs it at once.
        themeTabs[requestedTheme - 1]._OnTabSelected = val =>
        {
            OnSelectTheme(val);
            CheckThemeUnlocked(() =>
            {
                CheckGameModeUnlock(() =>
                {
                    int unlockLevelIndex = -1;
                    //first level unlocked
                    for (int i = 0; i < themeLevels[requestedTheme - 1].Count; ++i)
                    {
                        // The loop does not stop at a match, so the last index that reports a
                        // first unlock wins.
                        if (TSingleton<CoreContext>._Get.IsDungeonFirstUnlocked(requestedTheme, i - 1))
                        {
                            unlockLevelIndex = i;
                        }
                    }

                    if (unlockLevelIndex != -1)
                    {
                        DungeonItem item = GetDungeonItemWithIndex(unlockLevelIndex);
                        // The item is re-locked so the lock can visibly break; the unlock sound
                        // and glass effect follow, and the guide check runs last.
                        item.Lock(true, true);
                        UnlockEffect(item.lockObject.transform, () =>
                        {
                            item.Lock(false);
                            AudioClip clip = UnityUtils.Load<AudioClip>("Audio/SFX/FX_LevelUnlock", false);
                            GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, clip);
                            BreakGlassEffect(item._CachedTransform, 1024, 256, CheckGuide);
                        });
                    }
                    else
                        CheckGuide();
                });
            });

            // This runs right after the animation chain starts, not after it ends, so later tab
            // clicks only update the list.
            themeTabs[requestedTheme - 1]._OnTabSelected = OnSelectTheme;
        };
        themeTabs[requestedTheme - 1].SetSelected(true);
    }

    public override void OnHideInterface()
    {
        // Clears the requested tab so the next show's SetSelected reaches its handler again.
        themeTabs[requestedTheme - 1].ForceInit(false);

        // The guide listener is removed only when the guide interface is loaded.
        if(InterfaceManager.IsInterfaceLoaded<GuideInterface>())
        {
            GuideInterface guideInterface = InterfaceManager.GetInterface<GuideInterface>();
            guideInterface.RemoveGuideListener(this);
        }
    }

    /// <summary>
    /// Compares the high bytes of the current and previous level ids. For previous 0x0205 and
    /// current 0x0301 the themes are 2 and 3, so the lock on lockSprites[2] plays its effect before
    /// onComplete runs; equal themes call onComplete at once.
    /// </summary>
    private void CheckThemeUnlocked(Action onComplete)
    {
        //unlocked anim
        ushort currentLevelID = TSingleton<CoreContext>._Get._CurrentLevelID;
        ushort previousLevelID = TSingleton<CoreContext>._Get._PrevLevelID;
        int currentTheme = (currentLevelID & 0xFF00) >> 8;
        int unlockedTheme = (previousLevelID & 0xFF00) >> 8; //highest unlocked theme

        if (currentTheme != unlockedTheme)
            UnlockEffect(lockSprites[currentTheme - 1].cachedTransform, onComplete);
        else
            GeneralUtils.Invoke(ref onComplete);
    }

	private void OnSelectTheme(object val)
	{
		// val is the tab's userData, the 1-based theme number set in OnShowInterface.
		selectedTheme = (int)val;
		// Stored so the next show and GetNextLevelTheme know the last chosen theme.
		InterfaceManager.RegisterVariable<LobbyDungeonInterface>("selectedTheme", selectedTheme);

		UpdateDungeonList(selectedTheme);
	}
	
	private void UpdateDungeonList(int theme)
    {
        // An empty theme recycles the grid and skips the scroll, because there is no first level
        // to offset from.
        if (themeLevels[theme - 1].Count <= 0)
        {
            itemGrid.Recycle();
            return;
        }

        itemGrid.sorted = true;
        // Creating the grid calls OnFillGridItem for its items, which reads selectedTheme, so the
        // theme must be set first.
        itemGrid.Create(scrollView, themeLevels[theme - 1].Count);

        uint firstLevel = themeLevels[selectedTheme - 1][0].levelId;
        // Position of the current level within this theme; it may be negative or beyond the list
        // when progress is in another theme.
        int levelIdxInScreen = currentLevel - (int)firstLevel;

        //scroll to highlight!
        if (levelIdxInScreen > MAX_DUNGEON_PER_PAGE - 1)
        {
            // Scrolls just enough to put the current level on the last visible row: with first id
            // 10 and current level 17, index 7 gives ScrollTo(3).
            levelIdxInScreen = 0 + (levelIdxInScreen - (MAX_DUNGEON_PER_PAGE - 1));
            itemGrid.ScrollTo(levelIdxInScreen, true);
        }
    }

	private void OnFillGridItem(UIGridItem item)
	{
		uint firstLevel = themeLevels[selectedTheme - 1][0].levelId;
		item._OnSelect = OnSelectDungeon;

		// The item is its own user data, so OnSelectDungeon receives the grid item and reads its
		// index.
		item.userData = item;

		// The object name is zero-padded, e.g. index 3 becomes "03", while the label shows the
		// plain index.
		item.name = item.index.ToString("00");
		DungeonItem dungeonItem = item.GetComponent<DungeonItem>();
		dungeonItem.levelLabel.text = item.index.ToString();
		dungeonItem.SetLevelItem(selectedTheme, firstLevel, firstLevel + (uint)item.index);
		// With first id 10 and currentLevel 12, items 0 to 2 stay open and items from 3 on are
		// locked.
		dungeonItem.Lock(currentLevel < (int)firstLevel + item.index);
	}

	private void OnSelectDungeon(object val)
	{
		UIGridItem item = (UIGridItem)val;
		uint firstLevel = themeLevels[selectedTheme - 1][0].levelId;

		// Grid index plus the theme's first id gives the level id, e.g. index 2 with first id 10
		// is level 12.
		selectedLevel = (uint)item.index + firstLevel;

        InterfaceManager.RegisterVariable<PrebattleInterface>("mode", GAME_MODE.DUNGEON);
        InterfaceManager.RegisterVariable<LobbyDungeonInterface>("selectedLevel", selectedLevel);
        // levelIndex is 1-based, one more than the grid index.
        InterfaceManager.RegisterVariable<LobbyDungeonInterface>("levelIndex", item.index + 1);
        InterfaceManager.ToggleInterface<PrebattleInterface>(true);
	}

	private void ReceiveEnterLevel(Hashtable message)
    {
        Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);

        // The stage lookup below needs the "data" table; a missing stage defaults to 0.
        GeneralUtils.Assert(data != null);

        uint stage = HashParameters.Get<uint>(data, "stage", 0);

        TSingleton<CoreContext>._Get.EnterBattleLevel(GAME_MODE.DUNGEON, stage);
    }

    private void CommandTryAgain(HashParameters parameters)
    {
        // Reopens the prebattle screen with the variables already registered, so the same level is
        // played again.
        InterfaceManager.ToggleInterface<PrebattleInterface>(true);
    }

    private void CommandNextLevel(HashParameters parameters)
    {
        uint nextLevel;
        int nextTheme;
        GetNextLevelTheme(out nextLevel, out nextTheme);
        selectedTheme = nextTheme;
        InterfaceManager.RegisterVariable<LobbyDungeonInterface>("selectedLevel", nextLevel);
        InterfaceManager.RegisterVariable<LobbyDungeonInterface>("selectedTheme", nextTheme);
        uint firstLevel = themeLevels[nextTheme - 1][0].levelId;
        // Turns the next level id back into a grid offset; the registered levelIndex adds one,
        // e.g. level 13 with first id 10 gives levelIndex 4.
        int levelIdxInScreen = (int)(nextLevel - firstLevel);
        InterfaceManager.RegisterVariable<LobbyDungeonInterface>("levelIndex", levelIdxInScreen + 1);
        InterfaceManager.ToggleInterface<PrebattleInterface>(true);
    }

    private void ActivateRankWindow(HashParameters parameters)
    {
        rankWindow.Show(true, parameters);
    }

    private void ActivateDropWindow(HashParameters parameters)
    {
        dropWindow.Show(true, parameters);
    }

    private void ScrollToDungeon(HashParameters parameters)
    {
        uint levelID = parameters.Get<uint>("levelID", 0);
        // 0 means no level was given, and the current tab is left as it is.
        if (levelID == 0)
            return;
        // The dungeon's theme is opened in place of the one chosen on show.
        themeTabs[requestedTheme - 1].ForceInit(false);
        requestedTheme = TSingleton<DataManager>._Get.GetLevelData(levelID).levelTheme;
        themeTabs[requestedTheme - 1].SetSelected(true);
    }

    /// <summary>
    /// Works from the registered "selectedLevel" and "selectedTheme", not the fields. An unpassed
    /// level is returned as it is. A passed level moves to the next id, or to the first level of
    /// the next theme after the last one. With first id 10 and 5 levels, the last id is 14: level
    /// 12 gives 13, and level 14 of theme 2 gives theme 3's first level.
    /// </summary>
    private void GetNextLevelTheme(out uint nextLevel, out int nextTheme)
    {
        //get next level!
        uint selectedLevel = (uint)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedLevel", 0u);
        int selectedTheme = (int)InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedTheme", 0);

        //check current level != passed
        if (!TSingleton<CoreContext>._Get.IsDungeonPassed((int)selectedTheme, selectedLevel))
        {
            nextTheme = selectedTheme;
            nextLevel = selectedLevel;
            return;
        }

        //next => first if end level!
        List<LevelData> levels = TSingleton<DataManager>._Get.GetLevelFromTheme((uint)selectedTheme);
        if (levels != null)
        {
            uint firstLevel = themeLevels[selectedTheme - 1][0].levelId;
            // The last id is derived from the first id and the count, so a theme's ids are treated
            // as consecutive.
            uint lastLevel = firstLevel + (uint)levels.Count - 1;
            //next level of current theme
            if (selectedLevel >= lastLevel)
            {
                // The last theme has no next theme, so its last level is kept.
                if (selectedTheme < NUM_OF_THEMES)
                {
                    //next theme
                    selectedTheme++;
                    levels = TSingleton<DataManager>._Get.GetLevelFromTheme((uint)selectedTheme);
                    if (levels != null && levels.Count > 0)
                    {
                        selectedLevel = levels[0].levelId; //next theme first level
                    }
                }
            }
            else
            {
                // Past the last theme's last level, or with no level data for the theme, the level
                // and theme come back unchanged.
                selectedLevel++; //next level
            }
        }

        nextLevel = selectedLevel;
        nextTheme = selectedTheme;
    }

    /// <summary>
    /// Ascending order by level id; equal ids compare as 0.
    /// </summary>
    private static int SortByLevel(LevelData a, LevelData b)
    {
        if (a.levelId < b.levelId)
            return -1;
        else if (a.levelId > b.levelId)
            return 1;
        return 0;
    }

    #region Guide
    /// <summary>
    /// Picks the guide for the current tutorial id. Mission and friend tutorials start the dungeon
    /// guides only while theme 1's level 0 or 1 is unpassed. Dungeon and next-dungeon guides resume
    /// from step 2, the other dungeon ones from step 1. Any other id shows nothing.
    /// </summary>
    public void CheckGuide()
    {
        switch (TSingleton<CoreContext>._Get._TutorialId)
        {
            case TUTORIAL_ID.MISSION:
                if (!TSingleton<CoreContext>._Get.IsDungeonPassed(1, 0))
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.Show(true);
                    guide.ShowGuide(this, TUTORIAL_ID.DUNGEON, 2);
                }
                break;
            case TUTORIAL_ID.FRIEND:
                if (!TSingleton<CoreContext>._Get.IsDungeonPassed(1, 1))
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.Show(true);
                    guide.ShowGuide(this, TUTORIAL_ID.NEXT_DUNGEON, 2);
                }
                break;
            case TUTORIAL_ID.DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowGuideFromIndex(this, 2);
                }
                break;
            case TUTORIAL_ID.NEXT_DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowGuideFromIndex(this, 2);
                }
                break;
            case TUTORIAL_ID.ENHANCE_MATERIAL:
                GuideInterface gi = InterfaceManager.GetInterface<GuideInterface>();
                gi.Show(true);
                gi.ShowGuide(this, TUTORIAL_ID.ENHANCE_MATERIAL, 1);
                break;
            case TUTORIAL_ID.FRIEND_DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowGuideFromIndex(this, 1);
                }
                break;
            case TUTORIAL_ID.ENHANCE_DUNGEON:
                {
                    GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
                    guide.ShowGuideFromIndex(this, 1);
                }
                break;
        }
    }

    /// <summary>
    /// Searches all child dungeon items, inactive ones included, for the grid index, and returns
    /// null when none matches.
    /// </summary>
    private DungeonItem GetDungeonItemWithIndex(int index)
    {
        DungeonItem result = null;
        DungeonItem[] items = _CachedGameObject.GetComponentsInChildren<DungeonItem>(true);
        for (int i = 0; i < items.Length; ++i)
        {
            UIGridItem item = items[i].GetComponent<UIGridItem>();
            if (null != item && index == item.index)
            {
                result = items[i];
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Maps each click step to a grid index from 0 to 4 and points at it after a delay; the
    /// coroutine is started by name, so the string must match the method name.
    /// </summary>
    public void DoGuideStepStart(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_FIRST_DUNGEON_LEVEL:
                StartCoroutine("DelayPointerToLevel", 0);
                break;
            case TUTORIAL_ACTION2.CLICK_SECOND_DUNGEON_LEVEL:
                StartCoroutine("DelayPointerToLevel", 1);
                break;
            case TUTORIAL_ACTION2.CLICK_THIRD_DUNGEON_LEVEL:
                StartCoroutine("DelayPointerToLevel", 2);
                break;
            case TUTORIAL_ACTION2.CLICK_FOURTH_DUNGEON_BUTTON:
                StartCoroutine("DelayPointerToLevel", 3);
                break;
            case TUTORIAL_ACTION2.SELECT_ENHANCE_DUNGEON_LEVEL:
                StartCoroutine("DelayPointerToLevel", 4);
                break;
        }
    }

    /// <summary>
    /// Ends a click step by calling OnSelectItem on the matching grid item, using the same indices
    /// as DoGuideStepStart.
    /// </summary>
    public void DoGuideStepEnd(TutorialStep step)
    {
        switch (step.action2)
        {
            case TUTORIAL_ACTION2.CLICK_FIRST_DUNGEON_LEVEL:
                {
                    DungeonItem dungeonItem = GetDungeonItemWithIndex(0);
                    UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
                    UnityUtils.Call(item.gameObject, "OnSelectItem");
                }
                break;
            case TUTORIAL_ACTION2.CLICK_SECOND_DUNGEON_LEVEL:
                {
                    DungeonItem dungeonItem = GetDungeonItemWithIndex(1);
                    UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
                    UnityUtils.Call(item.gameObject, "OnSelectItem");
                }
                break;
            case TUTORIAL_ACTION2.CLICK_THIRD_DUNGEON_LEVEL:
                {
                    DungeonItem dungeonItem = GetDungeonItemWithIndex(2);
                    UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
                    UnityUtils.Call(item.gameObject, "OnSelectItem");
                }
                break;
            case TUTORIAL_ACTION2.CLICK_FOURTH_DUNGEON_BUTTON:
                {
                    DungeonItem dungeonItem = GetDungeonItemWithIndex(3);
                    UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
                    UnityUtils.Call(item.gameObject, "OnSelectItem");
                }
                break;
            case TUTORIAL_ACTION2.SELECT_ENHANCE_DUNGEON_LEVEL:
                {
                    DungeonItem dungeonItem = GetDungeonItemWithIndex(4);
                    UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
                    UnityUtils.Call(item.gameObject, "OnSelectItem");
                }
                break;
        }
    }

    /// <summary>
    /// Waits half a second before finding the item, then places the guide pointer on the item's
    /// OnSelectItem button.
    /// </summary>
    private IEnumerator DelayPointerToLevel(int levelIndex)
    {
        yield return new WaitForSeconds(0.5f);

        DungeonItem dungeonItem = GetDungeonItemWithIndex(levelIndex);
        UIGridItem item = dungeonItem.GetComponent<UIGridItem>();
        Transform target = UnityUtils.GetButtonTransfom(_CachedGameObject, item.gameObject, "OnSelectItem");
        GuideInterface guide = InterfaceManager.GetInterface<GuideInterface>();
        guide.ShowPointer(false, target.position);
    }
    #endregion
}
