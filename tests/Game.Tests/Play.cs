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

	// The lines the host printed that contain the text.
	protected string[] Shown(string text) { return host.lines.Where(l => l.Contains(text)).ToArray(); }
}
