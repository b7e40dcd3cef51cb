/*
 * Empty window class with nothing added to InterfaceWindow.
 */
using UnityEngine;

public class LobbyGameModeInterface : InterfaceWindow
{

}
