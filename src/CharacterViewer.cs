/*
 * Shows a 3D character inside a UI texture by rendering it with a private camera into a render
 * texture. LoadCharacter releases any current avatar, records the new id and asks ObjectManager
 * for the avatar asynchronously. When the avatar arrives, HandleAvatarCreated adds a shadow,
 * creates the camera and texture once, parents the avatar under the camera and plays its
 * animation. viewData holds the shared state: current id, avatar, shadow flag and accumulated Y
 * rotation, which dragging updates. ReleaseCharacter undoes a load by destroying the avatar and
 * releasing its role bundle.
 */
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;
using UnityEngine;

/////////////////////////////////////////////////
// character view
public class CharacterViewer : UITexture
{
    public CharacterViewData viewData;
    public string animationName;
    public Material shadowMaterial;
    public Vector3 modelOffset;
    public Vector3 shadowEuler;

    public int layer = -1;
    public float scaleFactor = 1f;

    public int slot = 1;

    private RenderTexture renderTexture;
    private Camera rttCamera;
    /// <summary>
    /// Added to curOffset for every camera created, so each viewer's camera sits at its own x
    /// position.
    /// </summary>
    private static float PER_OFFSET = 5000f;
    /// <summary>
    /// Shared by all viewers and only ever increased: the first camera sits at x 5000, the second
    /// at 10000.
    /// </summary>
    private static float curOffset = 0;

    public override Shader shader
    {
        get
        {
            if (material != null)
            {
                return base.shader;
            }

            // With no material set, the render-texture shader is assigned before the base getter
            // is read.
            shader = Shader.Find("Unlit/Transparent Colored RTT");
            return base.shader;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        RotateDelta(slot, delta.x);
    }

    private void OnDestroy()
    {
        // The texture is destroyed before the avatar and camera, which render into it.
        UnityUtils.Destroy(renderTexture);
        renderTexture = null;

        ReleaseCharacter();
        if (null != rttCamera)
        {
            UnityUtils.Destroy(rttCamera.gameObject);
            rttCamera = null;
        }
    }

    private void OnPrepareHide()
    {
        ReleaseCharacter();
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (viewData != null)
        {
            PlayAnimation(viewData);
        }
    }

    public GameObject AddEffect(string assetBundle, string effectName)
    {
        GameObject effect;

        ObjectManager._Get.CreateObject(assetBundle, effectName, out effect);

        return effect;
    }

    public void AttachEffect(string assetBundle, string effectName)
    {
        GameObject effect = AddEffect(assetBundle, effectName);
        UnityUtils.ChangeLayer(effect, Constant._LayerBit_GUI);
        effect.transform.parent = viewData.avatar._CachedTransform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
    }

    public void LoadCharacter(uint character, bool hideShadow)
    {
        // An id already shown is ignored; id 0 clears the view without loading anything.
        if (character != viewData.currentId)
        {
            // This clears currentId to 0 if an avatar was present, so it must run before the new
            // id is stored.
            ReleaseCharacter();

            viewData.currentId = character;
            viewData.hideShadow = hideShadow;

            if (character > 0)
            {
                LoadCharacter(viewData);
            }
        }
    }

    public void RotateDelta(int slot, float delta)
    {
        if (null != viewData.avatar)
        {
            // Half a degree per pixel, negated: a drag of 20 to the right turns rotateY by -10
            // degrees.
            viewData.rotateY += -delta * 0.5f;
            viewData.avatar._CachedTransform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
        }
    }

    ////////////////////////////////////////////////////
    // play animation

    public void PlayAnimation(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }

        Animation avatarAnimation = obj.GetComponentInChildren<Animation>();

        if (null != avatarAnimation)
        {
            avatarAnimation.wrapMode = WrapMode.Loop;

            // The configured clip is used only if the animation has it; otherwise Stand, and
            // failing that Idle, which is played unchecked.
            if (null != animationName && null != avatarAnimation[animationName])
            {
                avatarAnimation.Play(animationName);
            }
            else
            {
                AnimationState state = avatarAnimation["Stand"];
                if (null != state)
                {
                    avatarAnimation.Play("Stand");
                }
                else
                {
                    avatarAnimation.Play("Idle");
                }
            }
        }
    }

    private void LoadCharacter(CharacterViewData viewData)
    {
        // After the public overload this finds no avatar and does nothing, as that overload has
        // already released it.
        ReleaseCharacter();

        ActorData acData = DataManager._Get.GetActorData(viewData.currentId);
        // Captured so the callback can tell whether the view moved on to another id while loading.
        uint id = viewData.currentId;
        ObjectManager._Get.CreateDynamicAvatar(viewData.currentId,
            (Avatar avatar) =>
            {
                // An avatar for an id that is no longer shown, or for a slot already filled, is
                // dropped with its bundle reference.
                if (null != avatar && (id != viewData.currentId || null != viewData.avatar))
                {
                    // The returned avatar is never shown here, so its object and bundle reference
                    // are freed at once.
                    UnityUtils.Destroy(avatar._CachedGameObject);
                    AssetManager.Release(acData.RoleBundleName);
                    return;
                }
                if (null != avatar)
                    HandleAvatarCreated(this, avatar, ref acData);
            },
            Constant._LayerBit_GUI);
    }

