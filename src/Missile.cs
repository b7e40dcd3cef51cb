  /*
   * Flies an effect toward a target and applies one skill hit on arrival. Init sets the speed and
   * a lifetime derived from the skill range. Play switches the state to MOVING, and MissileTick
   * advances the states MOVING → HIT → DESTROY, one step per tick. The tick runs in FixedUpdate in
   * PVP mode and in Update otherwise, and a lifetime that runs out forces the DESTROY state.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Extension;
  using Game.Extension.Utils;

  public class Missile : EfxInstance
  {
      public enum MISSILE_STATE
      {
          NONE = 0,
          MOVING = 1,
          HIT = 2,
          DESTROY = 3
      }

      public enum MISSILE_TYPE
      {
          CROSS = 0,
          NO_CROSS = 1
      }

      protected uint id;
      protected ObjectInstance target;
      protected MISSILE_TYPE type;
      protected MISSILE_STATE state;
      protected float lifeTime;
      protected float remainTime;
      protected float moveSpeed;

      public void Init(Actor ac, uint id, MISSILE_TYPE type, float moveSpeed, ObjectInstance target)
      {
          base.Init(ac);
          this.id = id;
          this.target = target;
          this.type = type;
          // A speed of zero or less is replaced by 10.
          this.moveSpeed = moveSpeed > 0 ? moveSpeed : 10f;

          // Without a target, lifeTime keeps its default of 0, and the countdown in MissileTick
          // never runs.
          if (null != target)
          {
              var length = (ac.GetPosition() - target.GetPosition()).magnitude;
              float range = ac._SkillComponent.GetSkillRange(id);
              // When the target is beyond the skill range, the missile's current distance to the
              // target is used as the range instead.
              if (length > range)
              {
                  range = (GetPosition() - target.GetPosition()).magnitude;
              }
              // Gives three times the flight time over the range. For example, a range of 8 at
              // speed 10 gives 2.4 s.
              lifeTime = range * 3 / this.moveSpeed;
          }
          state = MISSILE_STATE.NONE;
      }

      public override void Play()
      {
          base.Play();
          state = MISSILE_STATE.MOVING;
      }

      /// <summary>
      /// Actors are aimed at 60% of their height, and any other object at 1 unit above its
      /// position.
      /// </summary>
      private float GetTargetHeight()
      {
          float height = 1f;
          if (target is Actor)
          {
              var ac = target as Actor;
              height = ac.GetHeight() * 0.6f;
          }
          return height;
      }

      /// <summary>
      /// The critical roll works as in Casting: when CritHitId is set, a roll against CritRate
      /// swaps in the critical hit data.
      /// </summary>
      private void OnHitTarget()
      {
          if (null == target)
          {
              return;
          }

          var skillData = TSingleton<DataManager>._Get.GetSkillData(id);
          SkillResult result = new SkillResult();
          result.isCritical = false;
          result.hitData = TSingleton<DataManager>._Get.GetHitData(skillData.NormalHitId);

          //计算暴击
          if (skillData.CritHitId != 0)
          {
              if (GeneralUtils.IsRandomInRange(skillData.CritRate))
              {
                  result.hitData = TSingleton<DataManager>._Get.GetHitData(skillData.CritHitId);
                  result.isCritical = true;
              }
              else
              {
                  result.isCritical = false;
              }
          }


          owner.DoHitTarget(GetPosition(), target, skillData, result);
      }

      private void MissileTick()
      {
          // The countdown applies only while lifeTime is positive. Reaching zero overrides
          // whatever state the missile is in.
          if (lifeTime > 0)
          {
              lifeTime -= Time.deltaTime;
              if (lifeTime <= 0)
              {
                  state = MISSILE_STATE.DESTROY;
              }
          }

          switch (state)
          {
              // The missile advances at most moveSpeed × deltaTime toward the aim point each tick
              // and faces along the step it just took.
              case MISSILE_STATE.MOVING:
                  if (null != target)
                  {
                      Vector3 curPos = _CachedTransform.position;
                      Vector3 dest = target.GetPosition();
                      dest.y += GetTargetHeight();
                      Vector3 newPos = Vector3.MoveTowards(curPos, dest, moveSpeed * Time.deltaTime);
                      SetPosition(newPos);

                      // The distance is measured from the position before this tick's move. HIT is
                      // set once the missile starts a tick within 0.1 units of the aim point, and
                      // the hit is applied on the following tick.
                      Vector3 newDist = dest - curPos;
                      if (newDist.sqrMagnitude < 0.01f)
                      {
                          state = MISSILE_STATE.HIT;
                      }
                      else
                      {
                          dest.y += GetTargetHeight();
                          SetRotation(Quaternion.LookRotation(newPos - curPos));
                      }
                  }
                  else
                  {
                      // A lost target destroys the missile without applying any hit.
                      state = MISSILE_STATE.NONE;
                      _CachedGameObject.Destroy();
                  }
                  break;

              // The hit is applied once, and the following tick handles destruction.
              case MISSILE_STATE.HIT:
                  OnHitTarget();
                  state = MISSILE_STATE.DESTROY;
                  break;

              // Destroys the profile's game object, so efxProfile must be non-null by this point.
              case MISSILE_STATE.DESTROY:
                  efxProfile.gameObject.Destroy();
                  break;
          }
      }

      protected override void OnUpdate()
      {
          if (CoreContext._Get._GameMode != GAME_MODE.PVP)
          {
              MissileTick();
          }
      }

      protected override void OnFixedUpdate()
      {
          if (CoreContext._Get._GameMode == GAME_MODE.PVP)
          {
              MissileTick();
          }
      }
  }
