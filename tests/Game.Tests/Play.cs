// Each test plays a scene through the host, with its own PlayerPrefs file; the engine is one, so tests run in turn.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly Host host;

	protected Play()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		host = new Host(null);
	}

	public void Dispose()
	{
		host.Dispose();
		File.Delete(PlayerPrefs.path);
	}

	protected void Run(params string[] commands) { host.Run(commands); }

	// The same command n times (menu steps: "key DownArrow").
	protected static string[] Times(int n, string command) { return Enumerable.Repeat(command, n).ToArray(); }
	protected void Run(params string[][] groups) { host.Run(groups.SelectMany(g => g)); }

	// Scene "game": its GameManager, the local player.
	protected GameManager Game { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
	protected CharController Self { get { return Game.selfPlayer.GetComponent<CharController>(); } }

	// Loads scene "game" with the GameParams as the menu leaves them once `settings` changed them.
	protected void LoadGame(Action<GameParams> settings)
	{
		PlayerLoop.Build(delegate { settings(new GameObject("GameParams", typeof(AudioSource)).AddComponent<GameParams>()); });
		host.Load("game");
	}

	// The same (without settings: as the builder makes them), then skips the level intro.
	protected void StartGame(Action<GameParams> settings = null, float after = 1f)
	{
		if (settings != null) LoadGame(settings);
		else host.Load("game");
		Run("wait 3.6", "key Space", "wait " + after.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	// The mouse on that point of the ground.
	protected static string[] Aim(Vector3 ground)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(ground);
		return new[] { "mouse " + (int)s.x + " " + (int)s.y, "wait 0.1" };
	}

	// Fires at the living enemies (those that `which` picks), in turn, until none is left or the time is out.
	protected void ShootEnemies(float seconds, Func<CharController, bool> which = null)
	{
		for (float t = 0; t < seconds; t += 0.4f)
		{
			CharController e = UnityEngine.Object.FindObjectsOfType<AIControl>().Select(a => a.GetComponent<CharController>())
				.FirstOrDefault(c => !c.dead && (which == null || which(c)));
			if (e == null) return;
			Run(Aim(e.transform.position + Vector3.up), new[] { "click left", "wait 0.23" });
		}
	}

	// The lines the host printed that contain the text.
	protected string[] Shown(string text) { return host.lines.Where(l => l.Contains(text)).ToArray(); }
}
