/*
 * Declares an empty component class with no fields or behaviour of its own.
 */
using UnityEngine;
using Game.Extension.Utils;
using Game.Data;
using Game.Extension;
using Game.Context;

public class FriendGridItem : MonoExtension
{
}
