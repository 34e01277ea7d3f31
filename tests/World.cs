using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program in a fresh data folder and runs the player's commands, as `dotnet run --project example` does.
public static class World
{
	public static string Data;

	// A fresh world in a new data folder, with prefs lines written before the start.
	public static void Start(params string[] prefs)
	{
		Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		if (prefs.Length > 0) File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"), prefs);
		Program.Start(Data);
	}

	// Starts again on the same data folder, as the next launch of the app.
	public static void Restart()
	{
		Program.Start(Data);
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	public static List<string> Screen()
	{
		return Program.ScreenLines();
	}

	public static bool Logged(string part)
	{
		return EngineHost.Log.Exists(l => l.Contains(part));
	}
}
