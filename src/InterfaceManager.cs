using System.Collections.Generic;

using UnityEngine;

using Game.Extension.Utils;

/// <summary>
/// THE INTERFACE MANAGER IS FOR ALL INTERFACES PURE MANAGEMENT
/// </summary>
public sealed class InterfaceManager : GlobalMonoSingleton<InterfaceManager>
{
#region Member(s)
	private AudioClip openClip;
	private AudioClip closeClip;
	private AudioClip btnClickClip;

	private InterfaceNotifyEventListener notifyEventListener;
	/// <summary>
	/// A set of loaded interfaces.
	/// Container to store InterfacePage object(s) in the order they were loaded.
	/// </summary>
	private List<InterfacePage> loadedInterfaces;
	/// <summary>
	/// Activated interface pages, sorted by their order of show.
	/// Refreshed along with each "TogglePage".
	/// </summary>
	private List<Interface> activatedInterfaces;
	/// <summary>
	/// Mapping for names of all interfaces that been loaded and their actual InterfacePage object(s).
	/// </summary>
	private Dictionary<string, InterfacePage> interfaceMaps;
	/// <summary>
	/// The page which is currently on stage.
	/// </summary>
	private InterfacePage currentPage;
	/// <summary>
	/// The exclusive page which is marked as exclusive.
	/// </summary>
	private InterfacePage exclusivePage;
	/// <summary>
	/// Name of pages which are pushed to stack in order of when they are pushed.
	/// </summary>
	private Stack<string> pushedInterfaces;
	/// <summary>
	/// Container for variables defined for each InterfacePage.
	/// </summary>
	private InterfaceVariablesSet variablesSet;
#endregion

	public bool isInitialised;
	private bool canHandleEvent;
	private bool ignoreInput;
	/// <summary>
	/// Called once even if the object is disabled.
	/// Override if you have custom initialisation logic.
	/// Used intead of Awake.
	/// </summary>
	protected override void BeforeStart()
	{
		base.BeforeStart();
		ignoreInput = false;
		canHandleEvent = true;

		variablesSet = new InterfaceVariablesSet();
		notifyEventListener = new InterfaceNotifyEventListener();
		// Every input event NGUI raises is routed through this listener, so it must exist before
		// any page can receive a click.
		UICamera.notifyListener = notifyEventListener;

		loadedInterfaces = new List<InterfacePage>();
		activatedInterfaces = new List<Interface>();
		interfaceMaps = new Dictionary<string, InterfacePage>();
		pushedInterfaces = new Stack<string>();

		// The clips are loaded once here and reused; a clip that fails to load stays null and its
		// sound is simply not heard.
		openClip = UnityUtils.Load<AudioClip>("Audio/UI/sfx_openWindow", false);
		closeClip = UnityUtils.Load<AudioClip>("Audio/UI/sfx_closeWindow", false);
		btnClickClip = UnityUtils.Load<AudioClip>("Audio/UI/sfx_click", false);
	}

