// Stand-in for NGUI 3.x's RealTime: time that runs on while timeScale is 0, sampled once a frame by a hidden object (see README).
using UnityEngine;

public class RealTime : MonoBehaviour
{
	static RealTime mInst;
	static float mRealTime = 0f;
	static float mRealDelta = 0f;

	public static float time { get { if (mInst == null) Spawn(); return mRealTime; } }

	public static float deltaTime { get { if (mInst == null) Spawn(); return mRealDelta; } }

	static void Spawn ()
	{
		GameObject go = new GameObject("_RealTime");
		DontDestroyOnLoad(go);
		mInst = go.AddComponent<RealTime>();
		mRealTime = Time.realtimeSinceStartup;
		mRealDelta = 0f;
	}

	void Update ()
	{
		float rt = Time.realtimeSinceStartup;
		mRealDelta = Mathf.Clamp01(rt - mRealTime);
		mRealTime = rt;
	}
}
