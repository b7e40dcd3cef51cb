// Stand-in for NGUI 3.x's UICenterOnChild: springs the scroll view so the child nearest its centre is centred (see README).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	// Runs when the spring arrives.
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable () { Recenter(); }

	void OnDragFinished () { if (enabled) Recenter(); }

	/// <summary>
	/// This stub just picks the active child nearest the panel centre, while NGUI's version also
	/// pages to the next child when a drag passes nextPageThreshold and raises onCenter.
	/// </summary>
	public void Recenter ()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work");
				enabled = false;
				return;
			}
			mScrollView.onDragFinished = OnDragFinished;
		}
		if (mScrollView.panel == null) return;

		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqrDist = (t.position - panelCenter).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		CenterOn(closest, panelCenter);
	}

	void CenterOn (Transform target, Vector3 panelCenter)
	{
		if (target == null || mScrollView == null || mScrollView.panel == null)
		{
			mCenteredObject = null;
			return;
		}
		Transform panelTrans = mScrollView.panel.cachedTransform;
		mCenteredObject = target.gameObject;

		Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
		if (!mScrollView.canMoveVertically) localOffset.y = 0f;
		localOffset.z = 0f;

		SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}
}
