/*
 * On start, drops the object from its current height to y = 0 over 0.35 s, after a 0.05 s delay,
 * with a bouncing ease.
 */
using UnityEngine;

public class BounceDrop : DropComponent 
{
	protected override void OnStart()
	{
		base.OnStart();

		Vector3 pad = _CachedTransform.localPosition;
		pad.y = 0.0f;
		iTween.MoveTo(_CachedGameObject, iTween.Hash(
			"position", pad,
			"time", 0.35f,
			"delay", 0.05f,
			"easeType", iTween.EaseType.easeOutBounce
			));
	}
}
