// Stand-in for NGUI 3.x's UIButtonOffset: moves the button while it is pressed (at once; NGUI tweens it) (see README).
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(2f, -2f, 0f);

	Vector3 mPos;
	bool mStarted = false;

	void Start ()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mPos = tweenTarget.localPosition;
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) Start();
		tweenTarget.localPosition = isPressed ? mPos + pressed : mPos;
	}
}
