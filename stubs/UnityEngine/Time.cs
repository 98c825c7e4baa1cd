// Stand-in for Unity's Time: game time advanced by UnityHost.Frame; inside FixedUpdate, time and deltaTime
// are the fixed step's, as in Unity.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time, s_fixedTime, s_deltaTime;
		internal static int s_frameCount;
		internal static bool s_inFixedUpdate;

		internal const float fixedDeltaTime = 0.02f;

		public static float time { get { return s_inFixedUpdate ? s_fixedTime : s_time; } }
		public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; } }
		public static int frameCount { get { return s_frameCount; } }

		internal static void reset()
		{
			s_time = s_fixedTime = s_deltaTime = 0f;
			s_frameCount = 0;
			s_inFixedUpdate = false;
		}
	}
}
