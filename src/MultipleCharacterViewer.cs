/*
 * Renders the avatars of several character slots into a render texture shown by this UITexture.
 * LoadCharacter requests an avatar asynchronously from ObjectManager. When it arrives, it is
 * parented under a camera created on first use, then positioned by the slot's modelOffset,
 * rotated, scaled and animated. viewData and modelOffset are indexed by the same slot. OnDestroy
 * destroys the render texture, the camera and every avatar, and releases each avatar's role
 * bundle.
 */
using UnityEngine;
using Game;
using Game.Data;
using Game.Context;
using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Asset;

public class MultipleCharacterViewer : UITexture
{
    /// <summary>
    /// Per-slot state: current actor id, loaded avatar, shadow flag and Y rotation.
    /// </summary>
    public CharacterViewData[] viewData;
    public Vector3[] modelOffset;
    public Material shadowMaterial;
    public string animationName;
    private RenderTexture renderTexture;
    private Camera rttCamera;
    public Color backGroundColor;
    /// <summary>
    /// The value -1 leaves the avatar's layer unchanged; any other value is applied to the avatar's
    /// hierarchy.
    /// </summary>
    public int layer = -1;

    /// <summary>
    /// Without a material, the RTT shader is assigned through the setter and then read back from
    /// the base class.
    /// </summary>
    public override Shader shader
    {
        get
        {
            if (material != null)
            {
                return base.shader;
            }
            shader = Shader.Find("Unlit/Transparent Colored RTT");
            return base.shader;
        }
    }

