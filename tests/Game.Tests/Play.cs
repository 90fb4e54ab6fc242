// Each test plays a scene through the host, with its own PlayerPrefs file; the engine is one, so tests run in turn.
using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	protected readonly Host host;

	protected Play()
	{
		// Each test gets its own fresh prefs file, so saves written by one test never reach the
		// next. The path is set before the host is built.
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
	/// <summary>
	/// The groups are flattened into one list, so the host runs them as a single sequence in the
	/// given order.
	/// </summary>
	protected void Run(params string[][] groups) { host.Run(groups.SelectMany(g => g)); }

	// Menu steps: the menu's first half second, Down, Right, Return.
	protected static readonly string[] Wait = { "wait 0.5" };
	protected static string[] Down(int n) { return Times(n, "key DownArrow"); }
	protected static string[] Right(int n) { return Times(n, "key RightArrow"); }
	protected static readonly string[] Enter = { "key Return" };

	// The GameParams object (the menu's settings for the game).
	protected GameParams Params { get { return GameObject.Find("GameParams").GetComponent<GameParams>(); } }

	// The key that a PlayerPrefs key ("k_up") holds (its index among the KeyCodes).
	protected static KeyCode Key(string pref) { return ((KeyCode[])Enum.GetValues(typeof(KeyCode)))[PlayerPrefs.GetInt(pref)]; }

	/// <summary>
	/// The success flag that GetAchievement returns is dropped; only the achieved flag comes back,
	/// so an unknown id also reads as false.
	/// </summary>
	protected static bool Achieved(string id) { bool got; SteamUserStats.GetAchievement(id, out got); return got; }

	// Scene "game": its GameManager, the local player.
	protected GameManager Game { get { return GameObject.Find("GameManager").GetComponent<GameManager>(); } }
	protected CharController Self { get { return Game.selfPlayer.GetComponent<CharController>(); } }

	// Loads scene "game" with the GameParams as the menu leaves them once `settings` changed them.
	protected void LoadGame(Action<GameParams> settings)
	{
		// The GameParams object is made inside the builder's delegate with an AudioSource, since
		// tests read Params.audio; `settings` then changes its fields.
		PlayerLoop.Build(delegate { settings(new GameObject("GameParams", typeof(AudioSource)).AddComponent<GameParams>()); });
		host.Load("game");
	}

	// The same (without settings: as the builder makes them), then skips the level intro.
	protected void StartGame(Action<GameParams> settings = null, float after = 1f)
	{
		if (settings != null) LoadGame(settings);
		else host.Load("game");
		// Space skips the intro 3.6 s after the load. Times go through the invariant culture so a
		// decimal comma never reaches the command text.
		Run("wait 3.6", "key Space", "wait " + after.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	// Scene "game": completes n checkpoints with N, a second apart.
	protected static string[] Checkpoints(int n) { return Enumerable.Repeat(new[] { "key N", "wait 1" }, n).SelectMany(c => c).ToArray(); }

	// The mouse on that point of the ground.
	protected static string[] Aim(Vector3 ground)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(ground);
		// Screen coordinates are cut to whole pixels for the mouse command; 0.1 s then passes
		// before the next command.
		return new[] { "mouse " + (int)s.x + " " + (int)s.y, "wait 0.1" };
	}

	// Fires at the living enemies (those that `which` picks; the mouse on their feet), in turn, until none is left or the
	// time is out.
	protected void ShootEnemies(float seconds, Func<CharController, bool> which = null)
	{
		// The budget counts 0.4 s per shot, while a shot waits 0.33 s (0.1 after aiming, 0.23
		// after the click). So `seconds` 20 allows about 50 shots.
		for (float t = 0; t < seconds; t += 0.4f)
		{
			// The enemies are searched again after every shot, so a dead one drops out and the
			// first living match is aimed at next.
			CharController e = UnityEngine.Object.FindObjectsOfType<AIControl>().Select(a => a.GetComponent<CharController>())
				.FirstOrDefault(c => !c.dead && (which == null || which(c)));
			// No living match is left, so stop early instead of spending the rest of the time.
			if (e == null) return;
			Run(Aim(e.transform.position), new[] { "click left", "wait 0.23" });
		}
	}

	// The lines the host printed that contain the text.
	protected string[] Shown(string text) { return host.lines.Where(l => l.Contains(text)).ToArray(); }
}
