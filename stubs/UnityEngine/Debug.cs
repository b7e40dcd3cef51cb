// Stand-in for Unity's UnityEngine.Debug and LogType: one line per message on stdout, and the log callback (see README).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object s_Lock = new object();

		public static void Log(object message) { Write(LogType.Log, message, null); }
		/// <summary>
		/// The context is ignored in this stub, unlike Unity, where it ties the console entry to
		/// that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogException(Exception exception) { WriteException(exception); }
		public static void LogException(Exception exception, Object context) { WriteException(exception); }
		/// <summary>
		/// Only writes a line here, unlike Unity, where it pauses the editor.
		/// </summary>
		public static void Break() { Write(LogType.Log, "Debug.Break", null); }

		static void WriteException(Exception e)
		{
			string trace = e.StackTrace ?? "";
			string first = trace.Split('\n')[0].Trim();
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message + (first.Length > 0 ? " (" + first + ")" : ""), trace);
		}

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
				Console.Out.Flush();
			}
			Application.LogCallback handler = Application.s_LogCallback;
			if (handler != null)
			{
				try { handler(text, stackTrace ?? (type == LogType.Log ? "" : Environment.StackTrace), type); }
				catch (Exception e) { lock (s_Lock) Console.Out.WriteLine("Error: log callback failed: " + e.Message); }
			}
		}
	}
}
