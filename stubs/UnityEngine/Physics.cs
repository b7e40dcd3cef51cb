// Stand-in for Unity's colliders, Physics, Rigidbody, NavMesh and NavMeshAgent (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity physics and navigation without simulating anything. Colliders are world-space
	/// axis-aligned boxes, and rays and triggers are tested against those boxes. The nav mesh is an
	/// endless plane. Each collider's EngineUpdate, run by the player loop, calls
	/// Physics.StepOncePerFrame, which compares box overlaps once per frame and sends trigger
	/// messages. NavMeshAgent walks in a straight line in its own EngineUpdate.
	/// </summary>
	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return null != collider ? collider.transform : null; } }
	}

	// A collider is its world-space bounding box; nothing collides, triggers and rays test the boxes.
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Transform t = transform;
				Vector3 c = local.center, e = local.extents;
				Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					b.Encapsulate(t.TransformPoint(c + corner));
				}
				return b;
			}
		}

		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Physics.RayBounds(this, ray, distance, out hitInfo);
		}

		internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

		internal override void EngineUpdate()
		{
			Physics.StepOncePerFrame();
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override Bounds LocalBounds() { return new Bounds(m_Center, m_Size); }
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		// 0, 1, 2: the X, Y or Z axis.
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override Bounds LocalBounds()
		{
			Vector3 size = Vector3.one * (2f * m_Radius);
			size[Mathf.Clamp(m_Direction, 0, 2)] = Math.Max(m_Height, 2f * m_Radius);
			return new Bounds(m_Center, size);
		}
	}

	/// <summary>
	/// Only stores its settings: nothing moves the body, so gravity and mass have no effect, unlike
	/// Unity, where a non-kinematic body is simulated.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private bool m_IsKinematic;
		[SerializeField] private bool m_UseGravity = true;
		[SerializeField] private bool m_FreezeRotation;
		[SerializeField] private RigidbodyInterpolation m_Interpolation = RigidbodyInterpolation.None;

		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool freezeRotation { get { return m_FreezeRotation; } set { m_FreezeRotation = value; } }
		public RigidbodyInterpolation interpolation { get { return m_Interpolation; } set { m_Interpolation = value; } }
		public Vector3 centerOfMass { get; set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}

		// Hits sorted nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (RayBounds(c, ray, distance, out h)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		/// <summary>
		/// The ray hits the axis-aligned box, not the collider's shape, so a rotated box or a
		/// capsule is hit in empty corners of its box, unlike Unity, which tests the real shape.
		/// </summary>
		internal static bool RayBounds(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = c.bounds;
			float d;
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d);
			// The normal is that of the box face nearest to the hit point.
			Vector3 rel = p - b.center, e = b.extents;
			Vector3 n = Vector3.zero;
			float best = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float gap = Math.Abs(e[i] - Math.Abs(rel[i]));
				if (gap < best) { best = gap; n = Vector3.zero; n[i] = rel[i] >= 0f ? 1f : -1f; }
			}
			hit.point = p;
			hit.normal = n;
			hit.distance = d;
			hit.collider = c;
			return true;
		}

		// Trigger contacts: pairs of colliders whose boxes overlapped at the last step.
		private static int s_LastStepFrame = -1;
		private static readonly Dictionary<Pair, bool> s_Contacts = new Dictionary<Pair, bool>();

		private struct Pair : IEquatable<Pair>
		{
			public Collider a, b;
			public Pair(Collider x, Collider y)
			{
				if (System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(x) <= System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(y)) { a = x; b = y; }
				else { a = y; b = x; }
			}
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
			}
		}

		// Run by the first collider updated in a frame.
		internal static void StepOncePerFrame()
		{
			if (s_LastStepFrame == Time.frameCount) return;
			s_LastStepFrame = Time.frameCount;
			StepTriggers();
		}

		// Sends OnTriggerEnter / OnTriggerStay / OnTriggerExit to both objects of each pair in which one side is a trigger.
		private static void StepTriggers()
		{
			List<Collider> live = new List<Collider>();
			List<int> triggers = new List<int>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.IsLive) continue;
				if (c.isTrigger) triggers.Add(live.Count);
				live.Add(c);
			}

			HashSet<Pair> now = new HashSet<Pair>();
			if (triggers.Count > 0)
			{
				Bounds[] bounds = new Bounds[live.Count];
				for (int i = 0; i < live.Count; i++) bounds[i] = live[i].bounds;
				foreach (int i in triggers)
				{
					for (int j = 0; j < live.Count; j++)
					{
						if (j == i || (live[j].isTrigger && j < i)) continue;
						if (ReferenceEquals(live[i].gameObject, live[j].gameObject)) continue;
						if (bounds[i].Intersects(bounds[j])) now.Add(new Pair(live[i], live[j]));
					}
				}
			}

			List<Pair> ended = new List<Pair>();
			foreach (Pair p in s_Contacts.Keys) if (!now.Contains(p)) ended.Add(p);
			foreach (Pair p in ended)
			{
				s_Contacts.Remove(p);
				// As in Unity, a collider that was disabled or destroyed gets no exit message.
				if (p.a.IsLive && p.b.IsLive) Send(p, "OnTriggerExit");
			}
			foreach (Pair p in now)
			{
				bool stay = s_Contacts.ContainsKey(p);
				s_Contacts[p] = true;
				Send(p, stay ? "OnTriggerStay" : "OnTriggerEnter");
			}
		}

		private static void Send(Pair p, string message)
		{
			if (p.a.IsLive && p.b.IsLive) p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
			if (p.a.IsLive && p.b.IsLive) p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	// The navigation mesh is an endless flat walkable plane: every point is on it.
	public static class NavMesh
	{
		private static readonly string[] s_Layers = { "Default", "Not Walkable", "Jump", "Walkable" };

		public static int GetNavMeshLayerFromName(string layerName)
		{
			return Array.IndexOf(s_Layers, layerName);
		}

		/// <summary>
		/// maxDistance is ignored and the point comes back unchanged, unlike Unity, which moves it
		/// to the nearest baked mesh point within maxDistance and fails beyond it.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			int walkable = (1 << 0) | (1 << 3);
			if ((allowedMask & walkable) == 0) return false;
			hit.position = sourcePosition;
			hit.normal = Vector3.up;
			hit.distance = 0f;
			hit.mask = allowedMask & walkable;
			hit.hit = true;
			return true;
		}
	}

	// Walks straight toward its destination on the horizontal plane at its speed, turning at its angular speed.
	public sealed class NavMeshAgent : Behaviour
	{
		[SerializeField] private float m_Speed = 3.5f;
		[SerializeField] private float m_AngularSpeed = 120f;
		[SerializeField] private float m_Acceleration = 8f;
		[SerializeField] private float m_StoppingDistance;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private float m_BaseOffset;
		[SerializeField] private bool m_AutoRepath = true;
		[SerializeField] private bool m_AutoTraverseOffMeshLink = true;
		[SerializeField] private int m_AvoidancePriority = 50;
		[SerializeField] private int m_WalkableMask = -1;
		[SerializeField] private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

		private bool m_UpdatePosition = true;
		private bool m_UpdateRotation = true;
		private bool m_HasPath;
		private bool m_Stopped;
		private Vector3 m_Destination;
		private Vector3 m_SimPosition;
		private Vector3 m_Velocity;
		private int m_LastFrame = -10;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
		public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public float baseOffset { get { return m_BaseOffset; } set { m_BaseOffset = value; } }
		public bool autoRepath { get { return m_AutoRepath; } set { m_AutoRepath = value; } }
		public bool autoTraverseOffMeshLink { get { return m_AutoTraverseOffMeshLink; } set { m_AutoTraverseOffMeshLink = value; } }
		public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }
		public int walkableMask { get { return m_WalkableMask; } set { m_WalkableMask = value; } }
		public ObstacleAvoidanceType obstacleAvoidanceType { get { return m_ObstacleAvoidanceType; } set { m_ObstacleAvoidanceType = value; } }
		public bool updatePosition { get { return m_UpdatePosition; } set { m_UpdatePosition = value; } }
		public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }

		/// <summary>
		/// Fixed values here, while Unity computes the path after SetDestination, so pathPending
		/// can be true for a while and pathStatus can be partial or invalid.
		/// </summary>
		public bool pathPending { get { return false; } }
		public bool hasPath { get { return m_HasPath; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public Vector3 destination
		{
			get { return m_HasPath ? m_Destination : SimPosition; }
			set { SetDestination(value); }
		}

		public Vector3 nextPosition
		{
			get { return SimPosition; }
			set { m_SimPosition = value; }
		}

		public float remainingDistance
		{
			get
			{
				if (!m_HasPath) return 0f;
				Vector3 d = m_Destination - SimPosition;
				d.y = 0f;
				return d.magnitude;
			}
		}

		// While updatePosition is on, the transform leads; otherwise the agent keeps its own position.
		private Vector3 SimPosition
		{
			get
			{
				if (m_UpdatePosition || m_LastFrame < Time.frameCount - 1) m_SimPosition = transform.position;
				return m_SimPosition;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			m_Stopped = false;
			return true;
		}

		public void Stop() { Stop(false); }
		public void Stop(bool stopUpdates) { m_Stopped = true; m_Velocity = Vector3.zero; }
		public void Resume() { m_Stopped = false; }
		public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }

		public void Move(Vector3 offset)
		{
			m_SimPosition = SimPosition + offset;
			if (m_UpdatePosition) transform.position = transform.position + offset;
		}

		// The plane has no edges.
		public bool FindClosestEdge(out NavMeshHit hit)
		{
			hit = new NavMeshHit();
			hit.position = SimPosition;
			hit.distance = float.PositiveInfinity;
			return false;
		}

		public bool Warp(Vector3 newPosition)
		{
			m_SimPosition = newPosition;
			transform.position = newPosition;
			m_HasPath = false;
			m_Velocity = Vector3.zero;
			return true;
		}

		internal override void EngineUpdate()
		{
			Vector3 pos = SimPosition;
			m_LastFrame = Time.frameCount;
			if (!m_HasPath || m_Stopped) { m_Velocity = Vector3.zero; return; }

			Vector3 to = m_Destination - pos;
			to.y = 0f;
			float dist = to.magnitude;
			float dt = Time.deltaTime;
			if (dist <= Math.Max(m_StoppingDistance, 1E-04f) || dt <= 0f)
			{
				m_Velocity = Vector3.zero;
				return;
			}

			Vector3 dir = to / dist;
			float step = Math.Min(m_Speed * dt, dist);
			// Velocity jumps to full speed at once, with no acceleration or avoidance, while
			// Unity's agent speeds up at its acceleration.
			m_Velocity = dir * m_Speed;
			pos += dir * step;
			m_SimPosition = pos;
			if (m_UpdatePosition)
			{
				Vector3 p = transform.position;
				// The transform keeps its own height and baseOffset is ignored, whereas Unity
				// places the agent on the mesh surface raised by baseOffset.
				transform.position = new Vector3(pos.x, p.y, pos.z);
			}
			if (m_UpdateRotation)
			{
				Quaternion look = Quaternion.LookRotation(dir);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, look, m_AngularSpeed * dt);
			}
		}
	}
}
