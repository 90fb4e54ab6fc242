// Stand-in for UnityEngine.Input: a keyboard, mouse and typed-text device that the host and the tests drive.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static string inputString { get; private set; }

		// The device side: what the host and the tests do with the keyboard and the mouse.
		public static void Press(KeyCode k)
		{
			if (held.Add(k)) down.Add(k);
		}
		public static void Release(KeyCode k)
		{
			if (held.Remove(k)) up.Add(k);
		}
		public static void Type(string text) { inputString = (inputString ?? "") + text; }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear();
			inputString = "";
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		// No joystick is plugged in through the Input Manager (the stand-in pad is InControl's): no axis moves.
		public static float GetAxis(string name) { return 0f; }
		public static bool GetButtonDown(string name) { return false; }
		public static string[] GetJoystickNames() { return new string[0]; }

	}
}