    static private void HandleAvatarCreated(CharacterViewer characterViewer, Avatar avatar, ref ActorData acData)
    {
        if (null == characterViewer)
        {
            Debug.Log("#Character viewer is destroyed when avatar created!");
            return;
        }

        if (null == avatar)
        {
            return;
        }

        characterViewer.HandleAvatarCreated(avatar, ref acData);
    }

    private void HandleAvatarCreated(Avatar avatar, ref ActorData acData)
    {
        viewData.avatar = avatar;

        if (!viewData.hideShadow)
        {
            // The prefab's ShadowComponent is removed and the configured material and rotation are
            // applied instead, making the shadow a plain child mesh of the avatar.
            GameObject shadow = UnityUtils.LoadGenerate<GameObject>("Prefab/_Shadow");
            UnityUtils.Destroy(shadow.GetComponent<ShadowComponent>());
            MeshRenderer renderer = shadow.GetComponent<MeshRenderer>();
            renderer.material = shadowMaterial;
            shadow.transform.parent = viewData.avatar._CachedTransform;
            shadow.transform.localPosition = Vector3.zero;
            shadow.transform.localRotation = Quaternion.Euler(shadowEuler);
        }

        CreateRTTStuff();

        // uiScale from actor data overrides any scale set in the inspector; a value of 1.2
        // enlarges the model uniformly by 1.2.
        scaleFactor = acData.uiScale;
        float fscale = scaleFactor;

        // Placing the avatar under the camera puts modelOffset in camera space, so the model stays
        // in view wherever the camera is offset.
        viewData.avatar._CachedTransform.parent = rttCamera.transform;
        viewData.avatar._CachedTransform.localScale = new Vector3(fscale, fscale, fscale);
        viewData.avatar._CachedTransform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
        viewData.avatar._CachedTransform.localPosition = modelOffset;
        PlayAnimation(viewData);
        if (viewData.hideShadow)
        {
            HideShadow(viewData.avatar._CachedGameObject);
        }

        // Run last, once avatar and shadow are under the camera, matching the camera's culling
        // mask.
        UnityUtils.ChangeLayer(rttCamera.gameObject, Constant._LayerBit_GUI);
    }

    private void CreateRTTStuff()
    {
        // One camera and texture are reused for every avatar this viewer loads.
        if (null != rttCamera)
        {
            return;
        }

        GameObject cameraObj = new GameObject("_RTTCamera");
        rttCamera = cameraObj.AddComponent<Camera>();
        rttCamera.clearFlags = CameraClearFlags.Skybox;
        rttCamera.backgroundColor = new Color(0, 0, 0, 0);
        rttCamera.cullingMask = 1 << Constant._LayerBit_GUI;
        rttCamera.fieldOfView = 60f;

        int max = 512;
        int height = max;
        // Height is fixed at 512 and width follows the camera aspect: an aspect of 1.5 gives 768
        // by 512.
        int width = (int)(height * rttCamera.aspect);
        renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        rttCamera.targetTexture = renderTexture;

        // The widget width is reset from its height with the same aspect, so the texture is not
        // stretched.
        mWidth = (int)(mHeight * rttCamera.aspect);

        curOffset += PER_OFFSET;
        // Sharing the viewer's parent while offset along x keeps several viewers' cameras apart.
        rttCamera.transform.parent = cachedTransform.parent;
        rttCamera.transform.localPosition = new Vector3(curOffset, 0, 0);
        this.mainTexture = renderTexture;
    }

    private void PlayAnimation(CharacterViewData viewData)
    {
        if (viewData == null || null == viewData.avatar)
        {
            return;
        }

        PlayAnimation(viewData.avatar._CachedGameObject);
    }

    private void ReleaseCharacter()
    {
        if (null != viewData.avatar)
        {
            UnityUtils.Destroy(viewData.avatar._CachedGameObject);
            viewData.avatar = null;

            // The bundle is released only when an avatar existed; resetting the id lets the same
            // character be loaded again.
            if (0 != viewData.currentId)
            {
                AssetManager.Release(DataManager._Get.GetActorData(viewData.currentId).RoleBundleName);
                viewData.currentId = 0;
            }
        }
    }

    private void HideShadow(GameObject obj)
    {
    }
}
