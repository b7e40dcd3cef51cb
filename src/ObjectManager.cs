/*
 * Singleton that turns asset bundle entries into scene objects. CreateObject is the base step. It
 * loads a GameObject asset by bundle and name through AssetManager and instantiates it, logging
 * and returning false on any failure. CreateObjectInstance adds an ObjectInstance-derived
 * component on top of that, and the actor, boss, chest, effect and avatar creators are built from
 * these two. Preload and CreateDynamicAvatar work through LoadFromCacheOrDownload callbacks, so
 * their results arrive whenever the loads finish. The two preload counters are shared state for
 * one Preload batch at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Game.Extension;
using Game.Data;
using Game.Extension.Asset;
using Game.Context;
using Game.Extension.Utils;

/// <summary>
/// 游戏对象管理器（缓存）
/// </summary>
public class ObjectManager : TSingleton<ObjectManager>
{
    /// <summary>
    /// These counters track successful loads against the number requested. Both are reset by every
    /// Preload call, so only one batch should be in flight at a time.
    /// </summary>
    private int preloadIndex;
    private int preloadCount;

    /// <summary>
    /// 预读模型
    /// </summary>
    public void Preload(List<string> assetBundleList, Action<Boolean> callback)
    {
        // Null or empty input reports false right away without loading anything.
        if (null == assetBundleList || assetBundleList.Count == 0)
        {
            GeneralUtils.Invoke<Boolean>(callback, false, true);
            return;
        }

        // Duplicate and empty names are removed first, and the count uses the cleaned list.
        // ["a","a",""] becomes ["a"], giving a count of 1. If nothing is left, no load starts and
        // the callback is not invoked.
        assetBundleList = assetBundleList.RemoveListDuplicateString().RemoveListEmptyString();

        preloadIndex = 0;
        preloadCount = assetBundleList.Count;

        foreach (var assetbundle in assetBundleList)
        {
            AssetManager.LoadFromCacheOrDownload(assetbundle, (obj) =>
            {
                if (null != obj && null != obj._CachedObject)
                {
                    // Success is reported once, when the number of successful loads reaches the
                    // count. With 3 bundles, the third success triggers true.
                    if (++preloadIndex >= preloadCount)
                    {
                        Debug.Log("# Preload object finished.");
                        GeneralUtils.Invoke<Boolean>(callback, true, true);
                    }
                }
                else
                {
                    // Each failed load reports false on its own and does not advance the counter.
                    // The callback can therefore receive false several times, and true is then
                    // never reported.
                    GeneralUtils.Invoke<Boolean>(callback, false, true);
                }
            });
        }

    }

    /// <summary>
    /// 物件实例化
    /// </summary>
    /// <returns></returns>
    public void CreateDynamicAvatar(uint id, Action<Avatar> callback, int layer = 8)
    {
        var acData = DataManager._Get.GetActorData(id);
        //加载模型
        AssetManager.LoadFromCacheOrDownload(acData.RoleBundleName, (avatarObj) =>
        {
            // If the model bundle fails to load or has been unloaded, the callback is never
            // invoked.
            if (null != avatarObj && !avatarObj.IsObjectUnloaded())
            {
                //实例化avatar
                GameObject _avatarObj = CreateAvatarObject(id);
                // The layer defaults to 8 and is later copied onto the bound effects by
                // CreateAvatarBindingEfx.
                _avatarObj.layer = layer;
                Avatar _avatar = UnityUtils.AddComponent<Avatar>(_avatarObj, false);
                _avatar.InitBindingNode();

                //加载并绑定特效
                //绑定角色头顶特效（例如：星级特效）
                if (!string.IsNullOrEmpty(acData.RoleEffId) && !acData.RoleEffId.IsStringEqual("0"))
                {
                    // An effect id that is null, empty or "0" means no effect. The head, foot and
                    // weapon effects each load their own bundle and bind when ready. They may
                    // therefore attach after the caller has already received the avatar.
                    FxData _roleFxData = DataManager._Get.GetFxData(acData.RoleEffId);
                    AssetManager.LoadFromCacheOrDownload(_roleFxData.assetBundleName, (efxObj) =>
                    {
                        if (null != efxObj && null != efxObj._CachedObject)
                        {
                            //实例化&绑定
                            CreateAvatarBindingEfx(_avatar, acData.RoleEffId);
                        }
                    });
                }
                //绑定角色脚底特效
                if (!string.IsNullOrEmpty(acData.FootEffId) && !acData.FootEffId.IsStringEqual("0"))
                {
                    FxData _footFxData = DataManager._Get.GetFxData(acData.FootEffId);
                    AssetManager.LoadFromCacheOrDownload(_footFxData.assetBundleName, (efxObj) =>
                    {
                        if (null != efxObj && null != efxObj._CachedObject)
                        {
                            //实例化&绑定
                            CreateAvatarBindingEfx(_avatar, acData.FootEffId);
                        }
                    });
                }
                //绑定武器特效
                if (!string.IsNullOrEmpty(acData.WeaponEffId) && !acData.WeaponEffId.IsStringEqual("0"))
                {
                    FxData _weaponFxData = DataManager._Get.GetFxData(acData.WeaponEffId);
                    AssetManager.LoadFromCacheOrDownload(_weaponFxData.assetBundleName, (efxObj) =>
                    {
                        if (null != efxObj && null != efxObj._CachedObject)
                        {
                            //实例化&绑定
                            CreateAvatarBindingEfx(_avatar, acData.WeaponEffId);
                        }
                    });
                }

                //完成
                GeneralUtils.Invoke<Avatar>(callback, _avatar, true);
            }
        });
    }

    /// <summary>
    /// Builds a player-side actor from actor data: the model from CreateAvatarObject plus an Actor
    /// component, placed at the given pose.
    /// </summary>
    public Actor CreateActor(uint id, Vector3 pos, Quaternion quat, bool activeDefault = true)
    {
        var data = DataManager._Get.GetActorData(id);
        var obj = CreateAvatarObject(id);
        // The name joins type, id and role name with underscores. For example, type Hero, id 12
        // and name Knight give "Hero_12_Knight".
        obj.name = data.RoleType.ToString() + "_" + data.RolePID + "_" + data.RoleName;
        //设置初始行为脚本
        var actor = UnityUtils.AddComponent<Actor>(obj, false);

        //show模式，直接显示
        actor.SetPosition(pos);
        actor.SetRotation(quat);

        // Only CreateActor sets the active state. CreateWorldBoss leaves the object as
        // instantiated.
        obj.SetActive(activeDefault);
        return actor;
    }

    public Boss CreateWorldBoss(uint id, Vector3 pos, Quaternion quat)
    {
        var data = DataManager._Get.GetActorData(id);
        var obj = CreateAvatarObject(id);
        obj.name = data.RoleType.ToString() + "_" + data.RolePID + "_" + data.RoleName;
        //设置初始行为脚本
        var actor = UnityUtils.AddComponent<Boss>(obj, false);

        //show模式，直接显示
        actor.SetPosition(pos);
        actor.SetRotation(quat);

        return actor;
    }

    public Chest CreateChest(int id, Vector3 pos, Quaternion quat)
    {
        var data = DataManager._Get.GetChestData(id);
        Chest gameObject = null;
        // On a load failure the chest stays null and is returned as null. Otherwise it is scaled
        // uniformly by data.scale on all three axes.
        if (CreateObjectInstance<Chest>(data.bundleName, data.assetName, out gameObject))
        {
            gameObject.SetPosition(pos);
            gameObject.SetRotation(quat);
            gameObject.SetScale(new Vector3(data.scale, data.scale, data.scale));
        }

        return gameObject;
    }

    /// <summary>
    /// 创建角色模型
    /// </summary>
    /// <returns></returns>
    public GameObject CreateAvatarObject(uint id)
    {
        var data = DataManager._Get.GetActorData(id);
        GameObject obj = null;
        // If the model cannot be loaded or instantiated, obj stays null and null is returned.
        if (CreateObject(data.RoleBundleName, data.RoleModelName, out obj))
        {
            var skinRender = UnityUtils.GetComponent<SkinnedMeshRenderer>(obj.transform);
            if (null == skinRender)
            {
                // A model without a SkinnedMeshRenderer is logged but still returned as is.
                Debug.LogError("Can NOT find SkinMeshRenderer. Make sure its Skeleton object. ID:" + data.RolePID + ", AssetBundleName:" + data.RoleBundleName + ", AssetName:" + data.RoleModelName);

                //失败不返回null，给默认
                return obj;
            }
            else
            {
                // The skin is loaded only when the material has no main texture or one named
                // differently from RoleSkinName. Reading .material gives this renderer its own
                // material instance, so the swap touches only this model.
                if (null != skinRender.material &&
                    (null == skinRender.material.mainTexture ||
                     !skinRender.material.mainTexture.name.IsStringEqual(data.RoleSkinName)))
                {
                    var skinTexture = AssetManager.Load(data.RoleBundleName, data.RoleSkinName, typeof(Texture2D)) as Texture2D;
                    if (null != skinTexture)
                    {
                        skinRender.material.mainTexture = skinTexture;
                    }
                    else
                    {
                        // If the skin texture is missing, the model is returned with whatever
                        // texture it already had.
                        Debug.LogError("Can NOT load Actor Skin texture from AssetBundle:" + data.RoleBundleName + ", SkinTexture name:" + data.RoleSkinName);

                        //失败不返回null，给默认
                        return obj;
                    }
                }
            }
        }

        return obj;
    }

    /// <summary>
    /// 创建其他真实资源对象
    /// </summary>
    /// <param name="downloadObj"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public GameObject CreateDynamicGameObject(DownloadableObject downloadObj, string assetName)
    {
        GeneralUtils.Assert(null != downloadObj && null != downloadObj._CachedObject, "DownloadableObject is null when create gameObject");
        GeneralUtils.Assert(!string.IsNullOrEmpty(assetName), "Can NOT create gameObject with empty assetName, bundleName is " + downloadObj._Name);

        GameObject gameObject = null;
        // The result of CreateObject is ignored, so a failed load returns null.
        CreateObject(downloadObj._Name, assetName, out gameObject);

        return gameObject;
    }

    /// <summary>
    /// 创建可游戏对象
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="uGameObject"></param>
    /// <returns></returns>
    public Boolean CreateObject(string assetBundleName, string assetName, out GameObject uGameObject)
    {
        // The out value is set to null first, so every failure path returns null.
        uGameObject = null;

        var originObj = AssetManager.Load(assetBundleName, assetName, typeof(GameObject));

        if (null == originObj)
        {
            Debug.LogError("Can NOT load asset:" + assetName + " From AssetBundle:" + assetBundleName);
            return false;
        }
        // The loaded asset is a prefab. Only the clone is returned, and the original stays owned
        // by the bundle.
        uGameObject = UnityEngine.Object.Instantiate(originObj) as GameObject;
        if (null == uGameObject)
        {
            Debug.LogError("Can NOT instantiate object: " + assetName + " From AssetBundle:" + assetBundleName);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 创建可游戏对象实例
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public Boolean CreateObjectInstance<T>(string assetBundleName, string assetName, out T result) where T : ObjectInstance
    {
        result = null;
        GameObject uGameObject = null;
        if (CreateObject(assetBundleName, assetName, out uGameObject))
        {
            // The component T is added to the fresh clone. The result is null only when
            // CreateObject fails.
            result = UnityUtils.AddComponent<T>(uGameObject, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 创建特效脚本
    /// </summary>
    /// <param name="efxId"></param>
    /// <returns></returns>
    public Boolean CreateEfxObject(string efxId, out GameObject uGameObject)
    {
        // The effect id is resolved to a bundle and asset name through the effect data table, then
        // passed to CreateObject.
        var efxData = DataManager._Get.GetFxData(efxId);
        uGameObject = null;

        return CreateObject(efxData.assetBundleName, efxData.assetName, out uGameObject);
    }

    /// <summary>
    /// 绑定角色特效
    /// </summary>
    public void CreateAvatarBindingEfx(Avatar avatar, string efxId)
    {
        if (null == avatar)
            return;

        var efxData = DataManager._Get.GetFxData(efxId);
        CreateAvatarBindingEfx(avatar, efxData.assetBundleName, efxData.assetName);
    }

    /// <summary>
    /// 绑定角色特效
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    public void CreateAvatarBindingEfx(Avatar avatar, string assetBundleName, string assetName)
    {
        // A null avatar or an empty bundle or asset name makes this a silent no-op.
        if (null == avatar || string.IsNullOrEmpty(assetBundleName) || string.IsNullOrEmpty(assetName))
            return;

        EfxInstance efxInstance = null;
        if (CreateObjectInstance<EfxInstance>(assetBundleName, assetName, out efxInstance))
        {
            // The render layer is switched to the avatar's layer before Init runs.
            efxInstance._CachedGameObject.ChangeRenderLayer(avatar._CachedGameObject.layer);

            //初始化（初始化先执行）
            efxInstance.Init();

            //调整shader
            if (Constant._LayerBit_GUI == avatar._CachedGameObject.layer)
            {
                // For avatars on the GUI layer, every particle material using either mobile
                // particle shader gets a replacement shader loaded by path. After the first swap,
                // the second name check sees the new shader, so each material is changed at most
                // once per match.
                var particleSystems = efxInstance._CachedGameObject.GetComponentsInChildren<ParticleSystem>(true);
                if (null != particleSystems)
                {
                    for (int i = 0; i < particleSystems.Length; ++i)
                    {
                        var materials = particleSystems[i].renderer.materials;
                        if (null != materials)
                        {
                            for (int j = 0; j < materials.Length; ++j)
                            {
                                if (null != materials[j].shader)
                                {
                                    if (materials[j].shader.name.IsStringEqual("Mobile/Particles/Additive"))
                                        materials[j].shader = "Shader/Particle Add".Load<Shader>();

                                    if (materials[j].shader.name.IsStringEqual("Mobile/Particles/Alpha Blended"))
                                        materials[j].shader = "Shader/Particle Alpha Blend".Load<Shader>();
                                }
                            }
                        }
                    }
                }
            }

            //icon不隐藏会出现粒子跳动的效果
            efxInstance._CachedGameObject.SetActive(false);

            // Without a profile the effect stays unparented where it was instantiated. With a
            // profile it is parented to the avatar's dummy point, normalized without touching
            // scale, scaled by the avatar's X scale, and moved to the avatar's layer.
            if (null != efxInstance._Profile)
            {
                //从 Avatar 身上找到相应挂接位置应用 Transform
                var dummyPos = avatar.GetDummyPoint(efxInstance._Profile.dummyPoint);

                //绑定在骨骼点上（ 禁用缩放、继承统一缩放）
                efxInstance._CachedTransform.parent = dummyPos;

                //Effect和Dummy特效专用（自动适应Avatar骨骼点缩放）
                efxInstance._CachedTransform.NormalizeLocalNodeWithoutScale();

                //设置缩放
                efxInstance.SetScale(avatar._CachedTransform.localScale.x);

                //调整渲染层级
                efxInstance._CachedGameObject.ChangeLayer(avatar._CachedGameObject.layer);
            }

            // The effect is reactivated only after placement, so it starts at its bound position.
            efxInstance._CachedGameObject.SetActive(true);

        }
    }
}