	public void AutoAdapt()
	{
		AdaptStrategy strategy = GlobalConfigs._AdaptStrategy;
		// Walks pages in load order; every loaded page is adapted, including hidden ones, so they
		// are correct when shown later.
		for (int i = 0; i < loadedInterfaces.Count; i++)
		{
			loadedInterfaces[i].AutoAdapt(strategy);
		}
	}

#region Static Interface
	/// <summary>
	/// Only exclusive page can receive(depends on activated interfaces) input message,
	/// any other page page is excluded.
	/// Usually you have to cancel the exclusive mark after you get what you want,
	/// or you will get everything become unresponsive.
	/// </summary>
	/// <param name="page">Page to mark as exclusive.</param>
	public static void MarkAsExclusive(InterfacePage page)
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		// Passing null clears the mark. While a page is marked, HandleNotifyEvent sends every
		// event only to it and reports it handled.
		GlobalMonoSingleton<InterfaceManager>.singleton.exclusivePage = page;
	}

	/// <summary>
	/// Moves the interface target to first.
	/// </summary>
	/// <param name="target">Target.</param>
	public static void MoveToFront(Interface target)
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		// Removing before adding keeps a single entry; the end of the list is the front, because
		// input is walked from the last entry back.
		GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Remove(target);
		GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Add(target);
	}

	/// <summary>
	/// Determines whether gui manager can handle input or not.
	/// </summary>
	/// <returns><c>true</c> if this instance can handle input; otherwise, <c>false</c>.</returns>
	public static bool CanHandleInput()
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return false;
		}

		return !GlobalMonoSingleton<InterfaceManager>.singleton.ignoreInput;
	}

	/// <summary>
	/// Sets whether input is ignored.
	/// </summary>
	/// <param name="ignore">If set to <c>true</c> ignore.</param>
	public static void IgnoreInput(bool ignore)
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		GlobalMonoSingleton<InterfaceManager>.singleton.ignoreInput = ignore;
	}

	/// <summary>
	/// Handles the notify event.
	/// </summary>
	/// <returns><c>true</c>, if notify event was handled, <c>false</c> otherwise.</returns>
	/// <param name="go">Go.</param>
	/// <param name="funcName">Func name.</param>
	/// <param name="obj">Object.</param>
	public bool HandleNotifyEvent(GameObject go, string funcName, object obj)
	{
		bool handled = false;
		// While a page switch is settling, events are swallowed by reporting them handled, so
		// nothing underneath reacts to the same click.
		if (!canHandleEvent)
		{
			return true;
		}

		if (ignoreInput)
		{
			return true;
		}

		// Only exclusive page can handle notify event,
		// any other page will be ignored implicitly.
		if (null != exclusivePage)
		{
			// The exclusive page's own result is ignored; the event counts as handled either way
			// so no other page sees it.
			exclusivePage.HandleNotifyEvent(go, funcName, obj);
			return true;
		}

		// Walks from the last activated entry, the front, back towards the first, so the topmost
		// interface gets the first chance.
		for (int i = activatedInterfaces.Count - 1; i >= 0; --i)
		{
			Interface window = activatedInterfaces[i];
			handled = activatedInterfaces[i].HandleNotifyEvent(go, funcName, obj);
			// A modal interface stops the walk whether or not it handled the event, so nothing
			// behind it receives input.
			if (window.isModal)
			{
				break;
			}

			if (handled)
			{
				break;
			}
		}

		// The click sound plays only for unhandled OnClick events on objects carrying a
		// UIButtonMessage; handled ones are left to the page.
		if (!handled && null != go && GeneralUtils.IsStringEqual("OnClick", funcName) && null != go.GetComponent<UIButtonMessage>())
		{
			AudioManager._Get.PlaySfx(0, btnClickClip);
		}

		return handled;
	}

	/// <summary>
	/// Finds out if any gui controls is handling mouse.
	/// Useful for preventing your character from struggling when you are clicking onto a button.
	/// </summary>
	/// <returns><c>true</c>, if any gui controls is handling mouse, <c>false</c> otherwise.</returns>
	public bool TestHit()
	{
		return null != UICamera.hoveredObject;
	}

	/// <summary>
	/// Gets the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	public static T GetInterface<T>() where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.GetInterfaceInternal<T>();
	}

	/// <summary>
	/// Dispatchs the event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="parameters">Parameters.</param>
	public static void DispatchEvent(string eventName, HashParameters parameters = null)
	{
		DispatchEvent(eventName, parameters, true);
	}

	/// <summary>
	/// Dispatchs the event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="parameters">Parameters.</param>
	/// <param name="ignoreInactive">If set to <c>true</c> ignore inactive.</param>
	public static void DispatchEvent(string eventName, HashParameters parameters, bool ignoreInactive)
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		if (null == parameters)
		{
			// Every handler reads the event name back from the parameters under "eventName", so it
			// is added to the caller's set or a new one.
			parameters = HashParameters.Build("eventName", eventName);
		}
		else
		{
			// The caller's parameter set is changed in place; passing the same set twice adds
			// "eventName" again.
			parameters.Add("eventName", eventName);
		}

		// Pages are visited in load order; with ignoreInactive false, hidden pages receive the
		// event too.
		for (int i = 0; i < GlobalMonoSingleton<InterfaceManager>.singleton.loadedInterfaces.Count; ++i)
		{
			if (ignoreInactive && !GlobalMonoSingleton<InterfaceManager>.singleton.loadedInterfaces[i].IsActive())
			{
				continue;
			}

			GlobalMonoSingleton<InterfaceManager>.singleton.loadedInterfaces[i].SendEvent(parameters);
		}
		parameters = null;
	}

	/// <summary>
	/// Registers the variable.
	/// Useful for cross communication.
	/// </summary>
	/// <param name="name">Name to register the variable.</param>
	/// <param name="variable">Variable to be registered, can be anything.</param>
	public static void RegisterVariable<T>(string name, object variable) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RegisterVariable<T>(name, variable);
	}

	/// <summary>
	/// Registers the variable.
	/// </summary>
	/// <param name="name">Name to register the variable.</param>
	/// <param name="variable">Variable to be registered.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public static void RegisterVariable<T, W>(string name, object variable) where T : InterfacePage where W : InterfaceWindow
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RegisterVariable<T, W>(name, variable);
	}

	/// <summary>
	/// Unregisters the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	public static void UnregisterVariable<T>(string name) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.UnregisterVariable<T>(name);
	}

	/// <summary>
	/// Unregisters the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public static void UnregisterVariable<T, W>(string name) where T : InterfacePage where W : InterfaceWindow
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return;
		}

		GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.UnregisterVariable<T, W>(name);
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static object RequestVariable<T>(string name) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RequestVariable<T>(name, null);
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static object RequestVariable<T>(string name, object defaultValue) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RequestVariable<T>(name, defaultValue);
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public static object RequestVariable<T, W>(string name) where T : InterfacePage where W : InterfaceWindow
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RequestVariable<T, W>(name, null);
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public static object RequestVariable<T, W>(string name, object defaultValue) where T : InterfacePage where W : InterfaceWindow
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.variablesSet.RequestVariable<T, W>(name, defaultValue);
	}
