using UnityEngine;
using Game.Extension.Utils;
using Game.Expression;

/// <summary>
/// Window with no behaviour of its own.
/// </summary>
public class LobbyUserInfoInterface : InterfaceWindow
{

}
