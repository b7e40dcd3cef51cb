// Stand-in for Unity's Coroutine, YieldInstruction, WaitForSeconds/EndOfFrame/FixedUpdate and AsyncOperation (see README).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only 0 before completion and 1 after it in this stub, unlike Unity, which reports the
		/// fraction done so far.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete() { m_Done = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, FixedUpdate, EndOfFrame }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_Until;
		int m_LastFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		// Runs the routine up to its next yield (a yielded IEnumerator runs nested in it).
		internal void Step()
		{
			m_LastFrame = Time.frameCount;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Stop(); return; }
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { m_Stack.Push(nested); continue; }
				m_Wait = current;
				if (current is WaitForSeconds ws) m_Until = Time.time + ws.m_Seconds;
				return;
			}
		}

		// Whether the awaited thing is over, in this phase of the frame.
		internal bool Ready(Phase phase)
		{
			if (m_Done) return false;
			object w = m_Wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (w is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
			if (phase != Phase.Update) return false;
			if (w is Coroutine other) return other.m_Done;
			if (w is WWW www) return www.isDone;
			if (w is AsyncOperation op) return op.isDone;
			if (m_LastFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= m_Until;
			return true;
		}
	}
}
