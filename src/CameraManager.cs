/*
 * Owns the game camera as a child of this manager. Init loads the prefab for a mode and replaces
 * any camera of another mode; the other methods pass boundary, shake, target and ray requests on
 * to that camera. NORMAL and BOSS share the GameCamera prefab, and PVP uses a PVPCamera prefab.
 */
using UnityEngine;

/// <summary>
/// 相机控制器, 包含相机实例的切换时控制等功能
/// </summary>
public sealed class CameraManager : GlobalMonoSingleton<CameraManager>
{
    public enum CAMERA_MODE
    {
        /// <summary>
        /// 普通地图相机控制器
        /// </summary>
        NORMAL,

        /// <summary>
        /// PVP相机控制器
        /// </summary>
        PVP,

        /// <summary>
        /// Boss战地图控制器
        /// </summary>
        BOSS,
    }

    public CAMERA_MODE _CameraMode = CAMERA_MODE.NORMAL;
    public GameCamera currentGameCamera;
    public Camera _CurrentCamera { get { return currentGameCamera._CachedCamera; } }

    protected override void OnStart()
    {
        _CachedTransform.position = Vector3.zero;
    }
    public void Init(CAMERA_MODE mode)
    {
        if (null != currentGameCamera)
        {
            // Calling Init again with the current mode keeps the existing camera; a different mode
            // destroys it before the new prefab is loaded.
            if (mode == _CameraMode)

                return;
            Game.Extension.Utils.UnityUtils.Destroy(currentGameCamera._CachedGameObject);
        }
        _CameraMode = mode;
        switch (_CameraMode)
        {
            case CAMERA_MODE.NORMAL:
            case CAMERA_MODE.BOSS: currentGameCamera = Game.Extension.Utils.UnityUtils.LoadGenerate<GameCamera>("Prefab/_GameCamera"); break;
            case CAMERA_MODE.PVP: currentGameCamera = Game.Extension.Utils.UnityUtils.LoadGenerate<PVPCamera>("Prefab/_PVPCamera"); break;
        }
        // Strips the "(Clone)" suffix Unity adds to instantiated names, tags the camera as
        // MainCamera and parents it here; GameCamera.SetTarget moves this parent to the origin.
        currentGameCamera.name = currentGameCamera.name.Replace("(Clone)", string.Empty);
        currentGameCamera.tag = "MainCamera";
        currentGameCamera._CachedTransform.parent = _CachedTransform;
    }

    public void SetCameraBoundary(float xMin, float xMax, float zMin, float zMax)
    {
        currentGameCamera.SetBoundary(xMin, xMax, zMin, zMax);
    }

    public void DestroyCamera()
    {
        if (null != currentGameCamera)
        {
            Game.Extension.Utils.UnityUtils.Destroy(currentGameCamera._CachedGameObject);
        }
    }
    public void SetCameraCurve(string curveName, GameObject receive, string method)
    {
        if (null == currentGameCamera)
        {
            UnityEngine.Debug.LogError("Can NOT set camera curve because current camera is null.");
            return;
        }
    }

    public void ShakeCamera()
    {
        if (null != currentGameCamera)
        {
            currentGameCamera.Shake();
        }
    }
    public static void SetTarget(Transform trans)
    {
        CameraManager._Get.currentGameCamera.SetTarget(trans);
    }
    public static Ray ScreenPointToRay(Vector3 point)
    {
        // With no camera or no Camera component, this returns a Ray from GeneralUtils.Create
        // instead of calling into the camera.
        return null != CameraManager._Get.currentGameCamera && null != CameraManager._Get._CurrentCamera ? CameraManager._Get._CurrentCamera.ScreenPointToRay(point) : Game.Extension.Utils.GeneralUtils.Create<Ray>();
    }
}
