// Stand-in for Unity's UnityEngine.Application: paths, platform, log callback, level loading, Quit (see README).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_LogCallback;
		static string s_LoadedLevelName = "";
		static int s_LoadedLevel;
		static bool s_QuitSent;

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		// A desktop player: the scripts then read StreamingAssets and persistent data by plain paths.
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string dataPath { get { return Root(); } }
		public static string streamingAssetsPath { get { return Path.Combine(Root(), "StreamingAssets"); } }
		public static string persistentDataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
				return Folder(string.IsNullOrEmpty(env) ? Path.Combine(Root(), "persistent") : env);
			}
		}
		public static string temporaryCachePath { get { return Folder(Path.Combine(persistentDataPath, "cache")); } }

		static string Root() { return (PlayerLoop.DataRoot ?? AppContext.BaseDirectory).TrimEnd('/', '\\'); }
		static string Folder(string path)
		{
			path = path.TrimEnd('/', '\\');
			Directory.CreateDirectory(path);
			return path;
		}

		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// Unity 4: one handler; null removes it.
		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }

		// ---- levels (no scenes are written: loading destroys what DontDestroyOnLoad did not keep; a scene
		// held by a loaded asset bundle brings its objects, a copy of the bundle's prefab of that name) ----

		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static int loadedLevel { get { return s_LoadedLevel; } }

		public static void LoadLevel(string name) { PlayerLoop.AtEndOfFrame(() => Load(name, -1)); }
		public static void LoadLevel(int index) { PlayerLoop.AtEndOfFrame(() => Load(null, index)); }

		public static AsyncOperation LoadLevelAsync(string name) { return LoadAsync(name, -1); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadAsync(null, index); }

		static AsyncOperation LoadAsync(string name, int index)
		{
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.AtNextFrame(() => { Load(name, index); op.Complete(); });
			return op;
		}

		static void Load(string name, int index)
		{
			foreach (GameObject go in PlayerLoop.RootList.ToArray())
				if (go && !go.m_DontDestroyOnLoad) Object.DestroyNow(go);
			GameObject scene = name == null ? null : AssetBundle.FindScene(name);
			if (scene != null) ((GameObject)Object.Instantiate(scene)).name = name;
			s_LoadedLevelName = name ?? ("Level" + index);
			s_LoadedLevel = index;
			Time.s_LevelLoadTime = Time.time;
			PlayerLoop.SendToAll("OnLevelWasLoaded", index);
		}

		// Ends the player: sends OnApplicationQuit once and sets PlayerLoop.QuitRequested.
		public static void Quit()
		{
			if (!s_QuitSent)
			{
				s_QuitSent = true;
				PlayerLoop.SendToAll("OnApplicationQuit", null);
			}
			PlayerLoop.QuitRequested = true;
		}

		internal static void ResetState()
		{
			s_LogCallback = null;
			s_LoadedLevelName = "";
			s_LoadedLevel = 0;
			s_QuitSent = false;
			targetFrameRate = -1;
			runInBackground = false;
		}
	}
}
