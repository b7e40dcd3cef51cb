// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass / AndroidJavaRunnable and its Java class
// com.unity3d.player.UnityPlayer (see README). A Java class is a C# class of the same full name in a loaded
// assembly, a Java object a C# object: a call runs its public method of that name and number of arguments.
// With no such class or object, or no such method, a call does nothing.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		readonly Type m_Class;
		readonly object m_Object;

		public AndroidJavaObject(string className, params object[] args)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				m_Class = m_Class ?? assembly.GetType(className);
		}

		AndroidJavaObject(object javaObject)
		{
			m_Object = javaObject;
			m_Class = javaObject.GetType();
		}

		public void Call(string methodName, params object[] args)
		{
			if (null == m_Object) return;
			foreach (MethodInfo method in m_Class.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (method.Name != methodName || method.GetParameters().Length != args.Length) continue;
				try { method.Invoke(m_Object, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return;
			}
		}

		// An object field (such as UnityPlayer.currentActivity) is another stand-in object.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			FieldInfo field = null == m_Class ? null : m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			object value = null == field ? null : field.GetValue(null);
			if (typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)(null != value ? new AndroidJavaObject(value) : new AndroidJavaObject(fieldName));
			return value is FieldType ? (FieldType)value : default(FieldType);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

}

namespace com.unity3d.player
{
	// Unity's Java side: the app's activity (set as the device starts the app) and the messages a plugin sends
	// to a GameObject by name, delivered as SendMessage with the text on a later frame than the call's: the
	// second frame start from the call, as a call made by an input event (a send between frames) belongs to
	// the frame that follows it.
	public static class UnityPlayer
	{
		public static object currentActivity;

		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			UnityEngine.PlayerLoop.AtNextFrame(() => UnityEngine.PlayerLoop.AtNextFrame(() =>
			{
				UnityEngine.GameObject go = UnityEngine.GameObject.Find(gameObjectName);
				if (null == go)
					UnityEngine.Debug.LogWarning("UnitySendMessage: object " + gameObjectName + " not found!");
				else
					go.SendMessage(methodName, message);
			}));
		}
	}
}
