// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass / AndroidJavaRunnable (see README).
// There is no Java side: calls do nothing and answers are default values.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		// An object field (such as UnityPlayer.currentActivity) is another stand-in object.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (typeof(FieldType) == typeof(AndroidJavaObject)) return (FieldType)(object)new AndroidJavaObject(fieldName);
			return default(FieldType);
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

}
