// Stand-in for Unity's UnityEngine.Object: identity, destroyed-equals-null, Destroy, Find and Instantiate (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		internal int m_InstanceID = ++s_NextID;
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name { get { return m_Name; } set { m_Name = value ?? string.Empty; } }

		public int GetInstanceID() { return m_InstanceID; }

		// For an asset made without running its constructor.
		internal void InitBlank() { m_InstanceID = ++s_NextID; m_Name = string.Empty; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && !this;
		}

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aDead = !a, bDead = !b;
			if (aDead || bDead) return aDead && bDead;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored here and the object is destroyed either way, while
		/// Unity refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) GameObject.DestroyTree(go);
			else if (obj is Component c) c.DestroyComponent();
			else obj.m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }
		public static Object[] FindObjectsOfType(Type type) { return new List<Object>(FindAll(type)).ToArray(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in FindAll(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}

		// Live objects only: GameObjects and components of GameObjects active in the hierarchy.
		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject root in PlayerLoop.RootList.ToArray())
				foreach (GameObject go in root.ActiveTree())
				{
					if (type.IsInstanceOfType(go)) yield return go;
					foreach (Component c in go.m_Components.ToArray())
						if (c && type.IsInstanceOfType(c)) yield return c;
				}
		}

		// ---- Instantiate: a deep copy of a hierarchy, references inside it remapped to the copies ----

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceID = ++s_NextID;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(srcRoot, null, map);
			root.name = srcRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component src && !(src is Transform))
					Serialization.CopyFields(src, (Component)pair.Value, map);
			if (placed)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			root.m_ActiveSelf = srcRoot.m_ActiveSelf;
			root.RefreshActive();
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false);
			map[src] = go;
			map[src.transform] = go.transform;
			go.layer = src.layer;
			go.tag = src.tag;
			go.m_ActiveSelf = parent == null ? false : src.m_ActiveSelf;
			go.m_ActiveState = false;
			if (parent != null) go.transform.SetParentRaw(parent);
			Transform st = src.transform, dt = go.transform;
			// Local values are copied unchanged, so a clone of a child object, which becomes a
			// root, takes the child's local position and rotation as its world ones; Unity's
			// Instantiate without a position keeps the original's world position and rotation.
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || !c) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				go.AttachComponent(copy, false);
				map[c] = copy;
			}
			foreach (Transform child in st.m_Children.ToArray())
				CopyTree(child.gameObject, dt, map);
			return go;
		}
	}

	// Which fields Unity serializes, and copying them (used by Instantiate and the prefab reader).
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }
#pragma warning disable SYSLIB0050
		static bool NotSerialized(FieldInfo f) { return (f.Attributes & FieldAttributes.NotSerialized) != 0; }
		static bool Marked(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }
#pragma warning restore SYSLIB0050

		// User types: public or [SerializeField] instance fields of serializable kinds. Engine components
		// (the other stand-ins): every field declared below Component/Behaviour/MonoBehaviour.
		internal static FieldInfo[] Fields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				{
					bool engine = IsEngineType(t);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (NotSerialized(f) || f.IsInitOnly && !engine) continue;
						if (engine || (f.IsPublic || HasSerializeField(f)) && IsSerializable(f.FieldType)) list.Add(f);
					}
				}
				FieldInfo[] arr = list.ToArray();
				s_Fields[type] = arr;
				return arr;
			}
		}

		internal static FieldInfo FindField(Type type, string name)
		{
			foreach (FieldInfo f in Fields(type)) if (f.Name == name) return f;
			return null;
		}

		static bool HasSerializeField(FieldInfo f)
		{
			foreach (object a in f.GetCustomAttributes(true)) if (a.GetType().Name == "SerializeField") return true;
			return false;
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// A jagged array, or an array or list whose element is itself a list or array, counts
			// as serializable here; Unity does not serialize nested containers.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && IsEngineType(t)) return true;
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
			return Marked(t) && !IsEngineType(t);
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object copy) ? copy : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 10) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array arr)
			{
				Array a = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = a;
				for (int i = 0; i < arr.Length; i++) a.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return nd;
			}
			if (t.IsValueType && IsEngineType(t)) return v;
			if ((Marked(t) && !IsEngineType(t) && !t.IsValueType) || (IsEngineType(t) && !t.IsValueType && !(v is Delegate)))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) ctor.Invoke(n, null);
				// Recording the copy in map keeps shared references shared: two fields that point
				// to one [Serializable] object end up pointing to one copy, while Unity serializes
				// such objects inline, so each field would get its own copy.
				map[v] = n;
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsEngineType(t) || (f.IsPublic || HasSerializeField(f)) && !NotSerialized(f) && IsSerializable(f.FieldType))
							f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			if (t.IsValueType && Marked(t))
			{
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