#endregion
#region Static Interface
	/// <summary>
	/// Loads the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	public static T LoadInterface<T>() where T : InterfacePage
	{
		return LoadInterface<T>(typeof(T).ToString());
	}

	/// <summary>
	/// Loads the interface at specified path.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="path">Path.</param>
	public static T LoadInterface<T>(string path) where T : InterfacePage
	{
		return LoadInterface<T>(path, null);
	}

	/// <summary>
	/// Loads the interface at specified path.
	/// No interface will be return if null == GlobalMonoSingleton<InterfaceManager>.singleton.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="path">The path of the prefab of InterfacePage in program-internal resource.</param>
	public static T LoadInterface<T>(string path, Transform parent) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			GeneralUtils.Assert((T)null);
			return null;
		}

		InterfacePage page = null;
		// The path is the map key, so a second load with the same path returns the existing page
		// and its parent argument is ignored.
		GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.TryGetValue(path, out page);
		// Page already loaded, we return it without initlaising it again.
		if (null != page)
		{
			return page as T;
		}

		// The prefab is looked up under "GUI/Window/" plus the path, e.g. path "ShopPage" loads
		// "GUI/Window/ShopPage".
		T loadedInterface = UnityUtils.LoadGenerate<T>("GUI/Window/" + path);
		// The page name must equal the map key; CloseInterface removes the map entry by this name.
		loadedInterface._PageName = path;
		Transform trans = GlobalMonoSingleton<InterfaceManager>.singleton._CachedTransform;
		if (null != parent)
		{
			trans = parent;
		}
		loadedInterface._CachedTransform.parent = trans;
		// Only a caller-supplied parent resets the local transform; pages under the manager keep
		// the prefab's own values.
		if (null != parent)
		{
			loadedInterface._CachedTransform.localPosition = Vector3.zero;
			loadedInterface._CachedTransform.localScale = Vector3.one;
			loadedInterface._CachedTransform.localRotation = Quaternion.identity;
		}
		GlobalMonoSingleton<InterfaceManager>.singleton.loadedInterfaces.Add(loadedInterface);
		GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.Add(path, loadedInterface);

		return loadedInterface;
	}

	/// <summary>
	/// Determines whether the interface page is loaded.
	/// </summary>
	/// <returns><c>true</c> if this interface page is loaded; otherwise, <c>false</c>.</returns>
	public static bool IsInterfaceLoaded<T>() where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return false;
		}

		// Only the type name is checked, so a page loaded under a different path is not reported
		// for this type.
		if (!GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.ContainsKey(typeof(T).ToString()))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Determines whether the interface page is activated.
	/// </summary>
	/// <returns><c>true</c> if this interface page is activated; otherwise, <c>false</c>.</returns>
	public static bool IsInterfaceShown<T>() where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return false;
		}

		if (!GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.ContainsKey(typeof(T).ToString()))
		{
			return false;
		}

		return IsInterfaceShown(GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps[typeof(T).ToString()]);
	}

	/// <summary>
	/// Determines whether the specified interface is shown or not.
	/// </summary>
	/// <returns><c>true</c> if interface is shown; otherwise, <c>false</c>.</returns>
	/// <param name="targetInterface">Target interface.</param>
	public static bool IsInterfaceShown(Interface targetInterface)
	{
		return targetInterface.IsActive();
	}

	/// <summary>
	/// Closes all interfaces except the interface where type = T.
	/// </summary>
	public static void CloseAllInterfacesBut<T>() where T : InterfacePage
	{
		// The count is taken once and i advances only past kept entries, because Remove shifts the
		// remaining entries down over slot i.
		int count = GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Count;
		int i = 0;
		string tag = typeof(T).ToString();
		while (count > 0)
		{
			count--;
			Interface window = GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces[i];
			InterfacePage page = window as InterfacePage;
			// Keep the interface where type = T
			if (null != page && page._PageName == tag)
			{
				i++;
				// The kept page becomes the current page even if another page was current before.
				GlobalMonoSingleton<InterfaceManager>.singleton.currentPage = page;
				continue;
			}

			// Permanent interfaces survive every close-all and stay in the activated list.
			if (window.IsPermanent())
			{
				i++;
				continue;
			}

			window.Close();
			// Removed after Close so the list is still in step with the count taken at the start
			// of the loop.
			GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Remove(window);
		}
	}

	/// <summary>
	/// Closes the interface.
	/// </summary>
	public static void CloseInterface<T>() where T : InterfacePage
	{
		Interface targetInterface = GetInterface<T>();
		CloseInterface(targetInterface);
	}

	/// <summary>
	/// Closes the interface.
	/// </summary>
	/// <param name="targetInterface">Target interface.</param>
	public static void CloseInterface(Interface targetInterface)
	{
		ShowInterface(targetInterface, false);
		InterfacePage page = targetInterface as InterfacePage;
		if (null != page)
		{
			// Linked pages are closed before this page is destroyed, so owned pages never outlive
			// their owner.
			page.CloseChildren();
			// After removal from the map and list, the next load of this name builds a fresh page
			// from the prefab.
			GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.Remove(page._PageName);
			GlobalMonoSingleton<InterfaceManager>.singleton.loadedInterfaces.Remove(page);
			UnityUtils.Destroy(page._CachedGameObject);
		}
	}

	/// <summary>
	/// Shows the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="showIt">If set to <c>true</c> show it.</param>
	public static T ShowInterface<T>(bool showIt) where T : InterfacePage
	{
		return ShowInterface<T, DummyShowEffect>(showIt);
	}

	/// <summary>
	/// Shows the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="showIt">If set to <c>true</c> show it.</param>
	public static T ShowInterface<T, P>(bool showIt) where T : InterfacePage where P : ShowInterfaceEffect
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		InterfacePage page = null;
		// T is looked up by type name, so a page loaded under another path is loaded a second time
		// here.
		GlobalMonoSingleton<InterfaceManager>.singleton.interfaceMaps.TryGetValue(typeof(T).ToString(), out page);
		if (null == page)
		{
			page = LoadInterface<T>(typeof(T).ToString());
			GeneralUtils.Assert(null != page);
		}

		// Can't get it when failed
		return ShowInterface<P>(page, showIt) as T;
	}

	/// <summary>
	/// Shows the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="targetInterface">Target interface.</param>
	/// <param name="showIt">If set to <c>true</c> show it.</param>
	public static Interface ShowInterface(Interface targetInterface, bool showIt)
	{
		return ShowInterface<DummyShowEffect>(targetInterface, showIt);
	}

	/// <summary>
	/// Shows the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="targetInterface">Target interface.</param>
	/// <param name="showIt">If set to <c>true</c> show it.</param>
	public static Interface ShowInterface<P>(Interface targetInterface, bool showIt) where P : ShowInterfaceEffect
	{
		// Returns null when there is nothing to change: a null target, or one already in the
		// requested state.
		if (null == targetInterface || targetInterface.IsActive() == showIt)
		{
			return null;
		}

		if (showIt)
		{
			// Showing appends to the activated list, which puts the interface at the front for
			// input.
			if (!GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Contains(targetInterface))
			{
				GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Add(targetInterface);
			}
		}
		else if (GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Contains(targetInterface))
		{
			// OnPrepareHide goes to the whole hierarchy before deactivation, while its objects are
			// still active to receive it.
			targetInterface.BroadcastMessage("OnPrepareHide", SendMessageOptions.DontRequireReceiver);
			GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Remove(targetInterface);
		}

		// Called after the list is updated, so the camera choice reflects the new set of activated
		// pages.
		SelectRenderCamera(targetInterface);
		targetInterface.SetActive(showIt);
		// The effect component is added for both showing and hiding; the type P chooses the
		// transition.
		P effect = targetInterface.AddEffect<P>(showIt);
		GeneralUtils.Assert(effect);

		return targetInterface;
	}

	/// <summary>
	/// Toggles the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="page">Page.</param>
	/// <param name="pushToStack">If set to <c>true</c> push to stack.</param>
	public static InterfacePage ToggleInterface(string page, bool pushToStack)
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		return GlobalMonoSingleton<InterfaceManager>.singleton.ToggleInterfaceInternal(page, pushToStack);
	}

	/// <summary>
	/// Toggles the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="pushToStack">If set to <c>true</c> push to stack.</param>
	public static T ToggleInterface<T>(bool pushToStack) where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton)
		{
			return null;
		}

		string name = typeof(T).ToString();
		return GlobalMonoSingleton<InterfaceManager>.singleton.ToggleInterfaceInternal(name, pushToStack) as T;
	}

	/// <summary>
	/// Toggles the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	public static T ToggleInterface<T>() where T : InterfacePage
	{
		return ToggleInterface<T>(false);
	}

	/// <summary>
	/// Pops the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	public static InterfacePage PopInterface<T>() where T : InterfacePage
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton || GlobalMonoSingleton<InterfaceManager>.singleton.pushedInterfaces.Count <= 0)
		{
			// With an empty stack, popping falls back to toggling to T without pushing anything.
			return ToggleInterface<T>();
		}

		return PopInterface();
	}

	/// <summary>
	/// Select only a render gui camera.
	/// </summary>
	public static void SelectRenderCamera(Interface target)
	{
		int index = 0;
		for (int i = 0; i < GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces.Count; ++i)
		{
			InterfacePage page = GlobalMonoSingleton<InterfaceManager>.singleton.activatedInterfaces[i] as InterfacePage;
			// Only pages with a root camera count, so the first such page in the activated list
			// keeps rendering and later ones are switched off.
			if (null != page && null != page._RootUICamera)
			{
				// Only the first activated page keeps its camera enabled
				page._RootUICamera.cachedCamera.enabled = (index == 0);
				index++;
			}
		}
	}

	/// <summary>
	/// Pops the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	public static InterfacePage PopInterface()
	{
		if (null == GlobalMonoSingleton<InterfaceManager>.singleton || GlobalMonoSingleton<InterfaceManager>.singleton.pushedInterfaces.Count <= 0)
		{
			return null;
		}

		// The popped page is shown without pushing, so going back does not put the left page on
		// the stack.
		string pageName = GlobalMonoSingleton<InterfaceManager>.singleton.pushedInterfaces.Pop();
		return ToggleInterface(pageName, false);
	}
