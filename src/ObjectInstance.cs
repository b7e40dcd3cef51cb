  /*
   * Provides the shared base for scene objects: transform position, rotation and scale accessors,
   * default height and radius values, and a DoCommand that does nothing until a subclass overrides
   * it.
   */
  using UnityEngine;

  public class ObjectInstance : MonoExtension, ICommand
  {
      public string _ObjectId { get; protected set; }

      public void SetScale(Vector3 scale)
      {
          _CachedTransform.localScale = scale;
      }

      public virtual void SetRotation(Quaternion quaternion)
      {
          _CachedTransform.rotation = quaternion;
      }

      public virtual Vector3 GetPosition()
      {
          return _CachedTransform.position;
      }

      public virtual void SetPosition(Vector3 pos)
      {
          _CachedTransform.position = pos;
      }

      /// <summary>
      /// These defaults apply to any subclass that does not override them, for example as Missile's
      /// aim height for non-actor targets.
      /// </summary>
      public virtual float GetHeight()
      {
          return 1.5f;
      }

      public virtual float GetRadius()
      {
          return 1f;
      }

      public virtual void DoCommand(ref HashParameters param) { }
  }
