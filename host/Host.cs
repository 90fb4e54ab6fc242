// Unity's part: registers each scene's builder, runs frames, feeds the input file's commands to the
// stand-in devices and prints what the screen shows (texts that change, scene loads, logs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;

public sealed class Host : IDisposable
{
	public readonly List<string> lines = new List<string>();
	readonly TextWriter echo;
	/// <summary>
	/// The last text printed for each TextMesh. A scene load clears it, so every text of the new
	/// scene prints again. ShowTexts drops meshes that are no longer visible, so a mesh that
	/// reappears prints its text anew even if it did not change.
	/// </summary>
	readonly Dictionary<TextMesh, string> shown = new Dictionary<TextMesh, string>();

	public Host(TextWriter echo)
	{
		this.echo = echo;
		// The loop is reset and the pad detached before the scenes are registered, so each Host
		// starts from the same state.
		PlayerLoop.Reset();
		InputManager.DetachPad();
		PlayerLoop.RegisterScene("menew", MenewScene.Build);
		PlayerLoop.RegisterScene("loading", LoadingScene.Build);
		PlayerLoop.RegisterScene("game", GameScene.Build);
		PlayerLoop.RegisterScene("menu", MenuScene.Build);
		PlayerLoop.RegisterScene("trav", TravScene.Build);
		// Both events are reached through their types, not through this instance, so Dispose must
		// remove these handlers or a later Host would print every line twice.
		Debug.Logged += Print;
		PlayerLoop.SceneLoaded += OnSceneLoaded;
	}

	public void Dispose()
	{
		Debug.Logged -= Print;
		PlayerLoop.SceneLoaded -= OnSceneLoaded;
	}

	void OnSceneLoaded(string scene)
	{
		shown.Clear();
		Print("scene " + scene);
	}

	void Print(string text)
	{
		// The time is right-aligned in eight characters; for example, Time.time 3.5 gives "
		// 3.50s  " before the text.
		string line = string.Format(CultureInfo.InvariantCulture, "{0,8:F2}s  {1}", Time.time, text);
		lines.Add(line);
		if (echo != null) echo.WriteLine(line);
	}

	public void Load(string scene) { PlayerLoop.LoadScene(scene); }

	public void Frame()
	{
		PlayerLoop.Frame();
		ShowTexts();
	}

	public void Wait(float seconds)
	{
		// The small tolerance stops float rounding in Time.time from running one extra frame past
		// the end; quitting also ends the wait early.
		float end = Time.time + seconds;
		while (Time.time < end - 0.0001f && !PlayerLoop.quit) Frame();
	}

	// Runs the input file's commands: wait, key, hold, type, mouse, click, pad, quit.
	public void Run(IEnumerable<string> commands)
	{
		foreach (string raw in commands)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (PlayerLoop.quit) break;
			// The command is split off at the first space only; the rest is its argument, trimmed.
			string[] p = line.Split(new[] { ' ' }, 2);
			string arg = p.Length > 1 ? p[1].Trim() : "";
			switch (p[0])
			{
				case "wait": Wait(Number(arg)); break;
				case "key": Hold(Key(arg), 0f); break;
				case "hold":
					string[] h = arg.Split(' ');
					Hold(Key(h[0]), Number(h[1]));
					break;
				case "type":
					Input.Type(arg);
					Frame();
					break;
				case "mouse":
					string[] m = arg.Split(' ');
					Input.mousePosition = new Vector3(Number(m[0]), Number(m[1]), 0f);
					Frame();
					break;
				// The button is an offset from Mouse0: "right" gives Mouse1, "middle" gives
				// Mouse2, and a number is used as the offset.
				case "click": Hold(KeyCode.Mouse0 + Button(arg), 0f); break;
				case "pad":
					string[] c = arg.Split(' ');
					// The control name is matched without regard to case; the value defaults to 1.
					Pad((InputControlType)Enum.Parse(typeof(InputControlType), c[0], true), c.Length > 1 ? Number(c[1]) : 1f);
					break;
				case "quit": Application.Quit(); break;
				default: Print("host: unknown command '" + line + "'"); break;
			}
		}
		if (PlayerLoop.quit) Print("quit");
	}

	void Hold(KeyCode k, float seconds)
	{
		Input.Press(k);
		Frame();
		// The press frame already took one deltaTime, so it is subtracted; with "hold W 0.5" at
		// 0.02 s a frame, the wait covers 0.48 s, and then one more frame runs with the key
		// released.
		if (seconds > 0f) Wait(seconds - Time.deltaTime);
		Input.Release(k);
		Frame();
	}

	// The stand-in pad: a control pushed for one frame, then let go.
	void Pad(InputControlType control, float value)
	{
		InputDevice pad = InputManager.AttachPad();
		pad.Set(control, value);
		Frame();
		pad.Set(control, 0f);
		Frame();
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static int Button(string s) { return s == "right" ? 1 : s == "middle" ? 2 : s == "left" ? 0 : int.Parse(s); }
	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }

	// One line each time the text of a visible TextMesh changes.
	void ShowTexts()
	{
		HashSet<TextMesh> visible = new HashSet<TextMesh>();
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Renderer r = t.GetComponent<Renderer>();
			// A mesh without a Renderer counts as visible; only a disabled renderer hides it.
			if (r != null && !r.enabled) continue;
			visible.Add(t);
			string last;
			if (shown.TryGetValue(t, out last) && last == t.text) continue;
			shown[t] = t.text;
			// Empty texts are stored, so a later non-empty text is seen as a change, but they are
			// not printed.
			if (!string.IsNullOrEmpty(t.text)) Print(PathOf(t.transform) + ": " + t.text.Replace("\n", " | "));
		}
		// The keys are copied first because entries are removed while they are walked.
		foreach (TextMesh t in new List<TextMesh>(shown.Keys))
			if (!visible.Contains(t)) shown.Remove(t);
	}

	/// <summary>
	/// The name path from the root, for example "Main Camera/player".
	/// </summary>
	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
