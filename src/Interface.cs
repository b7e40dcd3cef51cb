/*
 * Base component for a UI window that hides itself on Awake and queues show/hide effect components
 * in numbered groups. AddEffect attaches an effect, gives it a group number, sorts the queue by
 * group and calls TakeAnEffect, which starts every not-yet-running effect in the lowest group.
 * When an effect ends, its callback removes it and calls TakeAnEffect again, so the next group
 * only starts once the current group's effects are all gone. Showing, hiding and closing go
 * through InterfaceManager.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Game.Extension.Utils;
using UnityEngine;

public class Interface : MonoExtension
{
	public bool			staticInterface = true;
	public string       backgroundMusic;
	public bool			isModal = false;
	public GameObject	_TweenTarget;
	
	public UIPanel rootPanel { get; protected set; }
	private List<ShowInterfaceEffect>	interfaceEffects	   = new List<ShowInterfaceEffect>();
	private int							nextGroupCount         = 0;
	private UIWidget					spriteComponent;
	private HashParameters				registeredProperties   = null;
	private bool						isActive			   = false;

	public InterfacePage _ResidesPage { get; protected set; }

	protected sealed override void OnAwake()
	{
		base.OnAwake();
		BeforeStart();
	}
	
	protected virtual void BeforeStart()
	{
		rootPanel = GetComponent<UIPanel>();

		// Every interface starts hidden and inactive until it is shown through Show.
		_CachedGameObject.SetActive(false);
		isActive = false;

		if(null == _TweenTarget)
		{
			_TweenTarget = _CachedGameObject;
		}
	}

	public virtual bool IsPermanent()
	{
		return false;
	}
	
	public static void	ChangeSprite(UISprite sprite, string atlasName, string spriteName)
	{
		// The atlas is loaded by name from the GUI/Atlas folder and assigned before spriteName, so
		// the name applies to the new atlas.
		UIAtlas atlas = UnityUtils.Load<UIAtlas> ("GUI/Atlas/" + atlasName, false);
		
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
	}

	public static void		ChangeSprite(UISprite sprite, string spriteName)
	{
		sprite.spriteName = spriteName;
	}

	public static E AddEffect<E>(GameObject addTarget, bool showIt) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(addTarget, showIt, null);
	}
	
	public static E AddEffect<E>(GameObject addTarget, bool showIt, Action<object> callback) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(addTarget, showIt, callback, null);
	}
	
	public static E AddEffect<E>(GameObject addTarget, bool showIt, Action<object> callback, Action<object> initParameters) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(addTarget, showIt, callback, initParameters, null);
	}

	public static void	RemoveEffects<E>(GameObject removeTarget) where E : ShowInterfaceEffect
	{
		if(null == removeTarget)
		{
			return;
		}

		E[] effects = removeTarget.GetComponents<E>();
		Interface go = removeTarget.GetComponent<Interface>();

		for(int i = 0; i < effects.Length; i ++)
		{
			if(null != go)
			{
				go.RemoveEffect(effects[i]);
				continue;
			}

			UnityUtils.Destroy(effects[i]);
		}
	}

	public static void	RemoveEffect<E>(GameObject removeTarget) where E : ShowInterfaceEffect
	{
		RemoveEffect<E>(removeTarget, false);
	}

	public static void	RemoveEffect<E>(GameObject removeTarget, bool immediately) where E : ShowInterfaceEffect
	{
		if(null == removeTarget)
		{
			return;
		}

		Interface go = removeTarget.GetComponent<Interface>();
		// As in RemoveEffects, the immediately flag only applies when the target has no Interface.
		if(null != go)
		{
			go.RemoveEffect(removeTarget.GetComponent<E>());
		}
		else
		{
			if (immediately) {
				UnityUtils.DestroyImmediate(removeTarget.GetComponent<E>());
			}else{
				UnityUtils.Destroy(removeTarget.GetComponent<E>());
			}
		}
	}

	public static E AddEffect<E>(GameObject addTarget, bool showIt, Action<object> callback, Action<object> initParameters, ShowInterfaceEffect group) where E : ShowInterfaceEffect
	{
		GeneralUtils.Assert(addTarget, "AddEffect can't perform on null target");
		Interface go = addTarget.GetComponent<Interface>();
		if(null == go)
		{
			go = addTarget.AddComponent<Interface>();
			go.staticInterface = false;
		}

		return go.AddEffect<E>(showIt, callback, initParameters, group);
	}

	public virtual void	Translate(HashParameters parameters)
	{
	}
	
	public void			Show(bool show, HashParameters parameters)
	{
		Translate(parameters);
		Show (show);
	}

	public void			Show(bool show)
	{
		InterfaceManager.ShowInterface(this, show);
	}

	public void			RemoveEffect<E>(E effect) where E : ShowInterfaceEffect
	{
		UnityUtils.Destroy(effect);
		interfaceEffects.Remove(effect);
	}

	public			E	AddEffect<E>(bool showIt) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(showIt, null);
	}
	
	public			E	AddEffect<E>(bool showIt, Action<object> callback) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(showIt, callback, null);
	}
	
	public			E	AddEffect<E>(bool showIt, Action<object> callback, Action<object> initParameters) where E : ShowInterfaceEffect
	{
		return AddEffect<E>(showIt, callback, initParameters, null);
	}
	
	public			E	AddEffect<E>(bool showIt, Action<object> callback, Action<object> initParameters, ShowInterfaceEffect group) where E : ShowInterfaceEffect
	{
		spriteComponent = GetComponent<UIWidget>();
		E	effect = UnityUtils.AddComponent<E>(_CachedGameObject, true);
		effect.DefaultInit();
		effect._ShowOrHide = showIt;
		effect._EffectTarget = this;
		SetActive(showIt);

		// Disabled here; TakeAnEffect starts it when its group reaches the front of the queue.
		effect.enabled = false;
		
		// On finish the effect is dropped from the queue before the caller's callback runs, and
		// TakeAnEffect then moves on; if this was the last effect of its group, the next group
		// starts.
		effect._OnEffectEnd = delegate(object obj) {
			RemoveEffect(effect);

			if(null != callback)
				callback(obj);
			TakeAnEffect();
		};

		interfaceEffects.Add(effect);

		if(null != initParameters)
		{
			initParameters(effect);
		}

		// Passing another effect as group makes both start together; otherwise each call gets a
		// new, higher group number, so effects run in the order they were added.
		if(null != group)
		{
			effect._Group = group._Group;
		}
		else
		{
			effect._Group = GetNextGroupCount();
		}
		
		interfaceEffects.Sort(CompareEffect);
		TakeAnEffect();
		
		return effect;
	}

	public virtual bool	IsActive()
	{
		return isActive;
	}
	
	public void SetActive(bool active)
	{
		isActive = active;
	}

	public virtual void	Close()
	{
		// Destroys every effect component on the object, queued or not, before handing the
		// interface to InterfaceManager.
		ShowInterfaceEffect[] effects = _CachedGameObject.GetComponents<ShowInterfaceEffect>();

		for(int i = 0; i < effects.Length; ++i)
		{
            UnityUtils.Destroy(effects[i]);
		}

		interfaceEffects.Clear();

		InterfaceManager.CloseInterface(this);
	}

	protected void		UpdateAlpha(float alpha)
	{
		// rootPanel takes precedence; spriteComponent is only set once AddEffect has run, so
		// before that a panel-less interface ignores the alpha.
		if(null != rootPanel)
			rootPanel.alpha = alpha;
		else if(null != spriteComponent)
			spriteComponent.alpha = alpha;
	}
	
	public virtual void		OnPrepareShowInterface()
	{
	}

	public virtual void		OnPrepareHideInterface()
	{
	}

	public virtual void		OnShowInterface()
	{
		PlayBackgroundMusic();
	}

	public virtual void		OnHideInterface()
	{
	}

	public virtual bool		HandleNotifyEvent(GameObject go, string funcName, object obj)
	{
		// For a modal interface, events from any object outside its active child hierarchy return
		// true and events from inside return false; non-modal interfaces always return false.
		if(isModal)
		{
			Transform[] childs = GetComponentsInChildren<Transform>();

			for(int i = 0; i < childs.Length; ++i)
			{
				if(go == childs[i].gameObject)
				{
					return false;
				}
			}

			return true;
		}
		return false;
	}

	public void		TakeAnEffect()
	{
		if(interfaceEffects.Count > 0)
		{
			// Only the front group is handled: the loop stops at the first effect with a different
			// group number, and sorting puts that after the whole front group.
			int current = interfaceEffects[0]._Group;

			for(int i =0; i < interfaceEffects.Count; ++i)
			{
				ShowInterfaceEffect	effect = interfaceEffects[i];

				if(effect._Group != current)
					break;

				GeneralUtils.Assert(effect, "# There must be something wrong, it will not be null");

				if(!effect._IsTakingEffect)
				{
					if(!effect.CanTakeEffect(this))
					{
						// An effect that cannot run is terminated and removed, and i steps back so
						// the element shifted into its slot is not skipped.
						effect.Terminate ();
						interfaceEffects.Remove(effect);
						--i;
					}
					else
					{
						effect.TakeEffect();
					}
				}
			}
		}
	}

	protected void	RegisterProperty(string property, object target)
	{
		if(null == registeredProperties)
		{
			registeredProperties = new HashParameters();
		}

		// A duplicate key keeps the first target and only logs a warning.
		if(registeredProperties.ContainsKey(property))
		{
			Debug.LogWarning("# The property " + property + " is registered!");
			return;
		}

		registeredProperties.Add(property, target);
	}

	protected void	DelayHide(Interface instance)
	{
		StartCoroutine(DelayHideRoutine(instance));
	}

	private IEnumerator DelayHideRoutine(Interface instance)
	{
		// Hiding waits until the end of the current frame.
		yield return new WaitForEndOfFrame();
		instance.Show (false);
	}	


	int		CompareEffect(ShowInterfaceEffect x, ShowInterfaceEffect y)
	{
		return x._Group - y._Group;
	}

	int		GetNextGroupCount()
	{
		// Post-increment: the first group is 0, then 1, 2 and so on.
		return nextGroupCount ++;
	}

	protected virtual void	OnClose()
	{
		Show(false);
	}

	private void	PlayBackgroundMusic()
	{
	}
}
