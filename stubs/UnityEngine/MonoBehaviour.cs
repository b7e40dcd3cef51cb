// Stand-in for Unity's UnityEngine.MonoBehaviour: messages by name, coroutines, Invoke (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_EnabledState;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		// The GameObject became active in the hierarchy (or this was added to an active one).
		internal void Activate()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				Messages.Call(this, "Awake");
			}
			RefreshEnabled();
		}

		internal void Deactivate()
		{
			RefreshEnabled();
			StopAllCoroutines();
		}

		internal override void OnEnabledChanged() { RefreshEnabled(); }

		internal void RefreshEnabled()
		{
			bool want = m_Awoken && m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.m_ActiveState;
			if (want == m_EnabledState) return;
			m_EnabledState = want;
			Messages.Call(this, want ? "OnEnable" : "OnDisable");
		}

		internal override void BeforeDestroy()
		{
			if (m_EnabledState)
			{
				m_EnabledState = false;
				Messages.Call(this, "OnDisable");
			}
			StopAllCoroutines();
			CancelInvoke();
			if (m_Awoken) Messages.Call(this, "OnDestroy");
			m_Awoken = false;
			base.BeforeDestroy();
		}

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Pick(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!CanStart()) return null;
			IEnumerator routine = Messages.Invoke(this, m, value) as IEnumerator;
			return routine == null ? null : Begin(routine, methodName);
		}

		bool CanStart()
		{
			if (m_GameObject != null && m_GameObject.m_ActiveState && !m_Destroyed) return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
			return false;
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null || !CanStart()) return null;
			Coroutine co = new Coroutine(this, routine, methodName);
			m_Coroutines.Add(co);
			PlayerLoop.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.m_MethodName == methodName) co.Stop();
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.m_Routine == routine) co.Stop();
		}
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) routine.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}

		// ---- Invoke (scaled time; runs on a disabled behaviour too, as Unity does) ----

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
	}

	// Finding and calling script methods by name (private and inherited ones too), as Unity's messages do.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name in the script's classes, most derived first (none from the engine).
		static MethodInfo[] Methods(Type type, string name)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				MethodInfo[] res = list.ToArray();
				s_Cache[(type, name)] = res;
				return res;
			}
		}

		// The overload that takes the value, else the one without parameters.
		internal static MethodInfo Pick(Type type, string name, object value)
		{
			MethodInfo none = null, oneNull = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				Type pt = ps[0].ParameterType;
				if (value != null && pt.IsInstanceOfType(value)) return m;
				if (value == null && !pt.IsValueType && oneNull == null) oneNull = m;
			}
			return none ?? oneNull;
		}

		internal static bool Has(Type type, string name) { return Methods(type, name).Length > 0; }

		// A message without argument (Awake, Start, Update...). A coroutine Start runs as a coroutine.
		internal static void Call(MonoBehaviour target, string name)
		{
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return;
			MethodInfo m = Pick(target.GetType(), name, null);
			if (m == null) return;
			object r = Invoke(target, m, null);
			if (r is IEnumerator e && target) target.StartCoroutine(e);
		}

		internal static void Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Pick(target.GetType(), name, value);
			if (m != null) Invoke(target, m, value);
		}

		// An exception inside a message is logged and the caller goes on, as in Unity.
		internal static object Invoke(object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// SendMessage (direction 0), BroadcastMessage (1, the subtree) and SendMessageUpwards (-1): every
		// MonoBehaviour of active objects, disabled ones too.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int direction)
		{
			List<GameObject> targets = new List<GameObject>();
			if (direction > 0) targets.AddRange(go.Tree(false));
			else if (direction < 0) { for (Transform t = go.m_Transform; t != null; t = t.m_Parent) targets.Add(t.gameObject); }
			else targets.Add(go);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!g || !g.ActiveInTree) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !mb) continue;
					MethodInfo m = Pick(mb.GetType(), name, value);
					if (m == null)
					{
						if (Has(mb.GetType(), name))
							Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + " with the given argument");
						continue;
					}
					received = true;
					Invoke(mb, m, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
