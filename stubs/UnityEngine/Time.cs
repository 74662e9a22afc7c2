// Stand-in for the Unity engine: the game clock, advanced by EngineHost a fixed step at a time (no wall clock).
namespace UnityEngine
{
	public static class Time
	{
		static float _deltaTime;
		static float _fixedDeltaTime = 0.02f;
		static float _timeScale = 1f;
		internal static bool InFixedStep;
		internal static float LevelLoadTime;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// This is the sum of the frame steps passed to BeginFrame, so it moves only with simulated
		/// frames, unlike Unity, which reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeSinceLevelLoad => time - LevelLoadTime;
		public static float unscaledDeltaTime { get; private set; }

		public static float deltaTime
		{
			get { return InFixedStep ? _fixedDeltaTime : _deltaTime; }
		}

		public static float fixedDeltaTime
		{
			get { return _fixedDeltaTime; }
			set { _fixedDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Mathf.Max(0f, value); }
		}

		internal static void BeginFrame(float unscaled)
		{
			frameCount++;
			unscaledDeltaTime = unscaled;
			unscaledTime += unscaled;
			_deltaTime = unscaled * _timeScale;
			time += _deltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = fixedTime = LevelLoadTime = _deltaTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
			_fixedDeltaTime = 0.02f;
			InFixedStep = false;
		}
	}
}
