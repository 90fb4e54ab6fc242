// The start: plays Unity's part for the game's scripts. Usage: Host [SCENE] [INPUT-FILE]
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "menew";
		string[] commands = args.Length > 1 ? File.ReadAllLines(args[1]) : new[] { "wait 5" };
		using (Host host = new Host(Console.Out))
		{
			host.Load(scene);
			host.Run(commands);
		}
		return 0;
	}
}
