// Stand-in for UnityEngine.Time (Unity engine): frame timing advanced by EngineLoop.Step; inside FixedUpdate deltaTime is fixedDeltaTime.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeValue;
		internal static double fixedTimeValue;
		internal static bool inFixedStep;
		static float frameDeltaTime;
		static float frameUnscaledDeltaTime;
		static double realtime;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			// Inside a fixed step this still gives the frame's value, unlike Unity, which gives
			// fixedUnscaledDeltaTime there.
			get { return frameUnscaledDeltaTime; }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedTimeValue : timeValue); }
		}

		// The sum of the unscaled frame steps.
		public static float realtimeSinceStartup
		{
			get { return (float)realtime; }
		}

		internal static void BeginFrame(float dt)
		{
			frameUnscaledDeltaTime = dt;
			// No cap applies, unlike Unity, where deltaTime never exceeds Time.maximumDeltaTime.
			frameDeltaTime = dt * timeScale;
			timeValue += frameDeltaTime;
			realtime += dt;
		}

		internal static void Reset()
		{
			timeValue = 0;
			fixedTimeValue = 0;
			realtime = 0;
			inFixedStep = false;
			frameDeltaTime = 0f;
			frameUnscaledDeltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
