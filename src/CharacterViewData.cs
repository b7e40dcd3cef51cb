/*
 * Serializable data for a character view: a Y rotation, plus avatar, ids, counts and a shadow flag
 * hidden from the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterViewData
{
	public float rotateY;
	[HideInInspector]
	public uint currentId;
	[HideInInspector]
	public Avatar avatar;
	[HideInInspector]
	public float initialRotateY;
	[HideInInspector]
	public int loadCount;
	[HideInInspector]
	public bool hideShadow;
}
