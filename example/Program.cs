// Plays the host's part for Unity: the console player, started with `dotnet run --project example`.
using System;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: dotnet run --project example [--prefs <file>] [--seed <n>]";

	/// <summary>Prints the screen, then runs one command per input line until quit, end of input or Application.Quit.</summary>
	public static int Main(string[] args)
	{
		string prefs = "playerprefs.txt";
		int? seed = null;
		for (int i = 0; i < args.Length; i++)
		{
			int n;
			if (args[i] == "--prefs" && i + 1 < args.Length)
			{
				prefs = args[++i];
			}
			else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out n))
			{
				seed = n;
				i++;
			}
			else
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}
		}

		Debug.LogFile = "game.log";
		Host host = new Host(prefs, seed);
		Console.WriteLine(host.Screen());
		bool echo = Console.IsInputRedirected;
		while (!host.QuitRequested)
		{
			if (!echo)
				Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null)
				break;
			if (echo)
				Console.WriteLine("> " + line);
			Console.WriteLine(host.Run(line));
		}
		if (Engine.QuitRequested)
			Console.WriteLine("(the game quit)");
		return 0;
	}
}
