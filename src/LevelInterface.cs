/*
 * Drives the in-level HUD: it builds the player portrait, tag buttons and skill buttons, then
 * reacts to string-named events that refresh labels, cooldowns and HP bars or open the start,
 * round, result and bounty windows. BeforeStart loads the portrait widget and registers every
 * event handler. OnShowInterface must come after it, because it fills that portrait and the tag
 * buttons. Button lists are reused across calls: buttons are hidden or re-textured, never
 * destroyed. skillButtonMap routes cooldown events to buttons by skill ID, and coinCount keeps a
 * running coin total between Refresh.Coin events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelInterface : BaseLevelInterface
{
	public UILabel stageLabel;
	public UILabel coinLabel;
	public UILabel scoreLabel;
	public UILabel roundLabel;
	public UILabel remainingTimeLabel;
	public UISprite stageSprite;
	public GameObject skillPivot;
	public GameObject tagButtonPivot;
	public GameObject characterHeadPivot;
	public GameObject screenWarning;

	public InterfaceWindow levelResultWindow;
	public InterfaceWindow pauseWindow;
	public InterfaceWindow bountyResultWindow;

	// 無限戦線用
	public RoundWindow roundWindow;

	public InterfaceWindow startWindow;
	public SummonButton summonButton;

	/// <summary>
	/// OnUpdate lowers this by frame time while it is positive, so it can stop slightly below zero.
	/// For example, 0.01 left with a 0.016 s frame gives -0.006.
	/// </summary>
	public float tagDelay{get;set;}
	private CharacterHead characterHead;

	/// <summary>
	/// Position i holds the button for skill slot i+1. CreateSkillIcons hides all of them before
	/// assigning skills again.
	/// </summary>
	private List<SkillButton> skillButtons = new List<SkillButton>();
	/// <summary>
	/// Position in the list is the tag index used by AddTagButton, ChangeTextureAndHeal and
	/// AddHPRate.
	/// </summary>
	private List<TagButton> tagButtons = new List<TagButton>();
	/// <summary>
	/// Maps a skill ID to the button showing it. Entries are replaced but never removed, so IDs
	/// from an earlier actor can still point at a reused button.
	/// </summary>
	private Dictionary<uint, SkillButton> skillButtonMap = new Dictionary<uint, SkillButton>();

	
	/// <summary>
	/// Running coin total: OnShowInterface sets it to zero, and each Refresh.Coin event adds its
	/// value.
	/// </summary>
	private int coinCount;

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if(tagDelay > 0f)
		{
			tagDelay -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Returns the base HUD result but also mirrors HP elsewhere. The controlled actor goes to the
	/// portrait, and an actor only counts as boss if it is not controlled. A boss at 250 of 1000 HP
	/// sets the bar to 0.25.
	/// </summary>
	protected override CombatHUD RefreshHPInternal(int HP, int maxHP, Actor actor)
	{
		var ret = base.RefreshHPInternal(HP, maxHP, actor);
		if(actor.IsControlledActor())
		{
			characterHead.SetHP(HP, maxHP);
		}
		else if(actor.IsBoss())
		{
			hudContainer.SetBossHP((float)HP / (float)maxHP);
		}
		return ret;
	}

	protected override void BeforeStart()
	{
		base.BeforeStart();
		// The loaded widget is parented to the pivot, then its position and scale are reset so it
		// sits at the pivot origin at unit size.
		characterHead = Game.Extension.Utils.UnityUtils.LoadGenerate<CharacterHead>("GUI/Widget/PlayerInfo");
		characterHead._CachedTransform.parent = characterHeadPivot.transform;
		characterHead._CachedTransform.localPosition = Vector3.zero;
		characterHead._CachedTransform.localScale = Vector3.one;

		// 警告アイコン
		Interface.AddEffect<TweenAlphaEffect>(screenWarning, false, null, (obj) => 
		{
			// The warning icon's alpha pulses from 0.2 to 1 and back, each half taking 0.5 s, and
			// loops.
			var effect = (TweenAlphaEffect)obj;
			effect._AlphaFrom = 0.2f;
			effect._AlphaTo = 1f;
			effect._LastTime = 0.5f;
			effect._Loop = true;
			effect._LoopType = "pingPong";
			effect._EaseType = iTween.EaseType.easeOutCubic;
		});
		// Publishes the warning object under this name so other interfaces can fetch it with
		// RequestVariable.
		InterfaceManager.RegisterVariable<LevelInterface>("screenWarning", screenWarning);

		// Each event name is bound to a handler that receives the HashParameters passed to the
		// dispatch.
		RegisterEventHandler("Refresh.HPRate", AddHPRate);
		RegisterEventHandler("Refresh.Coin", RefreshCoin);
		RegisterEventHandler("Refresh.Score", RefreshScore);
		RegisterEventHandler("Refresh.Time", RefreshTime);
		RegisterEventHandler("Refresh.Warning", RefreshWarning);
		RegisterEventHandler("Refresh.SkillCoolTime", RefreshSkillCoolTime);
		RegisterEventHandler("Refresh.MainActor", RefreshMainActor);
		RegisterEventHandler("Refresh.LevelInfo", RefreshLevelInfo);
		RegisterEventHandler("Exchange.PlayerImages", ExchangePlayerImages);
		RegisterEventHandler("Activate.LevelEnd", ActivateLevelEnd);
		RegisterEventHandler("Activate.Round", ActivateRound);
		RegisterEventHandler("Activate.Start", ActivateStart);
		RegisterEventHandler("Activate.DisWarning", ActivateDisWarning);
		RegisterEventHandler("Activate.Summary", ActivateSummary);
		RegisterEventHandler("Activate.BountyWindow", ActivateBountyResultWindow);
		RegisterEventHandler("Create.SkillIcons", CreateSkillIcons);
	}

	public override void OnShowInterface()
	{
		base.OnShowInterface();
		var mode = Game.Extension.TSingleton<Game.Context.CoreContext>._Get._GameMode;

		// The summon button shows only in DUNGEON mode, and the round counter only in ENDLESS
		// mode.
		NGUITools.SetActive(summonButton._CachedGameObject, mode == Game.Context.GAME_MODE.DUNGEON);
		NGUITools.SetActive(roundLabel.cachedTransform.parent.gameObject, mode == Game.Context.GAME_MODE.ENDLESS);

		GameLayerInterface.SetLabelText(coinLabel, "0");
		GameLayerInterface.SetLabelText(scoreLabel, "0");
		
		switch(mode)
		{
		case Game.Context.GAME_MODE.DUNGEON:
			// DUNGEON hides the score panel and shows the stage theme, read from the lobby with 1
			// as the default. The stage number itself is written later by RefreshLevelInfo.
			NGUITools.SetActive(scoreLabel.transform.parent.gameObject, false);
			int levelIndex = (int) InterfaceManager.RequestVariable<LobbyDungeonInterface>("levelIndex", 1);
			int theme = (int) InterfaceManager.RequestVariable<LobbyDungeonInterface>("selectedTheme", 1);
			GameLayerInterface.SetThemeSprite(stageSprite, theme);
			break;
		default:
			// Other modes hide the stage panel, and BOSS also hides the coin panel, so ENDLESS
			// shows both score and coins.
			NGUITools.SetActive(stageLabel.transform.parent.gameObject, false);
			if (mode == Game.Context.GAME_MODE.BOSS)
			{
				NGUITools.SetActive(coinLabel.transform.parent.gameObject, false);
			}
			break;
		}
		
		// Resetting here makes the coin label, which was just set to "0", agree with the total
		// that RefreshCoin adds to.
		coinCount = 0;
		
		// 作戦ボタン
		summonButton.Init();
		
		// 主人公&タグ初期化
		InitPlayerImages();

		// バフボタン初期化
		RefreshBuffIcons();
		
		ActiveAutoButton(Game.Extension.TSingleton<Game.Context.CoreContext>._Get.IsAutoButtonEnabled());
	}

	/// <summary>
	/// Looks up the button under this transform and only toggles it when its active state differs.
	/// May return null if no such component exists.
	/// </summary>
	public AutoplayButton ActiveAutoButton(bool enabled) 
	{
		var button = Game.Extension.Utils.UnityUtils.GetComponent<AutoplayButton>(_CachedTransform);
		if(null != button && enabled != button._CachedGameObject.activeSelf)
		{
			button._CachedGameObject.SetActive(enabled);
		}
		return button;
	}
	
	/// <summary>
	/// An index outside the list returns null and changes nothing. With 3 buttons, index 3 returns
	/// null.
	/// </summary>
	public SkillButton ActiveSkillButton(int index, bool enabled)
	{
		SkillButton button = null;
		if(index < 0 || index > skillButtons.Count - 1)
		{
			return button;
		}
		
		button = skillButtons[index];
		button._CachedGameObject.SetActive(enabled);
		return button;
	}
	
	public TagButton ActiveTagButton(int index, bool enabled)
	{
		TagButton button = null;
		if(index < 0 || index > tagButtons.Count - 1)
		{
			return button;
		}
		
		button = tagButtons[index];
		button._CachedGameObject.SetActive(enabled);
		return button;
	}
	
	/// <summary>
	/// Character ID 0 is rejected. An existing button at tagIndex is reused; otherwise a new one is
	/// appended, so list position matches tagIndex only when indices are added in order from 0.
	/// </summary>
	public TagButton AddTagButton(int tagIndex, uint characterId)
	{
		TagButton button = null;
		if(characterId <= 0)
		{
			return button;
		}
		
		if(tagIndex < tagButtons.Count)
		{
			button = tagButtons[tagIndex];
		}
		else
		{
			GameObject obj = Game.Extension.Utils.UnityUtils.LoadGenerate<GameObject>("GUI/Widget/_TagWidget");
			obj.transform.parent = tagButtonPivot.transform;
			obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			button = obj.GetComponent<TagButton>();
			tagButtons.Add(button);
		}
		
		// Tag buttons stack downward 108 units apart: index 2 sits at y = -216.
		Vector3 position = new Vector3(0, -108f * tagIndex, 0);
		button._CachedTransform.localPosition = position;
		button._CachedGameObject.SetActive(true);
		button.ChangeTexture(characterId);
		button.SetTagIndex(tagIndex);

		return button;
	}

	/// <summary>
	/// skillIndex is 1-based. Slot skillIndex-1 is reused when it exists, or a new button is
	/// created and appended.
	/// </summary>
	private void AddSkillButton(int skillIndex, Game.Data.SkillData data)
	{
		SkillButton button = null;
		if(skillIndex-1 < skillButtons.Count)
		{
			button = skillButtons[skillIndex -1];
		}

		if(null == button)
		{
			GameObject obj = Game.Extension.Utils.UnityUtils.LoadGenerate<GameObject>("GUI/Widget/SkillButton");
			obj.transform.parent = skillPivot.transform;	
			obj.transform.localScale = Vector3.one;		
			button = obj.GetComponent<SkillButton>();
			skillButtons.Add(button);
		}

		// The tooltip title and body are built from localized format strings filled with the
		// skill's name and description.
		TipsSource tooltip = button.GetComponentInChildren<TipsSource>();
		if(null != tooltip)
		{
			tooltip._TipsTitle = string.Format(Localization.Localize("UI_SKILL_TIPS_TITLE"), data.Skill_Name);
			tooltip._Tips = string.Format(Localization.Localize("UI_SKILL_TIPS"), data.Skill_Des);
		}

		button.ResetContent();

		// Skill buttons run leftward 124 units apart: index 1 sits at x = 0 and index 3 at x =
		// -248.
		Vector3 position = new Vector3(-124f * (skillIndex - 1f), 0, 0);
		button._CachedTransform.localPosition = position;
		button.ChangeSkillSprite(data.uiAtlasName, data.uiSpriteName);
		button.skillId = data.Skill_ID;
		// A skill ID seen before is pointed at the current button instead of being added twice,
		// which would throw.
		if(!skillButtonMap.ContainsKey(data.Skill_ID))
		{
			skillButtonMap.Add(data.Skill_ID, button);
		}
		else
		{
			skillButtonMap[data.Skill_ID] = button;
		}
	}

	/// <summary>
	/// tagIndex is not range-checked, so it must name an existing tag button. The portrait changes
	/// and the button's cooldown starts.
	/// </summary>
	private void ChangeTextureAndHeal(int tagIndex, uint characterId)
	{
		var button = tagButtons[tagIndex];
		button.ChangeTexture(characterId);
		button.StartCool();
	}

	#region ButtonEventHandler
	private void OnPauseGame()
	{
		PauseGame(true);
	}
	
	private void OnResumeGame()
	{
		PauseGame(false);
	}

	private void OnExitGame()
	{
		OnLeaveBattle();
	}
	
	/// <summary>
	/// Toggles the chat interface. Only when it ends up shown does it dispatch Enable.ChatLink with
	/// enablePlayer set to false.
	/// </summary>
	protected void OnLevelChat()
	{
		InterfaceManager.ShowInterface<ChatInterface, TweenScaleShowEffect>(!InterfaceManager.IsInterfaceShown<ChatInterface>());
		if(InterfaceManager.IsInterfaceShown<ChatInterface>())
		{
			InterfaceManager.DispatchEvent("Enable.ChatLink",
									HashParameters.Build("enablePlayer", false));
		}
	}
	#endregion

	#region OtherPrivateMethods
	/// <summary>
	/// ENDLESS and BOSS unpause and force the level to end locally. Other modes send a leave
	/// request first and only unpause, fade out and return to the lobby inside its onSuccess
	/// callback.
	/// </summary>
	private void OnLeaveBattle()
	{
		switch(Game.Extension.TSingleton<Game.Context.CoreContext>._Get._GameMode)
		{
		case Game.Context.GAME_MODE.ENDLESS:
			PauseGame(false);
			LevelManager._Controller.ForceEnd();
			break;
		case Game.Context.GAME_MODE.BOSS:
			PauseGame(false);
			LevelManager._Controller.ForceEnd();
			break;
		default:
			Game.Extension.TSingleton<Game.Context.DataCommunication.DataCommunicationManager>._Get.SendLeaveBattle(HashParameters.Build("onSuccess", (System.Action<System.Collections.Hashtable>)((System.Collections.Hashtable message) =>
			                                                                                                                              {
				PauseGame(false);
				FadeOutFromScene(() =>
				{
					OnReturnToLobbyFromOtherScenes();
				});
			})));
			break;
		}
	}

	/// <summary>
	/// Team member 0 fills the portrait, and members 1 onward become tag buttons. index advances
	/// only for members with a nonzero ID and found data, so gaps are packed: if member 1 is empty
	/// and member 2 is valid, member 2 gets tag index 0.
	/// </summary>
	private void InitPlayerImages()
	{
		// プレイヤークリーチャー
		characterHead._Enemy = false;
		characterHead.Init(GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMember(0));
		int index = 0;
		for(int k = 1;k < GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._MyTeams._BattleTeam.Count;k++)
		{
			if(k < tagButtons.Count)
			{
				// Hides the button at list position k before k's member is checked, so a skipped
				// member leaves that position hidden unless a later AddTagButton reactivates it.
				tagButtons[k]._CachedGameObject.SetActive(false);
			}
			var uniqueId = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData._MyTeams._BattleTeam.GetTeamMember(k);
			if(uniqueId <= 0)
			{
				continue;
			}
			var heroData = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.GetMyCharacterData(uniqueId);
			if(null == heroData)
			{
				continue;
			}
			AddTagButton(index++, heroData._ActorData.RolePID);
		}
	}
	
	private void RefreshBuffIcons()
	{
	}
	
	/// <summary>
	/// Pauses core time and shows the pause window together, or resumes and hides it, so the two
	/// cannot drift apart.
	/// </summary>
	private void PauseGame(bool pause)
	{
		Game.Extension.TSingleton<Game.Context.CoreContext>._Get.PauseTime(pause);
		InterfaceManager.ShowInterface(pauseWindow, pause);
	}

	#endregion

	#region EventRefreshHandler
	/// <summary>
	/// Gives the actor's non-normal skills consecutive slots from 1. Null entries and normal skills
	/// are skipped without using a slot.
	/// </summary>
	private void CreateSkillIcons(HashParameters parameters)
	{
		var actor = parameters.Get<Actor>("actor");
		var skillEnumerator = actor._ActorData._ActorData.skills.GetEnumerator();
		// 一部のボタンは非表示にしておく
		for(int i = 0;i < skillButtons.Count;i++)
		{
			skillButtons[i]._CachedGameObject.SetActive(false);
		}

		int skillIndex = 1;
		while(skillEnumerator.MoveNext())
		{
			if(skillEnumerator.Current == null)
			{
				continue;
			}
			// Entries arrive as object and are unboxed to uint, so the skills collection must hold
			// boxed uint values.
			var skillId = (uint)skillEnumerator.Current;
			if(actor._SkillComponent.IsNormalSkill(skillId))
			{
				continue;
			}
			var skillData = Game.Extension.TSingleton<Game.Data.DataManager>._Get.GetSkillData(skillId);
			AddSkillButton(skillIndex++, skillData);
		}

		// Every active skill tooltip anchors to the last assigned button's onSprite. With 3 skills
		// all anchor to skillButtons[2]; with none the loop does not run.
		for(int i = 0, skillCount = skillIndex - 1;i < skillCount;i++)
		{
			var tooltip = skillButtons[i].GetComponentInChildren<TipsSource>();
			if(null != tooltip)
			{
				tooltip._CustomAnchorPoint = skillButtons[skillCount - 1].onSprite.cachedTransform;
			}
		}
	}

	private void RefreshMainActor(HashParameters parameters)
	{
		// Asserts that the event carried a main actor, then updates the portrait sprite and its HP
		// display from that actor's properties.
		var main = parameters.Get<Actor>("main", null);
		Game.Extension.Utils.GeneralUtils.Assert(null != main);
		characterHead.SetCharacterSprite(main);
		RefreshHPInternal(main._PropertyComponent._HP, main._PropertyComponent._MaxHP, main);
	}

	/// <summary>
	/// Only DUNGEON shows a stage label, formatted level-area. Level 2 and area 3 give "2-3".
	/// </summary>
	private void RefreshLevelInfo(HashParameters parameters)
	{
		var mode = Game.Extension.TSingleton<Game.Context.CoreContext>._Get._GameMode;
		if(mode == Game.Context.GAME_MODE.DUNGEON)
		{
			var areaIndex = parameters.Get<int>("areaIndex", 1);
			int levelIndex = (int) InterfaceManager.RequestVariable<LobbyDungeonInterface>("levelIndex", 1);
			GameLayerInterface.SetLabelText(stageLabel, string.Format("{0}-{1}", levelIndex, areaIndex)); 
		}
	}

	/// <summary>
	/// On a character swap, re-dispatches Refresh.HP for the new main actor with delta 0 and
	/// updates the portrait. It then gives the tag button at index the outgoing actor's portrait
	/// and starts its cooldown.
	/// </summary>
	private void ExchangePlayerImages(HashParameters parameters)
	{
		var main = parameters.Get<Actor>("main");
		var dedicate = parameters.Get<Actor>("dedicate");
		var tagButtonIndex = parameters.Get<int>("index");
		
		InterfaceManager.DispatchEvent("Refresh.HP", 
		                        HashParameters.Build("actor", main,
		                                      "value", main._PropertyComponent._HP, 
		                                      "maxValue", main._PropertyComponent._MaxHP,
		                                      "delta", 0), false);
		
		characterHead.SetCharacterSprite(main);
		ChangeTextureAndHeal(tagButtonIndex, dedicate._ActorData._ActorData.RolePID);
	}
	
	private void RefreshScore(HashParameters parameters)
	{
		var mode = Game.Extension.TSingleton<Game.Context.CoreContext>._Get._GameMode;
		if(mode == Game.Context.GAME_MODE.BOSS || mode == Game.Context.GAME_MODE.ENDLESS)
		{
			var value = parameters.Get<int>("value");
			// The "#,###0" format groups thousands and keeps a single zero: 1234567 shows
			// "1,234,567" and 0 shows "0".
			GameLayerInterface.SetLabelText(scoreLabel, string.Format("{0:#,###0}", value));
		}
	}

	private void RefreshTime(HashParameters parameters)
	{
		// Negative times are clamped to zero. Only the Minutes and Seconds parts of the TimeSpan
		// are shown, so hours drop out: 3725 s displays "02:05".
		float remainingTime = parameters.Get<float>("value");
		if(remainingTime < 0)
		{
			remainingTime = 0;
		}
		var spanFormat = TimeSpan.FromSeconds(remainingTime);
		remainingTimeLabel.text = string.Format("{0:D2}:{1:D2}", spanFormat.Minutes, spanFormat.Seconds);
	}

	private void RefreshBossHP(HashParameters parameters)
	{
		var value = parameters.Get<int>("value");
		// maxValue defaults to 1 when absent, so value is then used directly as the bar fraction.
		var maxValue = parameters.Get<int>("maxValue", 1);
		hudContainer.SetBossHP((float)value / (float)maxValue);
	}

	private void RefreshCoin(HashParameters parameters)
	{
		// value is a delta, not a total. A total of 1200 plus 35 shows "1,235" on the label and
		// bubbles "35" over the actor's HUD. The label updates even when the actor has no
		// registered HUD.
		var coins = parameters.Get<int>("value");
		coinCount += coins;
		GameLayerInterface.SetLabelText(coinLabel, string.Format("{0:#,###0}", coinCount));
		var obj = parameters.Get<Actor>("actor");
		Transform node = obj._HudNode;
		if(!combatHUDs.ContainsKey(node))
		{
			return;
		}
		var hud = combatHUDs[node];
		hud.BubbleCoinText(coins.ToString());
	}

	private void RefreshWarning(HashParameters parameters)
	{
	}

	private void RefreshSkillCoolTime(HashParameters parameters)
	{
		var skillId = parameters.Get<uint>("skillId");
		var remaining = parameters.Get<float>("remaining");
		var total = parameters.Get<float>("total");
		var actor = parameters.Get<Actor>("actor");
		// Only player actors drive skill buttons. Unknown skill IDs leave button null and are
		// ignored.
		if(actor.IsPlayer())
		{
			SkillButton button;
			skillButtonMap.TryGetValue(skillId, out button);
			if(null != button)
			{
				button.SetSkillCoolTime(remaining, total);
			}
		}
	}
	
	private void ActivateLevelEnd(HashParameters parameters)
	{
		// Closes every other interface and hides the boss bar before the result window is shown
		// with the event's parameters.
		InterfaceManager.CloseAllInterfacesBut<LevelInterface>();
		hudContainer.ShowBossHPBar(false);
		levelResultWindow.Show(true, parameters);
	}
	
	private void ActivateRound(HashParameters parameters)
	{
		int endlessRound = parameters.Get<int>("round", 0);
		// Stores the round number for other interfaces, reports it to mission checks, then shows
		// the round window. A missing round counts as 0.
		InterfaceManager.RegisterVariable<LevelInterface>("endlessRound", endlessRound);
		Game.Extension.TSingleton<Game.Context.Mission.MissionManager>._Get.CheckMissionStatus(HashParameters.Build("endlessRoundCount", endlessRound));
		roundWindow.Show(true, parameters);
	}
	
	/// <summary>
	/// Chains two tweens on the start window. It first slides in from x=960 to 0 over 0.3 s after a
	/// 0.1 s delay. When that finishes, it slides out to x=-960 over 0.2 s after a 0.5 s delay, and
	/// then the caller's onComplete runs.
	/// </summary>
	private void ActivateStart(HashParameters parameters)
	{
		Action<object> initEffect1 = (obj) =>
		{
			var moveEffect = (TweenMoveShowEffect)obj;
			moveEffect._MoveFrom = new Vector3(960, 0, 0);
			moveEffect._MoveTo = new Vector3(0, 0, 0);
			moveEffect._LastTime = 0.3f;
			moveEffect._DelayTime = 0.1f;
			moveEffect._EaseType = iTween.EaseType.easeOutQuad;
		};
		
		Action<object> initEffect2 = (obj) =>
		{
			var moveEffect = (TweenMoveShowEffect)obj;
			moveEffect._MoveFrom = new Vector3(0, 0, 0);
			moveEffect._MoveTo = new Vector3(-960, 0, 0);
			moveEffect._LastTime = 0.2f;
			moveEffect._DelayTime = 0.5f;
			moveEffect._EaseType = iTween.EaseType.easeInQuad;
		};
		
		Action<object> onFinished2 = (obj) =>
		{
			var call = parameters.Get<Action>("onComplete");
			Game.Extension.Utils.GeneralUtils.Invoke(ref call, true);
		};
		
		Action<object> onFinished1 = (obj) =>
		{
			startWindow.AddEffect<TweenMoveShowEffect>(false, onFinished2, initEffect2);
		};

		startWindow.AddEffect<TweenMoveShowEffect>(true, onFinished1, initEffect1);
	}
	
	private void ActivateDisWarning(HashParameters parameters)
	{
		var actor = parameters.Get<Actor>("actor");
		var node = actor._HudNode;
		// Actors without a registered HUD node get no warning.
		if(combatHUDs.ContainsKey(node))
		{
			var hud = combatHUDs[node];
			hud.ShowWarning(parameters);
		}
	}

	private void ActivateBountyResultWindow(HashParameters parameters)
	{
		Game.Context.Friend.UserData userData = GlobalMonoSingleton<Game.Context.Friend.FriendManager>._Get.userData;
		// MAX is the default when no hunter type is given and is asserted against. The result
		// window opens only from the completion callback.
		var hunterType = parameters.Get<Game.Data.BOUNTY_HUNTERS>("hunterType", Game.Data.BOUNTY_HUNTERS.MAX);
		Game.Extension.Utils.GeneralUtils.Assert(hunterType != Game.Data.BOUNTY_HUNTERS.MAX);
		userData._BountyHunters.AskCompleteBountyMission(hunterType, () => 
		{
			bountyResultWindow.Show(true, parameters);
		});
	}

	private void ActivateSummary(HashParameters parameters)
	{
		// Hides the result window and shows the summary interface in its place.
		levelResultWindow.Show(false);
		InterfaceManager.ShowInterface<LevelSummaryInterface>(true);
	}
	
	private void AddHPRate(HashParameters parameters)
	{
		var index = parameters.Get<int>("index");
		var value = parameters.Get<float>("value");
		// index is not range-checked against tagButtons.
		tagButtons[index].AddHPRate(value);
	}	
	#endregion
}
