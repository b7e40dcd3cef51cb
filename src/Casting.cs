  /*
   * Plays a skill effect at a target's position and applies the skill's hits there repeatedly over
   * time. Play places and orients the effect and then starts the CastingTick coroutine. That
   * coroutine loads the skill data and calls HitTarget HitCount times, HitInterval seconds apart.
   * Each hit rolls for a critical and routes the result through the owning actor's DoHitTarget.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Extension;
  using Game.Extension.Utils;
  using System.Collections;

  public class Casting : EfxInstance
  {
      protected ObjectInstance target;
      protected uint id;

      /// <summary>
      /// The owner, the skill id and the target must all be set before Play, which reads the
      /// target's position and the owner's rotation.
      /// </summary>
      public virtual void Init(Actor ac, uint id, ObjectInstance target)
      {
          base.Init(ac);
          this.id = id;
          this.target = target;
      }

      public override void Play()
      {
          SetPosition(target.GetPosition());
          _CachedTransform.localRotation = owner._CachedTransform.localRotation;
          base.Play();

          // The coroutine is started by name, so the string must match the method name exactly.
          StartCoroutine("CastingTick");
      }

      /// <summary>
      /// With HitCount 3 and HitInterval 0.5, hits land at 0 s, 0.5 s and 1.0 s, and the coroutine
      /// ends after a further 0.5 s wait. A count of zero or less logs an error and applies no
      /// hits.
      /// </summary>
      IEnumerator CastingTick()
      {
          var skillData = TSingleton<DataManager>._Get.GetSkillData(id);
          var hitCount = skillData.HitCount;
          var hitInterval = skillData.HitInterval;

          if (hitCount <= 0)
          {
              Debug.LogError("Casting HitCount is Invalid number:" + hitCount);
          }
          while (hitCount > 0)
          {
              HitTarget(skillData);
              --hitCount;
              yield return new WaitForSeconds(hitInterval);
          }
          yield break;
      }

      /// <summary>
      /// Each hit starts from the normal hit data. When the skill defines a critical hit id, a roll
      /// against CritRate can swap in the critical hit data and flag the result.
      /// </summary>
      private void HitTarget(SkillData skillData)
      {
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

          // The hit is reported from the effect's own position, which Play set to the target's
          // position at cast time.
          owner.DoHitTarget(GetPosition(), target, skillData, result);
      }

      /// <summary>
      /// Draws the skill's area-of-effect radius in the editor as a yellow sphere around the
      /// effect.
      /// </summary>
      void OnDrawGizmos()
      {
          Color color = Color.yellow;
          Gizmos.color = color;
          var skillData = TSingleton<DataManager>._Get.GetSkillData(id);
          Gizmos.DrawSphere(GetPosition(), skillData.AOE_Range);
      }
  }
