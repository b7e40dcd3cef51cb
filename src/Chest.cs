  /*
   * Implements a breakable chest with HP and defence taken from ChestData. A CMD_GET_HIT command
   * runs the damage formula, plays hit audio, effects, a flash and a shake, and opens the chest
   * when HP reaches zero. Opening plays the key-event animation. When the animation ends,
   * ChestDead disables the collider, reports the kill to the BountyHunterDungeonController and
   * starts a repeated fade. The fade destroys the chest object once its material alpha reaches
   * zero.
   */
  using UnityEngine;
  using Game.Extension;
  using Game.Extension.Utils;
  using Game.Context;
  using Game.Data;
  using Game.Extension.Asset;

  public class Chest : ObjectInstance
  {
      private Animation _anim;
      private BoxCollider _collider;
      private SkinnedMeshRenderer _skinRenderer;
      private RenderTwinkling _renderTwinking;

      private ShadowComponent _shadowComponent;
      private PropertyComponent _propertyComponent;

      public ChestData _data;

      /// <summary>
      /// Needs an Animation and a SkinnedMeshRenderer under the chest. The flash component is added
      /// to the renderer's object, and components are initialised last because they read _data.
      /// </summary>
      public void Init(ChestData chestData)
      {
          _anim = UnityUtils.GetComponent<Animation>(_CachedTransform);
          _data = chestData;
          // The collider center is raised by 0.5 on y.
          _collider = _CachedGameObject.AddComponent<BoxCollider>(false);
          _collider.center = new Vector3(0, 0.5f, 0);

          _skinRenderer = UnityUtils.GetComponent<SkinnedMeshRenderer>(_CachedTransform);
          _renderTwinking = _skinRenderer.gameObject.AddComponent<RenderTwinkling>();

          InitComponents();
      }

      private void InitComponents()
      {
          // The shadow is loaded from a prefab path, parented to the chest and placed at the
          // chest's position.
          _shadowComponent = UnityUtils.LoadGenerate<ShadowComponent>("Prefab/_Shadow");
          Vector3 pos = GetPosition();
          _shadowComponent._CachedTransform.parent = _CachedTransform;
          _shadowComponent._CachedTransform.position = pos;


          // Both current and maximum HP start at the chest data's life value.
          _propertyComponent = _CachedGameObject.AddComponent<PropertyComponent>(false);

          _propertyComponent._MaxHP = _data.life;
          _propertyComponent._HP = _data.life;
          _propertyComponent._Defence = _data.defence;

      }

      public bool IsDead()
      {
          return _propertyComponent._HP <= 0;
      }

      /// <summary>
      /// An inactive chest ignores every command. CMD_GET_HIT is the only command handled.
      /// </summary>
      public override void DoCommand(ref HashParameters param)
      {
          if (! _CachedGameObject.activeSelf)
          {
              return;
          }

          OBJECT_COMMAND cmd = param.Get<OBJECT_COMMAND>("CMD");
          switch (cmd)
          {
              case OBJECT_COMMAND.CMD_GET_HIT:
                  var result = param.Get<SkillResult>("Result");
                  var hitData = result.hitData;
                  var attacker = param.Get<Actor>("Attacker");

                  GetDamage(attacker, hitData);
                  break;
          }

          HashParameters.Recycle(param);
      }

      /// <summary>
      /// With 10 HP left, a 12-damage hit takes HP to −2, which is clamped to 0 and skips the hit
      /// effects. A hit of exactly 10 leaves HP at 0, so the effects play and the chest still opens
      /// below.
      /// </summary>
      private void GetDamage(Actor attacker , HitData hit)
      {
          int damage = Formula.GetDamage(attacker._PropertyComponent, _propertyComponent,hit);
          _propertyComponent._HP -= damage;
          if (_propertyComponent._HP < 0)
          {
              _propertyComponent._HP = 0;
          }
          else
          {
              // A sound id that is empty or "0" means no sound. Otherwise a new AudioSource is
              // added to the chest for this hit.
              if(!string.IsNullOrEmpty(hit.sfxId) && !GeneralUtils.IsStringEqual(hit.sfxId , "0")){
                  var audio = _CachedGameObject.AddComponent<AudioSource>(false);
                  var data = TSingleton<DataManager>._Get.GetAudioData(hit.sfxId);
                  var clip = AssetManager.Load(data.bundleName, data.assetName, typeof(AudioClip)) as AudioClip;
                  GlobalMonoSingleton<AudioManager>._Get.PlaySfx(audio, clip);
              }
              if (!string.IsNullOrEmpty(hit.fxId) && !GeneralUtils.IsStringEqual(hit.fxId, "0"))
              {
                  GameObject fxObj = null;
                  if (TSingleton<ObjectManager>._Get.CreateEfxObject(hit.fxId, out fxObj))
                  {
                      fxObj.transform.parent = _CachedTransform;
                      fxObj.transform.position = GetPosition() + new Vector3(0, 0.5f, 0);
                  }
              }

              _renderTwinking.Twinkling();
              iTween.ShakePosition(_CachedGameObject, new Vector3(0.1f, 0, 0.1f), 0.2f);
          }
          // Plays the key-event animation and schedules ChestDead for that clip's length, so the
          // chest dies when the animation finishes.
          if (_propertyComponent._HP == 0)
          {
              _anim.Play(_data.keyEventId);
              Invoke("ChestDead", _anim[_data.keyEventId].length);

              var clip = UnityUtils.Load<AudioClip>("Audio/SFX/SFX_UI_DropBoxOpen", false);
              GlobalMonoSingleton<AudioManager>._Get.PlaySfx(0, clip);
          }
     }

     /// <summary>
     /// Disables the collider first, then reports the kill to the controller, then starts the fade.
     /// </summary>
     private void ChestDead()
     {
         _collider.enabled = false;

         var controller = LevelManager._Controller as BountyHunterDungeonController;
         controller.KillChest(this);

         // Starts repeated calls of ChestFadeout. The fade method cancels them itself when it
         // finishes.
         UnityUtils.Invoke(this, "ChestFadeout", 0, 0.05f);
     }

     /// <summary>
     /// Each call lowers the material's alpha by the frame's deltaTime. Starting from an alpha of
     /// 1, the chest fades out in about one second of frame time, and the next call after alpha
     /// reaches zero destroys the object.
     /// </summary>
     private void ChestFadeout()
     {
         var color = _skinRenderer.material.GetColor("_Color");
         var alpha = color.a;

         if (alpha > 0)
         {
             alpha -= Time.deltaTime;
             color.a = alpha;

             _skinRenderer.material.SetColor("_Color", color);
         }
         else
         {
             CancelInvoke("ChestFadeout");
             Object.DestroyImmediate(_CachedGameObject);
         }
     }
  }
