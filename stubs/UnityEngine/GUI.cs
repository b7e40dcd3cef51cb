// Stand-in for Unity's immediate-mode GUI, GUILayout and Gizmos (see README). Nothing is drawn: the texts that
// the last OnGUI pass drew are kept in GUI.Drawn, for the player's "show".
using System.Collections.Generic;

namespace UnityEngine
{

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public static Color backgroundColor { get; set; } = Color.white;

		static List<string> s_Drawing = new List<string>();

		// The labels and text fields of the last OnGUI pass, in drawing order.
		public static IList<string> Drawn { get; private set; } = new List<string>();

		internal static void BeginPass() { s_Drawing = new List<string>(); }
		internal static void EndPass() { Drawn = s_Drawing; }
		internal static void Draw(string text) { s_Drawing.Add(text); }

		public static void Label(Rect position, string text) { Draw(text); }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { GUI.Draw(text); return text; }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
