  /*
   * Caches a game object's particle systems and switches them on or off together. It can also
   * scale the particles, trail widths and transform of the whole effect.
   */
  using UnityEngine;
  using Game.Context;

  public class ParticleInstance : ObjectInstance
  {
      protected ParticleSystem[] particleSystems;

      public bool isActived;

      /// <summary>
      /// Includes inactive children, so particle systems that are hidden at Init time are still
      /// controlled later.
      /// </summary>
      public void Init()
      {
          particleSystems = _CachedGameObject.GetComponentsInChildren<ParticleSystem>(true);
      }

      /// <summary>
      /// Does nothing until Init has filled particleSystems. Turning the systems on activates the
      /// whole hierarchy and restarts each system from time 0.
      /// </summary>
      public virtual void ActiveParticleSystems(bool active)
      {
          if (particleSystems != null)
          {
              isActived = active;
              NgObject.SetActiveRecursively(_CachedGameObject, active);
              for (int i = 0; i < particleSystems.Length; ++i)
              {
                  if (active)
                  {
                      particleSystems[i].time = 0f;
                      particleSystems[i].Play();
                      particleSystems[i].enableEmission = true;
                  }
                  else
                  {
                      particleSystems[i].Stop();
                      particleSystems[i].enableEmission = false;
                  }
              }
          }
      }

      /// <summary>
      /// The scaling multiplies existing values, so two calls with 2 leave the effect four times
      /// its original size.
      /// </summary>
      public void SetScale(float scale)
      {
          if (null != particleSystems)
          {
              for (int i = 0; i < particleSystems.Length; ++i)
              {
                  particleSystems[i].startSize *= scale;
              }
          }

          //非Mesh的粒子中如果有trail的话,目前trail是独立的
          TrailRenderer[] trailRenderers = _CachedGameObject.GetComponentsInChildren<TrailRenderer>(true);
          if (trailRenderers != null)
          {
              for (int i = 0; i < trailRenderers.Length; ++i)
              {

                  trailRenderers[i].startWidth *= scale;
                  trailRenderers[i].endWidth *= scale;
              }
          }
          _CachedTransform.localScale *= scale;
      }
  }
