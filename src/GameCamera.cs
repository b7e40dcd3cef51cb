/*
 * Follows a target from a fixed angle. Each LateUpdate takes a look point, which is the target's
 * position clamped to a rectangle offset by AreaPos, places the camera at distance along a tilted
 * line from that point, and then looks at it. Update advances a fading vertical shake that
 * LateUpdate adds on top. A coroutine can narrow the field of view and lower the angle to zoom in.
 * Nothing is positioned until a target is set.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 游戏相机
/// </summary>
public class GameCamera : MonoExtension
{
    private Vector3 cachedPosition;
    private Vector3 cachedLookPosition;
    private Camera cachedCamera;

    private bool isZoomIn = false;

    public Camera _CachedCamera { get { return cachedCamera; } }
    public Transform target = null;
    public Vector3 AreaPos = new Vector3();
    public float fov = 45f;
    public float distance = 10;
    public float angel = 40.0f;
    private float zoomInAngel = 35.0f;
    private float zoomInFov = 35.0f;
    public float x_min = -6.0f, x_max = 8.0f, z_min = -6.0f, z_max = 6.0f;
    public enum MapLookDir
    {
        MapLookDir_forward = 0,
        MapLookDir_back,
        MapLookDir_left,
        MapLookDir_right,
    }

    public MapLookDir lookdir;

    protected override void OnAwake()
    {
        cachedCamera = Game.Extension.Utils.UnityUtils.AddComponent<Camera>(gameObject, false);
        cachedCamera.backgroundColor = RenderSettings.fog ? RenderSettings.fogColor : Color.black;
        cachedCamera.fieldOfView = this.fov;
        // Renders every layer except the GUI layer, draws before cameras with a higher depth, and
        // clips anything closer than 3 units.
        cachedCamera.cullingMask = ~(1 << Game.Context.Constant._LayerBit_GUI);
        cachedCamera.depth = -1;
        cachedCamera.nearClipPlane = 3f;
    }

    public virtual void SetTarget(Transform trans)
    {
        target = trans;

        // 将父节点的中心设置为世界原点
        _CachedTransform.parent.position = Vector3.zero;
    }

    public void SetBoundary(float xMin, float xMax, float zMin, float zMax)
    {
        x_min = xMin;
        x_max = xMax;
        z_min = zMin;
        z_max = zMax;
    }

    void OnDrawGizmos()
    {
        if (null == target)

            return;
        Gizmos.color = Color.green;
        Gizmos.DrawLine(_CachedTransform.position, target.position);
    }

    bool shaking = false;
    float elpasedTime = 0f;
    public float amplify = 0.3f;
    public float freqency = 60f;
    public float length = 0.5f;
    Vector3 shakePosition = Vector3.zero;

    protected override void OnUpdate()
    {
        if (shaking)
        {
            elpasedTime += Time.deltaTime;
            // Lerp clamps its t, so the factor falls from 1 to 0 over length seconds (0.5 by
            // default) and then stays at 0; that makes the offset 0 and ends the shake.
            float factor = Mathf.Lerp(1f, 0f, elpasedTime * (1f / length));
            float offset = Mathf.Sin(elpasedTime * freqency) * (amplify * factor);
            this.shakePosition = _CachedTransform.parent.position + new Vector3(0, offset, 0);
            if (offset == 0)
            {
                shaking = false;
                shakePosition = Vector3.zero;
            }
        }
    }

    protected override void OnLateUpdate()
    {
        UpdatePosition();
    }

    protected virtual void UpdatePosition()
    {
        if (null == target)

            return;
        // look position
        cachedLookPosition = target.position;

        // limit
        cachedLookPosition.x = Mathf.Clamp(cachedLookPosition.x, x_min + AreaPos.x, x_max + AreaPos.x);
        cachedLookPosition.z = Mathf.Clamp(cachedLookPosition.z, z_min + AreaPos.z, z_max + AreaPos.z);

        // cam position
        cachedPosition = cachedLookPosition;

        // angel is in degrees: sine gives the height and cosine the horizontal distance, so angel
        // 40 and distance 10 put the camera about 6.4 up and 7.7 back from the look point.
        float tempz = Mathf.Sin(angel * 3.14f / 180f) * distance;
        float tempy = Mathf.Cos(angel * 3.14f / 180f) * distance;

        // forward puts the camera on the -z side of the look point, back on +z, left on +x and
        // right on -x.
        switch (this.lookdir)
        {
            case MapLookDir.MapLookDir_forward:
                cachedPosition -= Vector3.forward * tempy;
                break;
            case MapLookDir.MapLookDir_back:
                cachedPosition += Vector3.forward * tempy;
                break;
            case MapLookDir.MapLookDir_left:
                cachedPosition -= Vector3.left * tempy;
                break;
            case MapLookDir.MapLookDir_right:
                cachedPosition += Vector3.left * tempy;
                break;
        }

        cachedPosition += Vector3.up * tempz;
        _CachedTransform.position = cachedPosition;
        _CachedTransform.LookAt(cachedLookPosition, Vector3.up);

        // The shake is added after LookAt, so it moves the camera without turning it.
        _CachedTransform.position += shakePosition;
    }
    public void SetFov(float infov)
    {

        this.cachedCamera.fieldOfView = infov;
        this.fov = infov;

    }
    public void ZoomIn()
    {
        if (!isZoomIn)
        {
            isZoomIn = true;
            StartCoroutine("ZoomInRoutine");
        }
    }

    public void Shake()
    {
        this.shaking = true;
        this.elpasedTime = 0.0f;
    }

    public void Reset()
    {
        isZoomIn = false;
        // Stops the zoom by name but leaves the current field of view and angle where they are.
        StopCoroutine("ZoomInRoutine");
    }

    IEnumerator ZoomInRoutine()
    {
        float tempFov = cachedCamera.fieldOfView;
        while (isZoomIn)
        {
            tempFov -= Time.deltaTime * 20f;
            // Clamp keeps fov at or above zoomInFov. From 45 it reaches 35 after 0.5 s, while the
            // angle drops from 40 to 35 at 7 degrees per second in about 0.7 s; the loop ends once
            // both limits are reached.
            float fov = Mathf.Clamp(tempFov, zoomInFov, tempFov);
            cachedCamera.fieldOfView = fov;

            angel -= Time.deltaTime * 7f;
            angel = Mathf.Clamp(angel, zoomInAngel, angel);
            if (tempFov <= fov && angel <= zoomInAngel)
            {
                isZoomIn = false;
            }
            yield return null;
        }
    }
}
