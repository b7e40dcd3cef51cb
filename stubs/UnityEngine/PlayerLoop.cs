// Stand-in for Unity's frame loop (the player and the tests drive it: Step, Run, Reset, Roots) (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Step advances Time, gathers the scripts and engine components of active objects, and calls
	/// their messages in a fixed order. Invoke calls, coroutines, delayed destroys and queued
	/// actions run between those messages. Run repeats Step, and Reset clears all of this static
	/// state.
	/// </summary>
	public static class PlayerLoop
	{
		// The folder holding Resources/ and StreamingAssets/.
		public static string DataRoot = AppContext.BaseDirectory;
		// Set by Application.Quit.
		public static bool QuitRequested;

		internal static readonly List<GameObject> RootList = new List<GameObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> s_NextFrame = new List<Action>();
		static readonly List<Action> s_EndOfFrame = new List<Action>();

		class Invocation
		{
			public MonoBehaviour target;
			public string name;
			public float due, repeat;
			public bool cancelled;
		}

		// The live root objects, in creation order.
		public static IEnumerable<GameObject> Roots
		{
			get
			{
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject go in RootList) if (go) list.Add(go);
				return list;
			}
		}

		public static void Run(float seconds, float frameTime = 1f / 30f)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-4));
			for (int i = 0; i < frames && !QuitRequested; i++) Step(frameTime);
		}

		// One frame: Start, FixedUpdate (at fixedDeltaTime steps of scaled time), engine updates, Update, Invoke,
		// coroutines, LateUpdate, OnGUI, end-of-frame yields, destroys due.
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			RunActions(s_NextFrame);

			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			List<Component> engine = new List<Component>();
			Collect(scripts, engine);

			foreach (MonoBehaviour mb in scripts)
				if (!mb.m_Started && mb.m_EnabledState && mb)
				{
					mb.m_Started = true;
					Messages.Call(mb, "Start");
				}

			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.fixedDeltaTime > 0f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.s_InFixedStep = true;
				try
				{
					foreach (MonoBehaviour mb in scripts)
						if (mb.m_Started && mb.m_EnabledState && mb) Messages.Call(mb, "FixedUpdate");
					ResumeCoroutines(Coroutine.Phase.FixedUpdate);
				}
				finally { Time.s_InFixedStep = false; }
			}

			// In Unity the physics step follows each FixedUpdate, but here colliders step triggers
			// once here, after all fixed steps of the frame.
			foreach (Component c in engine)
			{
				if (!c || !c.m_GameObject.m_ActiveState || c is Behaviour b && !b.m_Enabled) continue;
				try { c.EngineUpdate(); }
				catch (Exception e) { Debug.LogException(e); }
			}

			foreach (MonoBehaviour mb in scripts)
				if (mb.m_Started && mb.m_EnabledState && mb) Messages.Call(mb, "Update");

			RunInvokes();
			ResumeCoroutines(Coroutine.Phase.Update);

			foreach (MonoBehaviour mb in scripts)
				if (mb.m_Started && mb.m_EnabledState && mb) Messages.Call(mb, "LateUpdate");

			GUI.BeginPass();
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_Started && mb.m_EnabledState && mb) Messages.Call(mb, "OnGUI");
			GUI.EndPass();

			ResumeCoroutines(Coroutine.Phase.EndOfFrame);
			RunDestroys();
			RunActions(s_EndOfFrame);
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		static void Collect(List<MonoBehaviour> scripts, List<Component> engine)
		{
			foreach (GameObject root in RootList.ToArray())
				foreach (GameObject go in root.ActiveTree())
					foreach (Component c in go.m_Components)
					{
						if (c is MonoBehaviour mb) scripts.Add(mb);
						else if (!(c is Transform)) engine.Add(c);
					}
		}

		static void RunActions(List<Action> actions)
		{
			if (actions.Count == 0) return;
			Action[] now = actions.ToArray();
			actions.Clear();
			foreach (Action a in now)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal static void AtNextFrame(Action a) { s_NextFrame.Add(a); }
		internal static void AtEndOfFrame(Action a) { s_EndOfFrame.Add(a); }

		static void ResumeCoroutines(Coroutine.Phase phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (co.Ready(phase)) co.Step();
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 10 && s_Destroys.Count > 0; round++)
			{
				List<Object> due = new List<Object>();
				s_Destroys.RemoveAll(p =>
				{
					if (p.Value > Time.time) return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0) return;
				foreach (Object o in due) Object.DestroyNow(o);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour target, string name, float delay, float repeat)
		{
			s_Invokes.Add(new Invocation { target = target, name = name, due = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string name)
		{
			foreach (Invocation inv in s_Invokes)
				if (inv.target == (object)target && (name == null || inv.name == name)) inv.cancelled = true;
			s_Invokes.RemoveAll(inv => inv.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour target, string name)
		{
			foreach (Invocation inv in s_Invokes)
				if (!inv.cancelled && inv.target == (object)target && (name == null || inv.name == name)) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray())
			{
				if (inv.cancelled || !inv.target) { inv.cancelled = true; continue; }
				if (Time.time < inv.due) continue;
				if (inv.repeat > 0f) inv.due += inv.repeat;
				else inv.cancelled = true;
				System.Reflection.MethodInfo m = Messages.Pick(inv.target.GetType(), inv.name, null);
				if (m == null || m.GetParameters().Length > 0)
				{
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.name + " couldn't be called.");
					inv.cancelled = true;
					continue;
				}
				Messages.Invoke(inv.target, m, null);
			}
			s_Invokes.RemoveAll(inv => inv.cancelled);
		}

		// ---- application events ----

		// Sends OnApplicationPause(paused) to every script of the active objects.
		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

		internal static void SendToAll(string message, object value)
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			Collect(scripts, new List<Component>());
			foreach (MonoBehaviour mb in scripts)
				if (mb) Messages.Call(mb, message, value);
		}

		// Destroys every live object (DontDestroyOnLoad ones too) and clears time, invokes, coroutines, log
		// callbacks and loaded assets, so that a test can start fresh.
		public static void Reset()
		{
			foreach (GameObject go in RootList.ToArray()) Object.DestroyNow(go);
			RootList.Clear();
			foreach (Coroutine co in s_Coroutines) co.m_Done = true;
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_NextFrame.Clear();
			s_EndOfFrame.Clear();
			Time.Reset();
			QuitRequested = false;
			Application.ResetState();
			Resources.ClearCache();
			PlayerPrefs.Reload();
		}
	}
}
