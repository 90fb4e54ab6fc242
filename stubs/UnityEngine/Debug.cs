// Stand-in for UnityEngine.Debug: what the game logs goes to a listener (the host prints it).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Debug, there is no LogWarning and no context-object overload.
	/// </summary>
	public static class Debug
	{
		public static event Action<string> Logged;

		static void Write(string text)
		{
			if (Logged != null) Logged(text);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e) { Write("Exception: " + e.GetType().Name + ": " + e.Message + At(e)); }

		static string At(Exception e)
		{
			if (e.StackTrace == null) return "";
			foreach (string line in e.StackTrace.Split('\n'))
				if (line.Contains(" in ") && !line.Contains("UnityEngine")) return " (" + line.Trim() + ")";
			return "";
		}
	}
}
