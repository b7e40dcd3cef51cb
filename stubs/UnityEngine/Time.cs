// Stand-in for Unity's UnityEngine.Time; PlayerLoop advances it frame by frame, so runs are repeatable (see README).
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		internal static float s_DeltaTime;
		internal static bool s_InFixedStep;

		public static float time { get; internal set; }
		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		internal static float s_LevelLoadTime;
		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_TimeScale = 1f;
			s_DeltaTime = 0f;
			s_InFixedStep = false;
			time = unscaledTime = unscaledDeltaTime = smoothDeltaTime = fixedTime = realtimeSinceStartup = s_LevelLoadTime = 0f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
			frameCount = 0;
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// realtimeSinceStartup grows by the simulated frame step here, unlike Unity, where it
			// follows the real clock whatever the frames.
			realtimeSinceStartup += dt;
			s_DeltaTime = System.Math.Min(dt, maximumDeltaTime) * s_TimeScale;
			time += s_DeltaTime;
			smoothDeltaTime = frameCount == 1 ? s_DeltaTime : smoothDeltaTime + (s_DeltaTime - smoothDeltaTime) * 0.2f;
		}
	}
}
