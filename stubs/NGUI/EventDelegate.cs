// Stand-in for NGUI 3.x's EventDelegate: a callback, or a target and method name set in a prefab, kept in lists (see README).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	// A prefab names its handler as a component and the name of a method without parameters.
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot = false;

	[System.NonSerialized] Callback mCachedCallback;

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; } }

	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; } }

	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public EventDelegate () { }

	public EventDelegate (Callback call) { Set(call); }

	public EventDelegate (MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	void Set (Callback call)
	{
		mCachedCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public bool Equals (Callback call)
	{
		if (call == null) return false;
		if (mCachedCallback != null) return mCachedCallback.Equals(call);
		return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	Callback Get ()
	{
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			MethodInfo method = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method == null)
			{
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
				return null;
			}
			mCachedCallback = (Callback)System.Delegate.CreateDelegate(typeof(Callback), mTarget, method);
		}
		return mCachedCallback;
	}

	// Runs the callback; false if there is none.
	public bool Execute ()
	{
		Callback call = Get();
		if (call == null) return false;
		call();
		return true;
	}

	// Runs every delegate in the list; one-shot ones are removed after they run. A handler may
	// change the list while it runs.
	public static void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid (List<EventDelegate> list)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].isValid) return true;
		return false;
	}

	public static void Set (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback)) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
