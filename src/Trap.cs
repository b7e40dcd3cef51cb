  /*
   * Defines an effect tied to an owner actor and a skill id, whose Play starts a TrapTick
   * coroutine after the base particle playback.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Extension;
  using System.Collections;

  public class Trap : EfxInstance
  {
      private uint skillId;

      public void Init(Actor ac, uint skillId)
      {
          base.Init(ac);
          this.skillId = skillId;
      }

      public override void Play()
      {
          base.Play();
          StartCoroutine("TrapTick");
      }

      /// <summary>
      /// Ends on its first step, so no hits are applied.
      /// </summary>
      IEnumerator TrapTick()
      {
          yield break;
      }
  }
