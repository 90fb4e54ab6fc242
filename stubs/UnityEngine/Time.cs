// Stand-in for UnityEngine.Time: each frame is a fixed 1/30 s, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public const float frame = 1f / 30f;

		public static float time { get; private set; }
		/// <summary>
		/// Every frame is the same fixed step here. Unity's deltaTime changes from frame to frame.
		/// </summary>
		public static float deltaTime { get { return frame; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			time += frame;
		}

		internal static void Reset()
		{
			time = 0f;
			frameCount = 0;
		}
	}
}
