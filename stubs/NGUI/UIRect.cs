// Stand-in for NGUI 3.x's UIRect, the base of widgets and panels (see README).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	protected bool mStarted = false;

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	// OnInit runs at Start and again each time the rect is enabled after that.
	protected virtual void OnEnable ()
	{
		if (mStarted) OnInit();
	}

	protected virtual void Start ()
	{
		mStarted = true;
		OnInit();
		OnStart();
	}

	protected virtual void OnInit () { }

	protected virtual void OnStart () { }
}
