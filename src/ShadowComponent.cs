/*
 * Places a shadow beneath the actor's bone root at the actor's ground height plus a small offset.
 * Its scale and material alpha are set from how the bone's height compares with that height at
 * Init.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;

public sealed class ShadowComponent : ActorComponent 
{
	public float height;
	public float size;
	public float opacity = 0.6f;
	public Transform boneRoot;
	private float initHeight;
	private float currentHeight;
	private Vector3 cachedPosition;
	private Material cachedMaterial;
	private Color cachedMatColor;

	public override void Init(ObjectInstance obj)
	{
		base.Init(obj);

		if (null == boneRoot)
		{
			// Without a bone root the component disables itself and skips all setup.
			enabled = false;
			return;
		}
		cachedMaterial = renderer.material;
		cachedMatColor = cachedMaterial.color;

		_CachedTransform.parent = _Actor._CachedTransform;
		initHeight = boneRoot.position.y;
		// These assignments override any size and height values set before Init.
		size = 0.8f;
		height = 0.15f;
	}

	protected override void OnUpdate()
	{
		if (null == boneRoot)
			return;

		cachedPosition.x = boneRoot.position.x;
		cachedPosition.y = _Actor.GetPosition().y + height;
		cachedPosition.z = boneRoot.position.z;
		_CachedTransform.position = cachedPosition;
		currentHeight = boneRoot.position.y;

		// The ratio shrinks as the bone rises. For example, init 1.0 and current 2.0 give 0.5, so
		// the scale is 0.8 + 0.1 = 0.9 and alpha is clamp(0.6 + 0.05, 0, 0.5) = 0.5.
		float value = initHeight / currentHeight;
		_CachedTransform.localScale = Vector3.one * size + Vector3.one * (value * 0.2f);
		cachedMatColor.a = Mathf.Clamp(opacity + value * 0.1f, 0, 0.5f);
		cachedMaterial.color = cachedMatColor;
	}
}
