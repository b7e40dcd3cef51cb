// Stand-in for NGUI 3.x's SpringPosition: springs an object to a target local position (see README).
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public static SpringPosition current;

	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		Transform t = transform;
		// This stub always springs the local position using Time.deltaTime, while NGUI's
		// SpringPosition can also spring in world space and ignore the time scale.
		Vector3 pos = NGUIMath.SpringLerp(t.localPosition, target, strength, Time.deltaTime);
		bool done = (pos - target).sqrMagnitude < 0.01f;
		if (done) pos = target;
		t.localPosition = pos;

		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				onFinished();
				current = null;
			}
		}
	}

	public static SpringPosition Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled) sp.enabled = true;
		return sp;
	}
}
