// Stand-in for Unity's Screen, Input, SystemInfo, QualitySettings, Caching, Handheld and their enums (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}
	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	/// <summary>
	/// Holds only a subset of Unity's key codes, with the same values.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330, JoystickButton1 = 331
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 and 160 dpi in this stub, unlike Unity, which reports the actual
		/// screen or window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	// No device: the player stand-in feeds keys, buttons and the pointer through the Set... methods.
	// A key or button set down or up counts as down/up for the frame in which it is set and the next one.
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		private static readonly Dictionary<KeyCode, int> s_DownAt = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<KeyCode, int> s_UpAt = new Dictionary<KeyCode, int>();

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Always Unknown here, unlike Unity, which reports the device's physical orientation.
		/// </summary>
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

		private static bool Recent(Dictionary<KeyCode, int> at, KeyCode key)
		{
			int f;
			return at.TryGetValue(key, out f) && (Time.frameCount == f || Time.frameCount == f + 1);
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key) || Recent(s_DownAt, key); }
		public static bool GetKeyDown(KeyCode key) { return Recent(s_DownAt, key); }
		public static bool GetKeyUp(KeyCode key) { return Recent(s_UpAt, key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static void SetKeyDown(KeyCode key) { s_Held.Add(key); s_DownAt[key] = Time.frameCount; }
		public static void SetKeyUp(KeyCode key) { s_Held.Remove(key); s_UpAt[key] = Time.frameCount; }
		public static void SetMouseButtonDown(int button) { SetKeyDown(KeyCode.Mouse0 + button); }
		public static void SetMouseButtonUp(int button) { SetKeyUp(KeyCode.Mouse0 + button); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Stable for this machine and user.
				string seed = Environment.MachineName + "/" + Environment.UserName;
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}
		/// <summary>
		/// Always "PC" here, unlike Unity, which reports the actual device model.
		/// </summary>
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static bool supportsVibration { get { return false; } }
	}

	public static class QualitySettings
	{
		private static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		private static int s_Level = 3;

		public static string[] names { get { return (string[])s_Names.Clone(); } }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
		public static int vSyncCount { get; set; } = 1;
	}

	// Nothing is downloaded into a cache here, so no version is ever cached.
	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L * 1024 * 1024 * 1024;
		public static long spaceFree { get { return maximumAvailableDiskSpace; } }

		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing here, unlike Unity, which vibrates a handheld device.
		/// </summary>
		public static void Vibrate() { }
		/// <summary>
		/// Plays nothing and returns true at once, unlike Unity, which plays the movie full screen
		/// on handhelds.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
	}
}
