// Stand-in for UnityEngine.Application: scene loads go to the player loop; Quit ends the host's run.
namespace UnityEngine
{
	public enum SystemLanguage { English, French }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name); }
		public static string loadedLevelName { get { return PlayerLoop.loadedScene; } }
		public static int loadedLevel { get { return PlayerLoop.SceneIndex(PlayerLoop.loadedScene); } }
		public static void Quit() { PlayerLoop.quit = true; }
	}
}
