/*
 * Base for dropped-object behaviour, holding an empty private completion handler.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

public class DropComponent : MonoExtension 
{
	private void OnCompleteDrop()
	{
	}
}