#endregion

	/// <summary>
	/// Toggles the interface.
	/// </summary>
	/// <returns>The interface.</returns>
	/// <param name="pageName">Page name.</param>
	/// <param name="pushToStack">If set to <c>true</c> push to stack.</param>
	private InterfacePage ToggleInterfaceInternal(string pageName, bool pushToStack)
	{
		int count = activatedInterfaces.Count;
		int i = 0;
		// Toggling to the page that is already current changes nothing and pushes nothing on the
		// stack.
		if (null != currentPage && currentPage._PageName == pageName)
		{
			return currentPage;
		}

		// Same shift pattern as CloseAllInterfacesBut: i advances only past permanent entries,
		// since Remove shifts the rest down.
		while (count > 0)
		{
			count--;
			Interface window = activatedInterfaces[i];
			if (window.IsPermanent())
			{
				i++;
			}
			else
			{
				InterfacePage page = window as InterfacePage;
				// Pages with no owner that do not link the target are closed and destroyed; owned
				// or linking pages are only hidden so they can be shown again.
				if (null == page || (null == page._Owner && !page.IsOwnerOf(pageName)))
				{
					window.Close();
				}
				else
				{
					ShowInterface(window, false);
				}

				// Input is blocked until the end of the frame so the click that started the switch
				// is not delivered to the newly shown page.
				canHandleEvent = false;
				StartCoroutine("HandleEventNextFrame");
				activatedInterfaces.Remove(window);
			}
		}

		InterfacePage targetPage = LoadInterface<InterfacePage>(pageName);
		InterfacePage resultPage = ShowInterface(targetPage, true) as InterfacePage;
		// The page being left is pushed only when it differs from the one now shown, so repeating
		// a toggle does not stack duplicates.
		if (null != currentPage && currentPage != resultPage && pushToStack)
		{
			pushedInterfaces.Push(currentPage._PageName);
		}

		currentPage = resultPage;
		return currentPage;
	}

	/// <summary>
	/// Gets the interface internal.
	/// </summary>
	/// <returns>The interface internal.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	private T GetInterfaceInternal<T>() where T : InterfacePage
	{
		InterfacePage page = null;
		interfaceMaps.TryGetValue(typeof(T).ToString(), out page);
		if (null == page)
		{
			// A page that is not loaded yet is loaded on request, so GetInterface can build a page
			// as a side effect.
			page = LoadInterface<T>(typeof(T).ToString());
		}

		// Can't get it when failed
		return page as T;
	}

	/// <summary>
	/// Handles the event next frame.
	/// </summary>
	/// <returns>The event next frame.</returns>
	private System.Collections.IEnumerator HandleEventNextFrame()
	{
		// Waiting for the end of the frame lets the current frame's remaining input pass while
		// events are still blocked.
		yield return new WaitForEndOfFrame();
		canHandleEvent = true;
	}
}
