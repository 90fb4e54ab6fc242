// Stand-in for UnityEngine.Screen and QualitySettings: a 1280x720 screen whose settings read back.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static bool fullScreen = true;
		public static bool showCursor = true;

		public static Resolution[] resolutions
		{
			get
			{
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] r = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < r.Length; i++) { r[i].width = sizes[i, 0]; r[i].height = sizes[i, 1]; }
				return r;
			}
		}

		/// <summary>
		/// Applied at once here, while Unity switches resolution only when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class QualitySettings
	{
		static int level;

		public static int vSyncCount;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = index; }
	}
}
