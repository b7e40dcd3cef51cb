using UnityEngine;
using Game.Context.Battle;

/// <summary>
/// Page with no behaviour of its own; it relies entirely on InterfacePage.
/// </summary>
public sealed class ProgressInterface : InterfacePage
{

}
