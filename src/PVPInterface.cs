/*
 * Battle HUD for PVP matches. BeforeStart subscribes four event handlers, and OnShowInterface
 * builds one head widget per battle-team slot for each side, keyed by team position. HP and
 * skill-cooldown updates find the actor's side with IsPVPEnemy and its slot with
 * GetTeamMemberIndex, then forward to that head. At level end the result window slides in and out,
 * the end-of-PVP request goes to the server, and ReceiveEndPVP updates win records, shows the
 * summary and stores the new score.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;
using Game.Context.Friend;
using Game.Context.Item;
using Game.Extension.Utils;
using System.Collections;
using System;
using Game.Data;
using Game.Extension.Asset;

public class PVPInterface : BaseLevelInterface
{
	public Transform[] myPlayersPivots;   //我方玩家挂载头像节点
	public Transform[] counterPlayersPivots;   //敌方玩家挂载头像节点
	
	public InterfaceWindow PVPVSInfoWindow;
	public InterfaceWindow PVPResultWindow;
	
	public WWWTexture myProfileTexture;
	public WWWTexture counterProfileTexture;
	public UILabel myNameLabel;
	public UILabel counterNameLabel;
	
	public UILabel timeLabel;
	/// <summary>
	/// Set in ActivateLevelEnd and read later, both in the end request and in ReceiveEndPVP, to
	/// decide win or loss.
	/// </summary>
	private LEVEL_END_REASON endReason;
	
	/// <summary>
	/// Slots are indexed by team position and stay null until CreatePVPPlayerInfo fills them.
	/// </summary>
	private CharacterHead[] myPVPPlayers = new CharacterHead[Constant._Max_TeamHerosCount];
	private CharacterHead[] counterPVPPlayers = new CharacterHead[Constant._Max_TeamHerosCount];
	
	
	protected override void BeforeStart()
	{
		base.BeforeStart();
        RegisterEventHandler("Activate.LevelEnd", ActivateLevelEnd);
        RegisterEventHandler("Activate.PVPVSInfo", ActivatePVPVS);
        RegisterEventHandler("Refresh.Time", RefreshTime);
        RegisterEventHandler("Refresh.SkillCoolTime", RefreshSkillCoolTime);
	}
	
	protected override CombatHUD RefreshHPInternal(int HP, int maxHP, Actor actor)
	{
		// The base HUD result is returned on every path; an index outside the table leaves the
		// heads untouched.
		CombatHUD obj = base.RefreshHPInternal(HP, maxHP, actor);
		
		CharacterHead[] playersTable = actor.IsPVPEnemy() ? counterPVPPlayers : myPVPPlayers;
		Team team = actor.IsPVPEnemy() ? GlobalMonoSingleton<FriendManager>._Get.enemyData._MyTeams._BattleTeam : GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;
		int index = team.GetTeamMemberIndex(actor._UniqueID);
		if (index < 0 || index >= playersTable.Length)
		{
			return obj;
		}
		
		playersTable[index].SetHP(HP, maxHP);
		return obj;
	}
	
	public override void OnShowInterface()
	{
		Team team = GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;
		// Team position i also indexes the pivot arrays, so each pivot array needs at least
		// team.Count entries.
		for (int i = 0; i < team.Count; i++)
		{
			CreatePVPPlayerInfo(GlobalMonoSingleton<FriendManager>._Get.userData._MyHeros.GetCharacter(team.GetTeamMember(i)), i, true);
		}
		
		GameLayerInterface.SetLabelText(myNameLabel, GlobalMonoSingleton<FriendManager>._Get.userData.roleName);
		
		team = GlobalMonoSingleton<FriendManager>._Get.enemyData._MyTeams._BattleTeam;
		for (int i = 0; i < team.Count; i++)
		{
			CreatePVPPlayerInfo(GlobalMonoSingleton<FriendManager>._Get.enemyData._MyHeros.GetCharacter(team.GetTeamMember(i)), i, false);
		}
		
		GameLayerInterface.SetLabelText(counterNameLabel, GlobalMonoSingleton<FriendManager>._Get.enemyData.roleName);
	}
	
	private void CreatePVPPlayerInfo(HeroDataBase character, int teamPos, bool myPlayers)
	{
		// A missing hero only logs and leaves its slot empty.
		if (null == character)
		{
			Debug.Log("#Character unique ID can't be zero!");
			return ;
		}
		
		CharacterHead[] playersTable = myPlayers ? myPVPPlayers : counterPVPPlayers;
		CharacterHead playerInfo = playersTable[teamPos];
		Transform pivot = myPlayers ? myPlayersPivots[teamPos] : counterPlayersPivots[teamPos];
		
		// The head is loaded and parented at the pivot only the first time; later shows reuse it
		// and just reinitialise it.
		if (null == playerInfo)
		{
			playerInfo = UnityUtils.LoadGenerate<CharacterHead>("GUI/Widget/PlayerInfo");
			playerInfo._CachedTransform.parent = pivot;
			playerInfo._CachedTransform.localPosition = Vector3.zero;
			playerInfo._CachedTransform.localScale = Vector3.one;
		}
		playersTable[teamPos] = playerInfo;
		playerInfo._Enemy = !myPlayers;
		playerInfo.Init(character._UniqueID);
	}
	
	private void RefreshSkillCoolTime(HashParameters parameters)
	{
		uint skillId = parameters.Get<uint>("skillId");
		float remaining = parameters.Get<float>("remaining");
		float total = parameters.Get<float>("total");
		Actor actor = parameters.Get<Actor>("actor");
		
		CharacterHead[] playersTable = actor.IsPVPEnemy() ? counterPVPPlayers : myPVPPlayers;
		Team team = actor.IsPVPEnemy() ? GlobalMonoSingleton<FriendManager>._Get.enemyData._MyTeams._BattleTeam : GlobalMonoSingleton<FriendManager>._Get.userData._MyTeams._BattleTeam;
		// Same side and slot lookup as RefreshHPInternal; an index outside the table is ignored.
		int index = team.GetTeamMemberIndex(actor._UniqueID);
		if (index < 0 || index >= playersTable.Length)
		{
			return ;
		}
		playersTable[index].SetSkillCoolTime(skillId, remaining, total);
	}
	
	private void ActivateLevelEnd(HashParameters parameters)
	{
		// The summary page gets the end reason now, defaulting to LEVEL_FAILED when the event
		// omits it.
		InterfaceManager.RegisterVariable<LevelSummaryInterface>("endReason", parameters.Get<LEVEL_END_REASON>("endReason", LEVEL_END_REASON.LEVEL_FAILED));
		System.Action<object> openParameters = delegate(object obj) 
		{
			TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
			effect._MoveFrom = new Vector3(960, 0, 0);
			effect._MoveTo =  Vector3.zero;
			effect._LastTime = 0.8f;
			effect._EaseType = iTween.EaseType.easeOutQuad;
		};

		System.Action<object> closeParameters = delegate(object obj) 
		{
			TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
			effect._MoveFrom =  Vector3.zero;
			effect._MoveTo = new Vector3(-960, 0, 0);
			effect._LastTime = 0.6f;
			effect._DelayTime = 1.0f;
			effect._EaseType = iTween.EaseType.easeInQuad;
		};
		
		endReason = parameters.Get<LEVEL_END_REASON>("endReason", LEVEL_END_REASON.LEVEL_FAILED);
		// Runs after the slide-out ends; pvpMode is read from the prebattle page at that moment,
		// and the reply goes to ReceiveEndPVP.
		System.Action<object> effectFinished = delegate(object obj) 
		{
			TSingleton<global::Game.Context.DataCommunication.DataCommunicationManager>._Get.SendEndPVP (
				HashParameters.Build("pvpMode", (PVP_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode"), "pvpEndReason", this.endReason,
				"onSuccess", (Action<Hashtable>)this.ReceiveEndPVP));
		};
			
		System.Action<object> windowAnimationIn = delegate(object obj) 
		{
			PVPResultWindow.AddEffect<TweenMoveShowEffect>(true, effectFinished, closeParameters);
		};
		
		// Chain: slide in from x=960 to centre over 0.8 s, then after a 1 s delay slide out to
		// x=-960 over 0.6 s, then send the request.
		PVPResultWindow.AddEffect<TweenMoveShowEffect>(true, windowAnimationIn, openParameters);
	}
	
	private void ActivatePVPVS(HashParameters parameters)
	{
	
		System.Action<object> openParameters = delegate(object obj) 
		{
			TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
			effect._MoveFrom = new Vector3(960, 0, 0);
			effect._MoveTo =  Vector3.zero;
			effect._LastTime = 0.8f;
			effect._EaseType = iTween.EaseType.easeOutQuad;
		};

		System.Action<object> closeParameters = delegate(object obj) 
		{
			TweenMoveShowEffect effect = (TweenMoveShowEffect)obj;
			effect._MoveFrom =  Vector3.zero;
			effect._MoveTo = new Vector3(-960, 0, 0);
			effect._LastTime = 0.6f;
			effect._DelayTime = 1f;
			effect._EaseType = iTween.EaseType.easeInQuad;
		};
		
		// The onComplete action is read from the event's parameters only when the slide-out
		// finishes.
		System.Action<object> effectFinished = delegate(object obj) 
		{
			System.Action callback = parameters.Get<System.Action>("onComplete");
			GeneralUtils.Invoke(ref callback, true);
		};
			
		System.Action<object> windowAnimationIn = delegate(object obj) 
		{
			PVPVSInfoWindow.AddEffect<TweenMoveShowEffect>(true, effectFinished, closeParameters);
		};
		
		// Same 960 to 0 to -960 slide as the result window, ending in the caller's onComplete
		// instead of a server request.
		PVPVSInfoWindow.AddEffect<TweenMoveShowEffect>(true, windowAnimationIn, openParameters);
	}
	
	private void RefreshTime(HashParameters parameters)
	{
		float time = parameters.Get<float>("time", 0f);
		
		// Minutes is only the minutes component, so hours drop out: 75.6 s shows "01:15", and 3725
		// s shows "02:05".
		TimeSpan timeSpan = TimeSpan.FromSeconds((double)time);
		timeLabel.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
	}

	private void ReceiveEndPVP( Hashtable message)
	{
		Hashtable data = HashParameters.Get<Hashtable>(message, "data", null);
		PVP_MODE pvpMode = (PVP_MODE)(int)InterfaceManager.RequestVariable<PrebattleInterface>("pvpMode");
		UserData user = GlobalMonoSingleton<FriendManager>._Get.userData;
		// The current score is the money of the mode's type, read before SetMoney overwrites it.
		int curScore = (int)user.GetMoney((pvpMode == PVP_MODE.NEWPLAYER ? MONEY_TYPE.MT_NEW : MONEY_TYPE.MT_MASTERS));
        // The server sends the new total, not the gain; when the key is absent it defaults to
        // curScore, so the gain is 0.
        int gainScore = HashParameters.Get<int>(data, (pvpMode == PVP_MODE.NEWPLAYER ? "CurMoney_New" : "CurMoney_Master"), curScore);
        bool isWin = endReason == LEVEL_END_REASON.LEVEL_CLEAR;
		// Only NEWPLAYER and MASTER touch the records; other modes go straight to the summary.
		switch (pvpMode)
		{
		case PVP_MODE.NEWPLAYER:
	
			// A win raises both the consecutive-win counter and the total wins; a loss resets only
			// the consecutive counter. Both are bytes, so 255 + 1 casts to 0.
			user._Records._PNCWNum = isWin ? (byte)(user._Records._PNCWNum + 1) : (byte)0;
			user._Records._PNWNum = isWin ? (byte)(user._Records._PNWNum + 1) : user._Records._PNWNum;
			break;
		
		case PVP_MODE.MASTER:
			
			user._Records._PMCWNum = isWin ? (byte)(user._Records._PMCWNum + 1) : (byte)0;
			user._Records._PMWNum = isWin ? (byte)(user._Records._PMWNum + 1) : user._Records._PMWNum;
			break;
		}
		
        InterfaceManager.ShowInterface<LevelSummaryInterface>(true);
        // Example: curScore 1200 and a server total of 1230 give gainScore 30 in the summary, and
        // then 1230 is stored.
        InterfaceManager.DispatchEvent("Refresh.PVPSummary", HashParameters.Build (
			"curScore", (int)curScore,
			"gainScore", (int)(gainScore - curScore),
			"mode", pvpMode));
			
        GlobalMonoSingleton<FriendManager>._Get.userData.SetMoney(pvpMode == PVP_MODE.NEWPLAYER ? MONEY_TYPE.MT_NEW : MONEY_TYPE.MT_MASTERS, (uint)gainScore);
	}
}
