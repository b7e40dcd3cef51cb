/*
 * Component on each not-invited platform friend cell, created from FriendInterface's second prefab
 * path.
 */
using UnityEngine;
using Game.Context;
using Game.Extension;


public class PFNotInvitedGridItem : MonoExtension
{

	#region MonoBehaviour
	#endregion
}
