/*
 * Pools combat HUDs and drop-item widgets under this object and toggles the boss health bar and
 * low-HP warning. Create and CreateDropItem hand out pooled instances or make new ones, and the
 * Delete methods return them. OnRelease destroys what the pools hold.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Extension.Utils;

public sealed class HUDContainer : MonoExtension {

	#region DATA

	/// <summary>
	/// HUD模板
	/// </summary>
	public CombatHUD template;

	/// <summary>
	/// BOSS血条
	/// </summary>
	public UISlider bossHPBar;

	/// <summary>
	/// 危险警告
	/// </summary>
	public UISprite hpWarning;

	/// <summary>
	/// 缓存HUD
	/// </summary>
	private List<CombatHUD> cachedHud = new List<CombatHUD>();

	/// <summary>
	/// 缓存的掉落物品
	/// </summary>
	private List<DropItem> cachedDropItem = new List<DropItem>();

	#endregion


	#region MONO

	protected override void OnAwake()
	{
		// Both indicators start hidden. ShowHPWarning uses hpWarning without a null check, so it
		// must be assigned before Awake.
		ShowBossHPBar(false);
		ShowHPWarning(false);
	}

	#endregion


	#region FUNC
		
	/// <summary>
	/// 创建Hud
	/// </summary>
	public CombatHUD Create()
	{
		CombatHUD hud = null;
		// cachedHud holds every HUD ever created, busy or free, and the first one with isUsed
		// false is reused.
		if (cachedHud.Count > 0)
		{
			for (int i = 0; i < cachedHud.Count; i++)
			{
				if (!cachedHud[i].isUsed)
				{
					hud = cachedHud[i];
					break;
				}
			}
		}
		if (null == hud)
		{
			GameObject go = NGUITools.AddChild(gameObject, template.gameObject);
			// Clones get a 1-based index from the pool size, e.g. with two HUDs cached the new one
			// has "(Clone)" replaced by "_3".
			go.name = go.name.Replace("(Clone)", "_" + (cachedHud.Count + 1).ToString());
			hud = UnityUtils.AddComponent<CombatHUD>(go, false);
			cachedHud.Add(hud);
		}
		hud.SetVisible(true);
		hud.isUsed = true;
		return hud;
	}
	

	/// <summary>
	/// 创建掉落道具Hud.
	/// </summary>
	public DropItem CreateDropItem()
	{
		DropItem drop = null;
		// Unlike cachedHud, this list holds only returned items; the oldest one is removed so it
		// can't be handed out twice.
		if (cachedDropItem.Count > 0)
		{
			drop = cachedDropItem[0];
			cachedDropItem.RemoveAt(0);
		}
		if (null == drop)
		{
			drop = UnityUtils.LoadGenerate<DropItem>("GUI/Widget/DropItem");
			drop._CachedTransform.parent = _CachedTransform;
			drop._CachedTransform.localPosition = Vector3.zero;
			drop._CachedTransform.localScale = Vector3.one;
			drop.name = (cachedDropItem.Count + 1).ToString();
		}
		NGUITools.SetActiveSelf(drop._CachedGameObject, true);
		return drop;
	}

	/// <summary>
	/// 删除掉落道具Hud.
	/// </summary>
	public void DeleteDropItem(DropItem dropItem)
	{
		if (null == dropItem)
		{
			return;
		}

		dropItem.Delete();
		NGUITools.SetActiveSelf(dropItem._CachedGameObject, false);
		// Hidden and kept for CreateDropItem to reuse instead of being destroyed.
		cachedDropItem.Add(dropItem);
	}

	/// <summary>
	/// 删除HUD
	/// </summary>
	public static void DeleteCombatHUD(CombatHUD hud)
	{
		if (null == hud)
		{
			return;
		}

		// Doesn't touch cachedHud; Create reuses this HUD only once its isUsed is false.
		hud.Reset();
	}

	/// <summary>
	/// 显示BOSS劫血条
	/// </summary>
	public void ShowBossHPBar(bool isShow)
	{
		if (null == bossHPBar)
		{
			return;
		}
		NGUITools.SetActive(bossHPBar.gameObject, isShow);
	}

	/// <summary>
	/// 设置BOSS血量
	/// </summary>
	public void SetBossHP(float val)
	{
		if (null == bossHPBar)
		{
			return;
		}
		bossHPBar.value = val;
	}

	/// <summary>
	/// 显示危险状态
	/// </summary>
	public void ShowHPWarning(bool isShow)
	{
		NGUITools.SetActive(hpWarning.gameObject, isShow);

		if (isShow)
		{
			TweenAlpha twa = UnityUtils.GetComponent<TweenAlpha>(hpWarning.transform);
			// Rewinding before playing makes each show replay the alpha tween from its start.
			twa.ResetToBeginning();
			twa.PlayForward();
		}
	}

	#endregion


	#region RELEASE

	protected override void OnRelease()
	{
		if (null != cachedHud)
		{
			for (int i = 0; i < cachedHud.Count; i++)
			{
				// Destroys every HUD the pool created, whether in use or not.
				UnityUtils.Destroy(cachedHud[i]);
			}
			cachedHud.Clear();
			cachedHud = null;
		}

		if (null != cachedDropItem)
		{
			for (int i = 0; i < cachedDropItem.Count; i++)
			{
				UnityUtils.Destroy(cachedDropItem[i]);
			}
			cachedDropItem = null;
		}
	}

	#endregion
}
