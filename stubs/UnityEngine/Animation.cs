// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and AnimationEvent (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

	public sealed class AnimationEvent
	{
		public string stringParameter = string.Empty;
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public string functionName = string.Empty;
		public float time;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
		// The state that fired the event, set while it is sent.
		public AnimationState animationState { get; internal set; }
	}

	public sealed class AnimationClip : Object
	{
		// Nothing is imported: a clip lasts what its data says (one second when nothing is given).
		[SerializeField] private float m_Length = 1f;
		[SerializeField] private float m_FrameRate = 30f;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;
		[SerializeField] private List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public AnimationClip() { }

		/// <summary>
		/// length can be set here, while Unity's AnimationClip.length is read only.
		/// </summary>
		public float length { get { return m_Length; } set { m_Length = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

		public AnimationEvent[] events
		{
			get { return EventList.ToArray(); }
			set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); SortEvents(); }
		}

		internal List<AnimationEvent> EventList { get { return m_Events ?? (m_Events = new List<AnimationEvent>()); } }

		public void AddEvent(AnimationEvent evt)
		{
			if (evt == null) return;
			EventList.Add(evt);
			SortEvents();
		}

		private void SortEvents()
		{
			// Stable: events at the same time fire in the order they were added.
			List<AnimationEvent> list = EventList;
			for (int i = 1; i < list.Count; i++)
			{
				AnimationEvent e = list[i];
				int j = i - 1;
				while (j >= 0 && list[j].time > e.time) { list[j + 1] = list[j]; j--; }
				list[j + 1] = e;
			}
		}
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal int m_Generation;       // bumped on every (re)start, so running events can tell
		internal float m_FiredUpTo;      // events up to this (absolute) time have fired

		private float m_Time;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			m_Owner = owner;
			this.clip = clip;
			this.name = name;
			speed = 1f;
			wrapMode = WrapMode.Default;
		}

		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; }
		public int layer { get; set; }
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float length { get { return null != clip ? clip.length : 0f; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; m_FiredUpTo = value; }
		}

		public float normalizedTime
		{
			get { float l = length; return l > 0f ? m_Time / l : 0f; }
			set { time = value * length; }
		}

		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (null != m_Owner && m_Owner.wrapMode != WrapMode.Default) return m_Owner.wrapMode;
				if (null != clip && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return WrapMode.Once;
			}
		}

		internal void Start()
		{
			enabled = true;
			weight = 1f;
			m_Time = 0f;
			m_FiredUpTo = -1E-06f;
			m_Generation++;
		}

		internal void Halt()
		{
			enabled = false;
			m_Time = 0f;
			m_FiredUpTo = 0f;
			m_Generation++;
		}

		internal void SetTimeRaw(float t) { m_Time = t; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] private AnimationClip m_Animation;
		[SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] private bool m_PlayAutomatically = true;
		[SerializeField] private WrapMode m_WrapMode = WrapMode.Default;
		[SerializeField] private AnimationCullingType m_CullingType = AnimationCullingType.AlwaysAnimate;

		// Runtime states live outside the component so that a copied component builds its own.
		private sealed class Runtime
		{
			public List<AnimationState> states = new List<AnimationState>();
			public List<string> queue = new List<string>();
			public bool started;
		}
		private static readonly ConditionalWeakTable<Animation, Runtime> s_Runtime = new ConditionalWeakTable<Animation, Runtime>();

		private Runtime R
		{
			get
			{
				Runtime r;
				if (s_Runtime.TryGetValue(this, out r)) return r;
				r = new Runtime();
				s_Runtime.Add(this, r);
				if (null != m_Animations)
				{
					foreach (AnimationClip c in m_Animations)
						if (null != (object)c && Find(r, c.name) == null) r.states.Add(new AnimationState(this, c, c.name));
				}
				if (null != (object)m_Animation && Find(r, m_Animation.name) == null) r.states.Add(new AnimationState(this, m_Animation, m_Animation.name));
				return r;
			}
		}

		private static AnimationState Find(Runtime r, string name)
		{
			for (int i = 0; i < r.states.Count; i++) if (r.states[i].name == name) return r.states[i];
			return null;
		}

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; if (null != value && this[value.name] == null) AddClip(value, value.name); } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
		/// <summary>
		/// cullingType is only stored: every enabled state advances whether its object is seen or
		/// not, unlike Unity, which stops culled animations under BasedOnRenderers.
		/// </summary>
		public AnimationCullingType cullingType { get { return m_CullingType; } set { m_CullingType = value; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set
			{
				// As in Unity, this sets the wrap mode of every state too.
				m_WrapMode = value;
				foreach (AnimationState s in R.states) s.wrapMode = value;
			}
		}

		public AnimationState this[string name] { get { return null == name ? null : Find(R, name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in R.states) if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return null != s && s.enabled;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return null != s ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (null == (object)clip || null == newName) return;
			Runtime r = R;
			AnimationState old = Find(r, newName);
			if (null != old) r.states.Remove(old);
			AnimationState s = new AnimationState(this, clip, newName);
			if (m_WrapMode != WrapMode.Default) s.wrapMode = m_WrapMode;
			r.states.Add(s);
			if (newName == clip.name && Array.IndexOf(m_Animations ?? new AnimationClip[0], clip) < 0)
			{
				List<AnimationClip> list = new List<AnimationClip>(m_Animations ?? new AnimationClip[0]);
				list.Add(clip);
				m_Animations = list.ToArray();
			}
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return null != (object)m_Animation && Play(m_Animation.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (null == state)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			StopOthers(state, mode);
			state.Start();
			R.started = true;
			return true;
		}

		private void StopOthers(AnimationState state, PlayMode mode)
		{
			foreach (AnimationState s in R.states)
			{
				if (s == state || !s.enabled) continue;
				if (mode == PlayMode.StopAll || s.layer == state.layer) s.Halt();
			}
		}

		// Fades are not blended: the clip takes over at once.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (null == state) return;
			if (state.enabled) { StopOthers(state, mode); state.weight = 1f; return; }
			Play(animation, mode);
		}

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		/// <summary>
		/// fadeLength is ignored: the weight jumps to targetWeight on the call, while Unity moves
		/// it there over fadeLength seconds.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (null == state) return;
			if (!state.enabled) state.Start();
			state.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		/// <summary>
		/// The named state itself is played or its name queued and that state returned, unlike
		/// Unity, which plays a queued copy of the state and returns the copy.
		/// </summary>
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (null == state) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else R.queue.Add(animation);
			return state;
		}

		/// <summary>
		/// fadeLength is ignored in every overload: these only queue or play as PlayQueued does,
		/// with no fade in.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

		public void Stop()
		{
			Runtime r = R;
			r.queue.Clear();
			foreach (AnimationState s in r.states) if (s.enabled) s.Halt();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (null != s) s.Halt();
		}

		/// <summary>
		/// Sample does nothing in this stub, while Unity applies every enabled state at its current
		/// time to the animated objects at once.
		/// </summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(R.states).GetEnumerator(); }

		internal override void EngineUpdate()
		{
			Runtime r = R;
			if (!r.started)
			{
				r.started = true;
				if (m_PlayAutomatically && null != (object)m_Animation) Play();
			}

			float dt = Time.deltaTime;
			AnimationState[] snapshot = r.states.ToArray();
			for (int i = 0; i < snapshot.Length; i++)
			{
				AnimationState s = snapshot[i];
				if (s.enabled) Advance(s, dt);
				if (!enabled || !gameObject.activeInHierarchy) return;
			}

			if (r.queue.Count > 0 && !isPlaying)
			{
				string next = r.queue[0];
				r.queue.RemoveAt(0);
				Play(next, PlayMode.StopSameLayer);
			}
		}

		// Moves one state on by dt * speed, firing the events passed on the way.
		private void Advance(AnimationState s, float dt)
		{
			float len = s.length;
			float from = s.m_FiredUpTo;
			float to = s.time + dt * s.speed;
			WrapMode wrap = s.EffectiveWrapMode;
			int gen = s.m_Generation;

			if (to <= from) { s.SetTimeRaw(Math.Max(0f, to)); return; }

			// PingPong runs as Loop: time keeps growing and each cycle fires its events forward,
			// while Unity plays every second cycle backwards.
			bool looping = (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) && len > 0f;
			if (looping)
			{
				s.SetTimeRaw(to);
				s.m_FiredUpTo = to;
				FireLooping(s, from, to, len, gen);
				return;
			}

			float end = Math.Min(to, len);
			s.SetTimeRaw(end);
			s.m_FiredUpTo = end;
			if (!FireRange(s, from, end, 0f, gen)) return;
			if (to >= len && wrap != WrapMode.ClampForever) s.Halt();
		}

		private bool FireLooping(AnimationState s, float from, float to, float len, int gen)
		{
			double startCycle = Math.Floor(Math.Max(0f, from) / len);
			double endCycle = Math.Floor(to / len);
			for (double c = startCycle; c <= endCycle; c++)
			{
				if (!FireRange(s, from, to, (float)(c * len), gen)) return false;
			}
			return true;
		}

		// Fires the events whose time (plus offset) lies in (from, to]; false when the state was restarted or stopped.
		private bool FireRange(AnimationState s, float from, float to, float offset, int gen)
		{
			AnimationClip c = s.clip;
			if (null == (object)c) return true;
			AnimationEvent[] evts = c.EventList.ToArray();
			for (int i = 0; i < evts.Length; i++)
			{
				AnimationEvent e = evts[i];
				if (e.time > c.length && c.length > 0f) continue;
				float t = offset + e.time;
				if (t <= from || t > to) continue;
				Fire(s, e);
				if (s.m_Generation != gen || !s.enabled || !enabled || !gameObject.activeInHierarchy) return false;
			}
			return true;
		}

		// Sends the event's function with the parameter the receiver asks for, as Unity does.
		private void Fire(AnimationState s, AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName)) return;
			e.animationState = s;
			object arg = null;
			bool found = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				if (null == mb) continue;
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && !found; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != e.functionName) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length > 1) continue;
						found = true;
						if (ps.Length == 1) arg = ArgumentFor(ps[0].ParameterType, e);
						break;
					}
				}
				if (found) break;
			}
			if (null != arg) gameObject.SendMessage(e.functionName, arg, e.messageOptions);
			else gameObject.SendMessage(e.functionName, e.messageOptions);
		}

		private static object ArgumentFor(Type p, AnimationEvent e)
		{
			if (p == typeof(AnimationEvent)) return e;
			if (p == typeof(string)) return e.stringParameter;
			if (p == typeof(float)) return e.floatParameter;
			if (p == typeof(int)) return e.intParameter;
			if (p.IsEnum) return Enum.ToObject(p, e.intParameter);
			if (typeof(Object).IsAssignableFrom(p)) return e.objectReferenceParameter;
			return null;
		}
	}
}
