/*
 * Creates and tracks visual effects for an actor. Init builds the cache list, creates a run effect
 * for player actors, and spawns the binding effects named in the actor's data. CreateFx resolves
 * an id through DataManager to asset names, finds or adds a cache entry for that pair, and
 * instantiates a fresh object carrying the requested effect component as the entry's current
 * instance. DoFxEvent, CreateMissile, CreateCasting and CreateTrap all go through CreateFx.
 * InitEfx places an instance according to its profile's bind type and starts it, while StopAll,
 * Destruct and RemoveFx act on the instance each entry currently holds.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using Game.Extension.Asset;

public class FxComponent : ActorComponent 
{
	/// <summary>
	/// One cache entry per asset name and bundle pair, holding the most recently created instance
	/// for that pair.
	/// </summary>
	private sealed class FxInfo : Game.Extension.Base, System.ICloneable
	{
		public EfxInstance fxInstance;

		public string assetName;
		public string assetBundleName;

		public object Clone()
		{
			FxInfo temp = new FxInfo();
			// The copy gets a component cloned from the instance's GameObject, together with both
			// names.
			temp.fxInstance = fxInstance._CachedGameObject.CloneComponent<EfxInstance>();
			temp.assetBundleName = assetBundleName;
			temp.assetName = assetName;
			return temp;
		}

		/// <summary>
		/// Disposing an entry destroys the instance it holds.
		/// </summary>
		protected override void DisposeUnmanaged()
		{
			fxInstance.Destroy();
		}
	}
	/// <summary>
	/// Created in Init, so every member that touches it relies on Init having run.
	/// </summary>
	private List<FxInfo> cache;

	public FxComponent()
	{
	}

	public override void Init(ObjectInstance levelObject)
	{
		base.Init(levelObject);

		cache = new List<FxInfo>();

		LoadCommonFx();
		LoadBindFx();
	}

	public override void Reset()
	{
		StopAll();
	}

	/// <summary>
	/// Each non-null entry is disposed, destroying its instance, before the list is handed to
	/// GeneralUtils.Destroy.
	/// </summary>
	protected override void OnRelease()
	{
		for (int i = 0; i < cache.Count; i++)
		{
			if (cache[i] != null)
			{
				cache[i].Dispose();
			}
		}
		GeneralUtils.Destroy(ref cache);
	}

	// Private method
	private void ClearCache()
	{
		for (int i = 0; i < cache.Count; i++)
		{
			cache[i].Dispose();
		}
		cache.Clear();
		cache.TrimExcess();
	}

	private FxInfo GetFxInfo(string assetName, string assetBundleName)
	{
		for (int i = 0; i < cache.Count; i++)
		{
			if (cache[i].assetName.IsStringEqual(assetName) && cache[i].assetBundleName.IsStringEqual(assetBundleName))
			{
				return cache[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Load common fx.
	/// </summary>
	private void LoadCommonFx()
	{
		// Only player actors get this effect; it is parented to the actor, scaled, stopped right
		// after creation and not added to the cache.
		if (_Actor.IsPlayer())
		{
			FxInfo info = new FxInfo();
			info.assetBundleName = "CommonFx";
			info.assetName = "Fx_Act_RunFast_001";
			if (ObjectManager._Get.CreateObjectInstance<EfxInstance>(info.assetBundleName, info.assetName, out info.fxInstance))
			{
				info.fxInstance._CachedTransform.parent = _Actor._CachedTransform;

				info.fxInstance.Init(_Actor);
				info.fxInstance.SetFollowPoint();
				info.fxInstance.SetScale(_Actor._ActorData._ActorData.scale);
				info.fxInstance.Stop();
			}
		}
	}

	private void LoadBindFx()
	{
		ActorData data = _Actor._ActorData._ActorData;

		// Each binding id is skipped when empty or "0"; the actor is cast to Avatar for the call.
		if (!string.IsNullOrEmpty(data.RoleEffId) && !data.RoleEffId.IsStringEqual("0"))
			ObjectManager._Get.CreateAvatarBindingEfx((Avatar)_Actor, data.RoleEffId);
		if (!string.IsNullOrEmpty(data.FootEffId) && !data.FootEffId.IsStringEqual("0"))
			ObjectManager._Get.CreateAvatarBindingEfx((Avatar)_Actor, data.FootEffId);
		if (!string.IsNullOrEmpty(data.WeaponEffId) && !data.WeaponEffId.IsStringEqual("0"))
			ObjectManager._Get.CreateAvatarBindingEfx((Avatar)_Actor, data.WeaponEffId);
	}

	private bool CreateFx<T>(string id, out T result, bool fromCache = true) where T : EfxInstance
	{
		result = null;

		FxData data = DataManager._Get.GetFxData(id);
		string assetName = data.assetName;
		string assetBundleName = data.assetBundleName;
		
		// A data row without both names logs an error and returns false with a null result.
		if (string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetBundleName))
		{
			Debug.LogError("Fx assetName or assetBundleName is empty, Fx ID is " + id);
			return false;
		}
		FxInfo info = GetFxInfo(assetName, assetBundleName);
		if (info == null)
		{
			info = new FxInfo();
			info.assetName = assetName;
			info.assetBundleName = assetBundleName;
			cache.Add(info);
		}
		// In both branches a new object is created and replaces the entry's instance, so the entry
		// tracks only the latest one; the first branch returns false when creation fails.
		if (null == info.fxInstance)
		{
			GameObject original = null;
			if (ObjectManager._Get.CreateObject(assetBundleName, assetName, out original))
			{
				result = UnityUtils.AddComponent<T>(original);
				info.fxInstance = result;
			}
			else
			{
				return false;
			}
		}
		else
		{
			GameObject original = null;
			if (ObjectManager._Get.CreateObject(assetBundleName, assetName, out original))
			{
				result = UnityUtils.AddComponent<T>(original);
				info.fxInstance = result;
			}
		}
		return true;
	}

	/// <summary>
	/// Scale is set before placement, and Play runs only after the profile's bind type has
	/// positioned the instance.
	/// </summary>
	private void InitEfx(ref EfxInstance efxInst)
	{
		efxInst.Init(_Actor);
		efxInst.SetScale(_Actor._ActorData._ActorData.scale);

		if (null != efxInst._Profile)
		{
			// ACTOR parents to the actor at a dummy position, and BONE attaches to the dummy bone
			// at zero local offset. NONE and DUMMY only set a world position and copy the actor's
			// local rotation.
			switch (efxInst._Profile.bindType)
			{
			case EFX_BIND_TYPE.ACTOR:
				efxInst._CachedTransform.parent = _Actor._CachedTransform;
				efxInst.SetPosition(_Actor.GetDummyPosition(efxInst._Profile.dummyPoint));
				efxInst.SetRotation(_Actor._CachedTransform.rotation);
				break;
			case EFX_BIND_TYPE.BONE:
				efxInst.SetBindPoint(_Actor.GetDummyPoint(efxInst._Profile.dummyPoint));
				efxInst._CachedTransform.localPosition = Vector3.zero;
				efxInst._CachedTransform.localRotation = _Actor.GetDummyPoint(efxInst._Profile.dummyPoint).localRotation;
				break;
			case EFX_BIND_TYPE.NONE:
				efxInst.SetPosition(_Actor.GetPosition());
				efxInst._CachedTransform.localRotation = _Actor._CachedTransform.localRotation;
				break;
			case EFX_BIND_TYPE.DUMMY:
				efxInst.SetPosition(_Actor.GetDummyPosition(efxInst._Profile.dummyPoint));
				efxInst._CachedTransform.localRotation = _Actor._CachedTransform.localRotation;
				break;
			default:
				break;
			}
		}
		efxInst.Play();
	}
	// Private method end

	// Fx method
	public void DoFxEvent(string param, bool fromCache = true)
	{
		if (string.IsNullOrEmpty(param) || param.IsStringEqual("0"))
			return;

		EfxInstance result = null;

		if (CreateFx(param, out result, fromCache))
		{
			InitEfx(ref result);
		}		
	}

	public void CreateActorFx(string assetBundleName, string assetName)
	{
		EfxInstance temp = null;
		if (ObjectManager._Get.CreateObjectInstance<EfxInstance>(assetBundleName, assetName, out temp))
		{
			InitEfx(ref temp);
		}
	}

	public void RemoveFx(string param)
	{
		FxData data = DataManager._Get.GetFxData(param);
		string assetName = data.assetName;
		string assetBundleName = data.assetBundleName;
		if (string.IsNullOrEmpty(assetName) || string.IsNullOrEmpty(assetBundleName))
		{
			return;
		}
		FxInfo info = GetFxInfo(assetName, assetBundleName);
		if (info != null)
		{
			if (null != info.fxInstance)
				info.fxInstance.Destroy();
		}
	}

	public void StopAll()
	{
		for (int i = 0; i < cache.Count; i++)
		{
			if (cache[i] != null && null != cache[i].fxInstance)
			{
				cache[i].fxInstance.Stop();
			}
		}
	}

	public void Destruct()
	{
		for (int i = 0; i < cache.Count; i++)
		{
			if (cache[i] != null && null != cache[i].fxInstance)
			{
				cache[i].fxInstance.Destruct();
			}
		}
	}

	public Missile CreateMissile(string param)
	{
		Missile missile = null;

		if (CreateFx<Missile>(param, out missile, false))
		{
			// The missile stays inactive while moved into place. Without a profile or a matching
			// dummy point it starts at the actor's CENTER dummy.
			missile._CachedGameObject.SetActive(false);
			if (null != missile._Profile)
			{
				Transform point = _Actor.GetDummyPoint(missile._Profile.dummyPoint);
				if (null != point)
				{
					missile.SetPosition(point.position);
				}
				else
				{
					missile.SetPosition(_Actor.GetDummyPosition(DUMMY_POINT.CENTER));
				}
			}
			else
			{
				missile.SetPosition(_Actor.GetDummyPosition(DUMMY_POINT.CENTER));
			}
			missile._CachedGameObject.SetActive(true);
			missile.SetScale(_Actor._ActorData._ActorData.scale);
		}

		return missile;
	}

	public Casting CreateCasting(string param)
	{
		Casting casting = null;
		
		// The bool result is ignored; when creation fails before assignment, the caller receives
		// null.
		CreateFx<Casting>(param, out casting);
		
		return casting;
	}

	public Trap CreateTrap(string param)
	{
		Trap trap = null;

		CreateFx<Trap>(param, out trap);

		return trap;
	}
	// Fx method end
}
