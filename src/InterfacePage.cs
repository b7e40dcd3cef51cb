using System.Collections.Generic;

using UnityEngine;
using Game.Extension.Utils;

/// <summary>
/// General and outermost layer user interface script(s).
/// There can be multiple interface pages which are at the same depth and on stage(active) at the same time.
/// Please refer to info window and shop window page for instance.
/// </summary>
public class InterfacePage : GameLayerInterface
{
	// This field is set to resides page automatically as default.
	// Please use AutoAdapter to config this field if necessary.
	private InterfaceAutoAdapter adapter;
	// The owner interface page that will destroy this one 
	// when itself is destroyed
	private InterfacePage owner;
	// Pages which you want to link to this one.
	private List<InterfacePage> linkedPages = new List<InterfacePage>();

	private readonly Dictionary<string, System.Action<HashParameters>> eventHandlers = new Dictionary<string, System.Action<HashParameters>>();
	/// <summary>
	/// Keeps reference of the UICamera who is link to me
	/// </summary>
	protected UICamera rootUICamera;

	#region Public interface
	/// <summary>
	/// Name of the page.
	/// This field is set by the InterfaceManager at run time and is used as the key for storing all loaded interface pages.
	/// </summary>
	public string _PageName { get; set; }

	/// <summary>
	/// The owner interface page that will destroy this one when itself is destroyed.
	/// </summary>
	public InterfacePage _Owner
	{
		get { return owner; }
		protected set { owner = value; }
	}

	/// <summary>
	/// Gets my UICamera.
	/// </summary>
	public UICamera _RootUICamera
	{
		get
		{
			if (null == rootUICamera)
			{
				// The root camera is expected on the page's first child; a page prefab without
				// children fails here.
				rootUICamera = _CachedTransform.GetChild(0).GetComponent<UICamera>();
			}

			return rootUICamera;
		}
	}

	/// <summary>
	/// Gets the root stretch control.
	/// </summary>
	/// <value>The root stretch.</value>
	public UIStretchEx _RootStretch { get; private set; }

	/// <summary>
	/// Closes all my children.
	/// </summary>
	public void CloseChildren()
	{
		for (int i = 0; i < linkedPages.Count; ++i)
		{
			linkedPages[i].Close();
		}

		linkedPages.Clear();
	}

	/// <summary>
	/// Determines whether another page is linked by me or not.
	/// </summary>
	/// <returns><c>true</c> if is linked; otherwise, <c>false</c>.</returns>
	/// <param name="pageName">The name of another page.</param>
	public bool IsOwnerOf(string pageName)
	{
		return null != linkedPages.Find((InterfacePage page) =>
		{
			return GeneralUtils.IsStringEqual(page._PageName, pageName);
		});
	}

	/// <summary>
	/// Close this page.
	/// </summary>
	protected override void OnClose()
	{
		InterfaceManager.CloseInterface(this);
	}

	/// <summary>
	/// Called once even if the object is disabled.
	/// Override if you have custom initialisation logic.
	/// Used intead of Awake.
	/// </summary>
	protected override void BeforeStart()
	{
		base.BeforeStart();
		_ResidesPage = this;
		adapter = NGUITools.FindInParents<InterfaceAutoAdapter>(_CachedTransform);
		GeneralUtils.Assert<UICamera>(_RootUICamera);
		// Both input and rendering are limited to the GUI layer bit, so the page camera neither
		// reacts to nor draws other layers.
		_RootUICamera.eventReceiverMask = 1 << Game.Context.Constant._LayerBit_GUI;
		_RootUICamera.cachedCamera.cullingMask = 1 << Game.Context.Constant._LayerBit_GUI;
		// The prefab needs a child named "RootPanel" under the camera with a UIStretchEx attached.
		_RootStretch = _RootUICamera.transform.FindChild("RootPanel").GetComponent<UIStretchEx>();

		RegisterEventHandler("Command.ReturnToTitle", OnFailedToTitle);
		RegisterEventHandler("Command.ReturnToLobby", OnFailedToLobby);
	}

	/// <summary>
	/// Registers the link page, Add another interface page to be linked to and managed by me.
	/// Pages that added by this method will be destroyed along with me.
	/// </summary>
	public void AddLinkPage<T>() where T : InterfacePage
	{
		T page = InterfaceManager.GetInterface<T>();

		// Linking is idempotent; the owner is set only the first time a page is linked.
		if (linkedPages.Contains(page))
		{
			return;
		}

		linkedPages.Add(page);
		// Once owned, the page is hidden rather than destroyed when ToggleInterfaceInternal
		// switches away.
		page._Owner = this;
	}

	public override void OnPrepareShowInterface()
	{
		base.OnPrepareShowInterface();
		AutoAdapt(GlobalConfigs._AdaptStrategy);
	}

	/// <summary>
	/// Marks this page as the only one receiving input when set to true, clears the mark otherwise.
	/// </summary>
	public void MarkAsExclusive(bool mark)
	{
		InterfaceManager.MarkAsExclusive(mark ? this : null);
	}

	/// <summary>
	/// Moves to the top of huge stack of active interfaces.
	/// </summary>
	public void MoveToFront()
	{
		InterfaceManager.MoveToFront(this);
	}
	#endregion

	#region Protected interface
	public virtual bool ShowTips(TipsSource tipSource, Transform source)
	{
		bool modal = false;
		if (PrepareTipsSource(tipSource, out modal))
		{
			InterfaceManager.GetInterface<ToolsetInterface>().ShowTips(tipSource, source);
		}

		return modal;
	}

	public virtual void HideTips()
	{
		InterfaceManager.GetInterface<ToolsetInterface>().HideTips();
	}
	#endregion

	#region Event dispatching related
	public void SendEvent(HashParameters parameters)
	{
		string key = parameters.Get<string>("eventName");
		// Events without a registered handler are ignored, so pages only react to names they asked
		// for.
		if (!eventHandlers.ContainsKey(key))
		{
			return;
		}

		eventHandlers[key](parameters);
	}

	public void RegisterEventHandler(string eventName, System.Action<HashParameters> handler)
	{
		// A name maps to only one handler per page; a second registration is dropped with a
		// warning and the first handler stays.
		if (eventHandlers.ContainsKey(eventName))
		{
			Debug.LogWarning("# RegisterEventHandler failed since " + eventName + " has been registered");
			return;
		}
		eventHandlers.Add(eventName, handler);
	}
	#endregion

	public void AutoAdapt(AdaptStrategy strategy)
	{
		if (null != adapter)
		{
			adapter.strategy = strategy;
			adapter.DoAdapt();
		}
	}

	protected virtual bool PrepareTipsSource(TipsSource tipSource, out bool modal)
	{
		modal = false;
		return true;
	}
}
