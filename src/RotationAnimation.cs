/*
 * Spins this object about one local axis using a looping iTween value tween from 0 to 360 degrees,
 * or to -360 degrees for a negative speed.
 */
using UnityEngine;

public class RotationAnimation : MonoExtension
{
    #region Fields

    public float _RotationAnglePerSecond;
    public RotationAxis _RotationAxis;
    public bool _IgnoreTimeScale;
    #endregion Fields

    #region Enumerations

    public enum RotationAxis
    {
        X_AXIS,
        Y_AXIS,
        Z_AXIS
    }

    #endregion Enumerations

    #region Methods

    protected override void OnStart()
    {
        base.OnStart();
        // A speed of zero disables the component, and no tween is started.
        if (0 == _RotationAnglePerSecond)
        {
            enabled = false;
            return;
        }
        var rotationAngle = 360f;
        if (_RotationAnglePerSecond < 0)
        {
            rotationAngle = -360f;
        }
        // Time for one turn: 90 degrees per second gives 4 seconds; the sign only picks the
        // direction.
        var durationTime = 360f / Mathf.Abs(_RotationAnglePerSecond);
        iTween.ValueTo(_CachedGameObject, iTween.Hash("from", 0f, "to", rotationAngle, "time", durationTime, "loopType", "loop", "onupdate", "UpdateRotation", "ignoretimescale", _IgnoreTimeScale));
    }

    /// <summary>
    /// Called by name through iTween's onupdate with the current angle, which replaces the whole
    /// local rotation.
    /// </summary>
    protected void UpdateRotation(float delta)
    {
        switch (_RotationAxis)
        {
            case RotationAxis.X_AXIS:
                _CachedTransform.localRotation = Quaternion.Euler(Vector3.right * delta);
                break;
            case RotationAxis.Y_AXIS:
                _CachedTransform.localRotation = Quaternion.Euler(Vector3.up * delta);
                break;
            case RotationAxis.Z_AXIS:
                _CachedTransform.localRotation = Quaternion.Euler(Vector3.forward * delta);
                break;
        }
    }

    #endregion Methods
}
