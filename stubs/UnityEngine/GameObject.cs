// Stand-in for Unity's UnityEngine.GameObject (hierarchy, activation, components, Find, messages) (see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_ActiveState;        // active in the hierarchy as far as messages went (OnEnable sent)
		internal bool m_IsAsset;            // a loaded prefab template: outside the scene, gets no messages
		internal bool m_DontDestroyOnLoad;
		internal bool m_Destroying;
		string m_Tag = "Untagged";

		/// <summary>
		/// A plain field with no range check, unlike Unity, where a layer outside 0 to 31 is
		/// refused with an error.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset)
			{
				m_ActiveState = true;
				PlayerLoop.RootList.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		/// <summary>
		/// Any string is accepted and null or empty becomes "Untagged", unlike Unity, where a tag
		/// not defined in the project is refused with an error.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
		/// <summary>
		/// A tag that is not defined just gives false here, unlike Unity, which reports an error
		/// for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		// ---- activation ----

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return ActiveInTree; } }
		internal bool ActiveInTree
		{
			get
			{
				Transform p = m_Transform.m_Parent;
				return m_ActiveSelf && (p == null || p.gameObject.ActiveInTree);
			}
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			RefreshActive();
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject go in Tree(true)) go.m_ActiveSelf = state;
			RefreshActive();
		}

		// Sends Awake/OnEnable or OnDisable where the active-in-hierarchy state changed, through the subtree.
		internal void RefreshActive()
		{
			if (m_Destroyed) return;
			bool now = !m_IsAsset && !m_Destroying && ActiveInTree;
			if (now != m_ActiveState)
			{
				m_ActiveState = now;
				foreach (Component c in m_Components.ToArray())
				{
					if (m_ActiveState != now) break;
					if (c is MonoBehaviour mb && mb)
					{
						if (now) mb.Activate(); else mb.Deactivate();
					}
				}
			}
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.gameObject.RefreshActive();
		}

		// The subtree, depth first, this object first.
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !ActiveInTree) yield break;
			yield return this;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (GameObject go in child.gameObject.Tree(includeInactive))
					yield return go;
		}
		internal IEnumerable<GameObject> ActiveTree()
		{
			if (!m_ActiveState || m_Destroyed) yield break;
			yield return this;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (GameObject go in child.gameObject.ActiveTree())
					yield return go;
		}

		// ---- components ----

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (c && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			Type t = TypeByName(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
				if (c && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (GameObject go in Tree(includeInactive))
			{
				Component c = go.GetComponent(type);
				if (c) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in Tree(includeInactive)) list.AddRange(go.GetComponents(type));
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.gameObject.ActiveInTree) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (includeInactive || t.gameObject.ActiveInTree) list.AddRange(t.gameObject.GetComponents(type));
			return list.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInParent(typeof(T), includeInactive)); }

		internal static T[] Cast<T>(Component[] arr)
		{
			T[] res = new T[arr.Length];
			for (int i = 0; i < arr.Length; i++) res[i] = (T)(object)arr[i];
			return res;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = TypeByName(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: no component type named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				Debug.LogError("AddComponent: cannot add '" + type + "' to " + name);
				return null;
			}
			AddRequired(type);
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c, true);
			return c;
		}

		// [RequireComponent(typeof(X))]: the required components come first.
		void AddRequired(Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				Type at = a.GetType();
				if (at.Name != "RequireComponent") continue;
				foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type) && f.GetValue(a) is Type req && req != type && GetComponent(req) == null && !req.IsAbstract)
						AddComponent(req);
			}
		}

		internal void AttachComponent(Component c, bool sendMessages)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			// An object already active in the tree, whose activation a parent's Awake is still passing
			// on, wakes now, as in Unity.
			if (sendMessages && c is MonoBehaviour mb) { if (m_ActiveState) mb.Activate(); else RefreshActive(); }
		}

		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		// A type by its full name, or an engine object type by its short name, in any loaded assembly.
		internal static Type TypeByName(string name)
		{
			lock (s_Types)
			{
				if (s_Types.TryGetValue(name, out Type found)) return found;
				Type best = null;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t == null) continue;
						if (t.FullName == name) { best = t; break; }
						if (best == null && t.Name == name && typeof(Object).IsAssignableFrom(t)) best = t;
					}
					if (best != null && best.FullName == name) break;
				}
				if (best != null) s_Types[name] = best;
				return best;
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 0); }
		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Messages.Send(this, methodName, parameter, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Messages.Send(this, methodName, parameter, options, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 1); }
		public void SendMessageUpwards(string methodName) { Messages.Send(this, methodName, null, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, object value) { Messages.Send(this, methodName, value, SendMessageOptions.RequireReceiver, -1); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, options, -1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, -1); }

		// ---- finding ----

		// An active object by name, or by path ("a/b", "/root/child").
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject root in PlayerLoop.RootList.ToArray())
				foreach (GameObject go in root.ActiveTree())
					if (go.name == parts[parts.Length - 1] && MatchesPath(go.m_Transform, parts, rooted))
						return go;
			return null;
		}

		static bool MatchesPath(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
				if (t == null || t.gameObject.name != parts[i]) return false;
			return !rooted || t == null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in PlayerLoop.RootList.ToArray())
				foreach (GameObject go in root.ActiveTree())
					if (go.m_Tag == tag) list.Add(go);
			return list.ToArray();
		}

		// ---- destruction ----

		internal static void DestroyTree(GameObject go)
		{
			if (go.m_Destroying || go.m_Destroyed) return;
			List<GameObject> all = new List<GameObject>(go.Tree(true));
			foreach (GameObject g in all) g.m_Destroying = true;
			foreach (GameObject g in all)
				foreach (Component c in g.m_Components.ToArray())
					if (c) c.BeforeDestroy();
			go.m_Transform.SetParentRaw(null);
			PlayerLoop.RootList.Remove(go);
			foreach (GameObject g in all)
			{
				g.m_ActiveState = false;
				g.m_Destroyed = true;
				foreach (Component c in g.m_Components) c.m_Destroyed = true;
			}
		}

		// ---- Unity 4 shortcuts ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	// Layer names the scripts use (Unity's built-in ones, then the project's user layers).
	public struct LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Player", "Enemy", "Fx", "Ground" };

		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.m_Mask = value; return m; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] == layerName) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_Names.Length ? s_Names[layer] ?? "" : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
