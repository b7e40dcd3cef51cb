  /*
   * Wraps a particle effect that carries an EfxProfile and belongs to an actor. Init caches the
   * particle systems and the profile, and it destroys the object when the profile is missing.
   * Init(Actor) adds the owner, which the start-position and follow helpers use to place the
   * effect at the profile's dummy point on the owner. Play and Stop toggle the particle systems,
   * and OnRelease destroys the object and drops the cached references.
   */
  using UnityEngine;
  using Game.Data;
  using Game.Context;
  using Game.Extension;
  using Game.Extension.Utils;

  public class EfxInstance : ParticleInstance
  {
      protected EfxProfile efxProfile;
      protected Actor owner;

      /// <summary>
      /// Reads the profile from the transform the first time it is needed and caches it.
      /// </summary>
      public EfxProfile _Profile
      {
          get
          {
              if (null == efxProfile)
              {
                  efxProfile = UnityUtils.GetComponent<EfxProfile>(_CachedTransform);
              }

              return efxProfile;
          }

          protected set
          {
              efxProfile = value;
          }
      }

      /// <summary>
      /// Initialises the base particle data before looking up the profile.
      /// </summary>
      public void Init()
      {
          base.Init();
          efxProfile = UnityUtils.GetComponent<EfxProfile>(_CachedTransform);
          if (null == efxProfile)
          {
              Debug.LogError("Can NOT get EfxProfile script on Fx:" + _CachedGameObject.name);
              _CachedGameObject.Destroy();
          }
      }

      /// <summary>
      /// Subclasses call this before reading owner, so owner must be set here before any
      /// positioning helper runs.
      /// </summary>
      public virtual void Init(Actor ac)
      {
          Init();
          owner = ac;
      }

      public virtual void Play()
      {
          ActiveParticleSystems(true);
      }

      public virtual void Stop()
      {
          ActiveParticleSystems(false);
      }

      /// <summary>
      /// Has an effect only when an NcAutoDestruct component is present. Its lifetime field is set
      /// to 0.3.
      /// </summary>
      public void Destruct()
      {
          NcAutoDestruct cmp = UnityUtils.GetComponent<NcAutoDestruct>(_CachedTransform);

          if (!ReferenceEquals(null, cmp))
          {
              cmp.m_fLifeTime = 0.3f;

          }

      }

      /// <summary>
      /// Reads the efxProfile field directly. Without a profile, the effect starts at the owner's
      /// position instead of at a dummy point.
      /// </summary>
      public Vector3 GetStartPosition()
      {
          if (null == efxProfile)
          {
              return owner.GetPosition();
          }
          else
          {
              return owner.GetDummyPosition(efxProfile.dummyPoint);
          }
      }

      public void SetStartPoint()
      {
          SetPosition(GetStartPosition());
      }

      public void SetBindPoint(Transform transf)
      {
          _CachedTransform.parent = transf;
      }

      /// <summary>
      /// Parents the effect to the owner so it moves with the owner, then snaps it to the start
      /// point. Without a profile it does nothing.
      /// </summary>
      public void SetFollowPoint()
      {
          if (null == efxProfile)
          {
              return;
          }
          _CachedTransform.parent = owner._CachedTransform;
          SetStartPoint();
      }

      protected override void OnRelease()
      {
          _CachedGameObject.Destroy();
          _Profile = null;
          particleSystems = null;
      }
  }
