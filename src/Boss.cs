  /*
   * Drives a world boss actor. It is set up in a fixed order, with HP taken from the world-boss
   * formula, and it picks skills through weighted random rolls in list order. Each skill start
   * increments the level's BossController round counter, positive RefreshHP values add score to
   * it, and animation events in the skill clips call back into the controller for callouts, ground
   * gimmicks and wide attacks. Every controller access casts LevelManager._Controller to
   * BossController.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Context.Item;
  using Game.Extension;
  using Game.Extension.Utils;

  public class Boss : Actor
  {
      private float prevSkillTime;
      private int upIndex;

      /// <summary>
      /// The order matters: bind nodes are located before components are built. HP is assigned
      /// after InitComponents and comes from Formula.GetWorldBossHP for this ID, not from the actor
      /// data. The state change to IDLE comes last.
      /// </summary>
      public override void Init(ActorDataBase acData)
      {
          upIndex = 1;
          _ActorData = acData;
          _ID = acData._ID;
          InitBindNode();
          InitComponents();
          InitAIState();
          _PropertyComponent._HP = Formula.GetWorldBossHP(_ID);
          InitHUD();
          ChangeState(AI_STATE_ID.IDLE);
      }

      protected override void InitComponents()
      {
          base.InitComponents();
      }

      public override void DoCommand(ref HashParameters param)
      {
          base.DoCommand(ref param);
      }

      /// <summary>
      /// Puts every configured skill on cooldown, for example at the start of a fight. Indices run
      /// over the actor data's skills list.
      /// </summary>
      public void AddStartCD()
      {
          for (int i = 0; i < _ActorData._ActorData.skills.Count; ++i)
          {
              uint skillId = GetSkillIdFromIndex(i);
              _SkillComponent.AddSkillCD(skillId);
          }
      }

      /// <summary>
      /// Walks the skills in list order and returns the first one that is usable, has a positive
      /// rate and passes its random roll. If none qualifies, it returns normalSkill. A later skill
      /// is only tried after every earlier one fails, so with probabilities p1 and p2 the second is
      /// chosen about (1 − p1) × p2 of the time.
      /// </summary>
      public override uint GetSkillFromSkillRate()
      {
          // rates is indexed with the same i as skills, so skillRates must have at least as many
          // entries as skills.
          var rates = _ActorData._ActorData.skillRates.ToArray();
          uint skill = _ActorData._ActorData.normalSkill;
          for (int i = 0; i < _ActorData._ActorData.skills.Count; ++i)
          {
              uint skillId = GetSkillIdFromIndex(i);
              if (_SkillComponent.IsUsable(skillId) && rates[i] > 0 && GeneralUtils.IsRandomInRange(rates[i]))
              {
                  skill = skillId;
                  break;
              }
          }

          return skill;
      }

      private void DoWideAttack(string param)
      {
          // These handlers are reached only from OnAnimationEvent, with a parameter string already
          // checked to be non-empty and not "0".
          BossController controller = LevelManager._Controller as BossController;
          controller.WideAttack(param);
          Debug.Log("# DoWideAttack");
      }

      private void DoGroundAttack(string param)
      {
          BossController controller = LevelManager._Controller as BossController;
          controller.CreateGimmick(param);
      }

      private void DoCallout(string param)
      {
          BossController controller = LevelManager._Controller as BossController;
          // The controller decides whether a callout is currently allowed. If it is not, the event
          // is dropped without logging.
          if (controller.CanCallout())
          {
              controller.Callout(param);
          }
      }

      public override void UseSkill(uint id)
      {
          // A skill is ignored while the boss is dead, when the skill is not usable, or when it is
          // the skill already in progress, so repeated requests do not restart it.
          var shouldSkip = IsDead() || !_SkillComponent.IsUsable(id) || (id == _SkillComponent.GetUsingSkill());
          if (shouldSkip)
          {
              return;
          }

          if (null == _Target)
          {
              // With no current target, the closest actor found by GetClosestActorWithinSight(0f)
              // becomes the target before the skill starts.
              _Target = GetClosestActorWithinSight(0f);
          }

          _SkillComponent.StartSkill(id);
          prevSkillTime = Time.time;
          BossController controller = LevelManager._Controller as BossController;
          // The round counter on the controller goes up once per successful skill start.
          controller.bossRound++;
      }

      /// <summary>
      /// Only positive values add score and trigger the flash. The score is 5% of the value rounded
      /// down: 250 gives 12, and 19 gives 0.
      /// </summary>
      public override void RefreshHP(int val)
      {
          if (val > 0)
          {
              var controller = LevelManager._Controller as BossController;
              controller.AddScore(Mathf.FloorToInt((val) * 0.05f));
              Twinking();
          }

          base.RefreshHP(val);
      }

      /// <summary>
      /// Overridden with an empty body, so the base escape behavior never runs for a boss.
      /// </summary>
      public override void DoEscape() { }

      /// <summary>
      /// Returns true on every call. prevSkillTime is not consulted here.
      /// </summary>
      public bool IsSkillDeltaTimeReached()
      {
          BossController controller = LevelManager._Controller as BossController;
          return true;
      }

      /// <summary>
      /// The base handler runs before the null check, so it also receives a null event.
      /// </summary>
      protected override void OnAnimationEvent(AnimationEvent animationEvent)
      {
          base.OnAnimationEvent(animationEvent);
          if (null == animationEvent)
          {
              Debug.LogError("AnimationEvent is null, receiver:" + name);
              return;
          }

          // The event's int parameter selects the boss action, and its string parameter is passed
          // through to the controller. Values outside the three boss cases fall through the switch
          // without effect.
          var eventType = (KEY_EVENT_TYPE)animationEvent.intParameter;
          switch (eventType)
          {
              case KEY_EVENT_TYPE.BOSS_CALLOUT:
                  {
                      var param = animationEvent.stringParameter;
                      // An empty string or "0" counts as no parameter and is logged as an error
                      // instead of being acted on.
                      if (!string.IsNullOrEmpty(param) && !GeneralUtils.IsStringEqual(animationEvent.stringParameter, "0"))
                      {
                          DoCallout(param);
                      }
                      else
                      {
                          Debug.LogError("The param in animation event of Boss callout is invalid.");
                      }
                  }
                  break;

              case KEY_EVENT_TYPE.BOSS_GROUND:
                  {
                      var param = animationEvent.stringParameter;
                      if (!string.IsNullOrEmpty(param) && !GeneralUtils.IsStringEqual(animationEvent.stringParameter, "0"))
                      {
                          DoGroundAttack(param);
                      }
                      else
                      {
                          Debug.LogError("The param in animation event of Boss callout is invalid.");
                      }
                  }
                  break;

              case KEY_EVENT_TYPE.BOSS_WIDE:
                  {
                      var param = animationEvent.stringParameter;
                      if (!string.IsNullOrEmpty(param) && !GeneralUtils.IsStringEqual(animationEvent.stringParameter, "0"))
                      {
                          DoWideAttack(param);
                      }
                      else
                      {
                          Debug.LogError("The param in animation event of Boss callout is invalid.");
                      }
                  }
                  break;
          }
      }
  }