    void OnDestroy()
    {
        UnityUtils.Destroy(renderTexture);
        renderTexture = null;
        ReleaseCharacters();
        if (null != rttCamera)
        {
            UnityUtils.Destroy(rttCamera.gameObject);
            rttCamera = null;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    public CharacterViewData GetViewData(uint slot)
    {
        GeneralUtils.Assert(slot < viewData.Length);
        return viewData[slot];
    }

    public GameObject AddEffect(string assetBundle, string effectName)
    {
        GameObject effectNode = null;
        TSingleton<ObjectManager>._Get.CreateObject(assetBundle, effectName, out effectNode);
        return effectNode;
    }

    /// <summary>
    /// An empty or still-loading slot is ignored.
    /// </summary>
    public void ShowCharacter(uint slot, bool show)
    {
        if (null != viewData[slot].avatar)
        {
            viewData[slot].avatar._CachedGameObject.SetActive(show);
        }
    }

    /// <summary>
    /// A new id releases the old avatar and, if the id is nonzero, starts an asynchronous load, so
    /// id 0 empties the slot. The same id only replays the animation.
    /// </summary>
    public void LoadCharacter(uint character, uint slot, bool hideShadow = true)
    {
        if (character != viewData[slot].currentId)
        {
            ReleaseCharacter(viewData[slot]);
            viewData[slot].currentId = character;
            viewData[slot].hideShadow = hideShadow;
            if (character > 0)
            {
                // The offset is copied before the asynchronous request, so later edits to
                // modelOffset don't move an avatar that is still loading.
                LoadCharacter(viewData[slot], ref modelOffset[slot]);
            }
        }
        else
        {
            PlayAnimation(viewData[slot]);
        }
    }

    /// <summary>
    /// Loops animationName when the Animation has that clip, otherwise "Stand" when present,
    /// otherwise "Idle"; objects without an Animation are left alone.
    /// </summary>
    public void PlayAnimation(GameObject obj)
    {
        if (null == obj)
        {
            return;
        }
        var animation = obj.GetComponentInChildren<Animation>();
        if (null != animation)
        {
            animation.wrapMode = WrapMode.Loop;
            if (null != animationName && null != animation[animationName])
            {
                animation.Play(animationName);
                return;
            }
            var clip = animation["Stand"];
            if (null != clip)
            {
                animation.Play("Stand");
            }
            else
            {
                animation.Play("Idle");
            }
        }
    }

    #region PrivateMethods

    private void LoadCharacter(CharacterViewData viewData, ref Vector3 offset)
    {
        ReleaseCharacter(viewData);
        var pos = offset;
        // The id and actor data are captured now so the callback can tell whether the slot has
        // changed by the time it fires.
        var acData = TSingleton<DataManager>._Get.GetActorData(viewData.currentId);
        var id = viewData.currentId;
        TSingleton<ObjectManager>._Get.CreateDynamicAvatar(viewData.currentId, (Avatar avatar) =>
        {
            // An avatar that arrives after its slot switched ids, or after the slot already got an
            // avatar, is destroyed and its bundle released.
            if (null != avatar && (id != viewData.currentId || null != viewData.avatar))
            {
                UnityUtils.Destroy(avatar._CachedGameObject);
                AssetManager.Release(acData.RoleBundleName);
                return;
            }
            HandleAvatarCreated(this, avatar, ref acData, viewData, ref pos); 
        }, Constant._LayerBit_GUI);
    }

    private static void HandleAvatarCreated(MultipleCharacterViewer characterViewer, Avatar avatar, ref ActorData acData, CharacterViewData viewData, ref Vector3 offset)
    {
        // A destroyed Unity object compares equal to null, so this catches a viewer destroyed
        // while its avatar was loading.
        if (null == characterViewer)
        {
            Debug.Log("#Character viewer is destroyed when avatar created!");
            return;
        }
        if (null == avatar)
        {
            return;
        }
        characterViewer.HandleAvatarCreated(avatar, ref acData, viewData, ref offset);
    }

    private void HandleAvatarCreated(Avatar avatar, ref ActorData acData, CharacterViewData viewData, ref Vector3 offset)
    {
        viewData.avatar = avatar;
        if (!viewData.hideShadow)
        {
            // Create Shadow
            var shadow = UnityUtils.LoadGenerate<GameObject>("Prefab/_Shadow");
            // The prefab's ShadowComponent is removed and its material replaced; the shadow then
            // sits at the avatar's origin.
            UnityUtils.Destroy(shadow.GetComponent<ShadowComponent>());
            var meshRenderer = shadow.GetComponent<MeshRenderer>();
            meshRenderer.material = shadowMaterial;
            shadow.transform.parent = viewData.avatar._CachedTransform;
            shadow.transform.localPosition = Vector3.zero;
        }

        // The camera must exist before the avatar can be parented under it.
        CreateRTTStuff();
        viewData.avatar._CachedTransform.parent = rttCamera.transform;
        viewData.avatar._CachedTransform.localRotation = Quaternion.AngleAxis(viewData.rotateY, Vector3.up);
        viewData.avatar._CachedTransform.localPosition = offset;
        viewData.avatar._CachedTransform.localScale = new Vector3(acData.uiScale, acData.uiScale, acData.uiScale);
        PlayAnimation(viewData);

        if (layer != -1)
        {
            UnityUtils.ChangeLayer(viewData.avatar._CachedGameObject, layer);
        }
    }

    /// <summary>
    /// Runs once. The texture is 512 high and as wide as the camera aspect allows, so an aspect of
    /// 1.5 gives 768x512.
    /// </summary>
    private void CreateRTTStuff()
    {
        if (null != rttCamera)
        {
            return;
        }

        var cameraObject = new GameObject("_RTTCamera");
        rttCamera = cameraObject.AddComponent<Camera>();
        rttCamera.clearFlags = CameraClearFlags.Skybox;
        rttCamera.backgroundColor = new Color(0, 0, 0, 0);
        rttCamera.fieldOfView = 60;

        var height = 512;
        var width = (int)(height * rttCamera.aspect);
        renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        rttCamera.targetTexture = renderTexture;

        // The widget's width follows its height and the camera aspect, so the image is not
        // stretched.
        mWidth = (int)(mHeight * rttCamera.aspect);
        rttCamera.transform.parent = cachedTransform.parent;
        rttCamera.transform.localPosition = new Vector3(50000, 50000, 0);
        mainTexture = renderTexture;
    }

    /// <summary>
    /// The bundle is looked up by the slot's current id, so the caller must release before changing
    /// currentId.
    /// </summary>
    private void ReleaseCharacter(CharacterViewData viewData)
    {
        if (null == viewData || null == viewData.avatar)
        {
            return;
        }
        UnityUtils.Destroy(viewData.avatar._CachedGameObject);
        viewData.avatar = null;
        // release
        AssetManager.Release(TSingleton<DataManager>._Get.GetActorData(viewData.currentId).RoleBundleName);
    }

    private void ReleaseCharacters()
    {
        for (var i = 0; i < viewData.Length; ++i)
        {
            ReleaseCharacter(viewData[i]);
            viewData[i] = null;
        }
    }

    private void PlayAnimation(CharacterViewData viewData)
    {
        if (null == viewData || null == viewData.avatar)
        {
            Debug.LogError("Can NOT play animation because avator is null.");
            return;
        }

        // Reactivates an avatar hidden by ShowCharacter before playing it.
        if (!viewData.avatar._CachedGameObject.activeInHierarchy)
        {
            viewData.avatar._CachedGameObject.SetActive(true);
        }

        PlayAnimation(viewData.avatar._CachedGameObject);
    }

    #endregion PrivateMethods
}
