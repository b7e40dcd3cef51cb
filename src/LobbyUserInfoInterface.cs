/*
 * Window type that adds no members to InterfaceWindow.
 */
using UnityEngine;
using Game.Extension.Utils;

public class LobbyUserInfoInterface : InterfaceWindow
{

}
