using UnityEngine;

using Game.Extension.Utils;

/// <summary>
/// This class should be extended, but not instantiated itself.
/// </summary>
public class InterfaceWindow : GameLayerInterface
{
	/// <summary>
	/// Called once even if the object is disabled.
	/// Override if you have custom initialisation logic.
	/// Used intead of Awake.
	/// </summary>
	protected override void BeforeStart()
	{
		base.BeforeStart();
		staticInterface = false;
		// A window belongs to the nearest InterfacePage above it; without one the assertion fails.
		_ResidesPage = NGUITools.FindInParents<InterfacePage>(_CachedTransform);
		GeneralUtils.Assert(_ResidesPage, "The InterfacePage must be in my parent!");
	}
}
