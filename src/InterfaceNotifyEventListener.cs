/*
 * Forwards every notify event to the interface manager and returns its answer.
 */
using UnityEngine;

public sealed class InterfaceNotifyEventListener : UINotifyEventListener
{
	public override bool NotifyEvent(GameObject go, string funcName, object obj)
	{
        return InterfaceManager._Get.HandleNotifyEvent(go, funcName, obj);
	}
}
