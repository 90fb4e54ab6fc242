// Stand-in for UnityEngine.Time: each frame is a fixed 1/30 s (times timeScale), so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public const float frame = 1f / 30f;
		static float scale = 1f;
		static float levelStart;

		public static float time { get; private set; }
		public static float deltaTime { get { return frame * scale; } }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance()
		{
			frameCount++;
			time += frame * scale;
			realtimeSinceStartup += frame;
		}

		internal static void LevelLoaded() { levelStart = time; }

		internal static void Reset()
		{
			time = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			scale = 1f;
			levelStart = 0f;
		}
	}
}
