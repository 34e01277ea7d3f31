// The program: runs the game's scenes on the engine stand-in and reads the player's commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string data = "data";
		// The bound i + 1 < args.Length ignores a trailing "--data" that has no value, and if
		// "--data" appears more than once the last one wins.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = args[i + 1];
		}
		Start(data);
		string line;
		// A failing command only prints its error, so one bad line never ends the session.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		// If input ends before a "quit" command, the world is still quit the same way.
		if (!EngineHost.QuitRequested) Run("quit");
	}

	// A fresh world with its prefs in dataPath, at level 0 after its first frame.
	public static void Start(string dataPath)
	{
		Directory.CreateDirectory(dataPath);
		Scenes.Register();
		EngineHost.Reset(Path.GetFullPath(dataPath));
		Application.LoadLevel(0);
		EngineHost.Frame();
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static Touch MakeTouch(TouchPhase phase, Vector2 position, Vector2 delta)
	{
		Touch t = new Touch();
		t.fingerId = 0;
		t.phase = phase;
		t.position = position;
		t.deltaPosition = delta;
		t.tapCount = 1;
		return t;
	}

	/// <summary>
	/// The touches last exactly one frame and are then cleared, so later frames see no finger.
	/// </summary>
	static void Touches(params Touch[] touches)
	{
		EngineHost.touches = touches;
		EngineHost.Frame();
		EngineHost.touches = new Touch[0];
	}

	// Runs one command line; the world must have been started.
	public static void Run(string line)
	{
		string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// rest is everything after the command word with its inner spaces kept, so "click" can
		// name a button whose label has spaces.
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
		case "wait": EngineHost.Wait(F(w[1])); break;
		case "frames": for (int i = int.Parse(w[1]); i > 0; i--) EngineHost.Frame(); break;
		case "tap":
			Vector2 p = new Vector2(F(w[1]), F(w[2]));
			Touches(MakeTouch(TouchPhase.Began, p, Vector2.zero));
			Touches(MakeTouch(TouchPhase.Ended, p, Vector2.zero));
			break;
		case "drag":
			Vector2 from = new Vector2(F(w[1]), F(w[2])), to = new Vector2(F(w[3]), F(w[4]));
			// The step count is the duration in seconds times 60, rounded and at least 1; the
			// default 0.5 s gives 30 moves, and "drag 0 0 60 0 1" gives 60 moves of delta (1, 0).
			int steps = Math.Max(1, Mathf.RoundToInt((w.Length > 5 ? F(w[5]) : 0.5f) * 60));
			Touches(MakeTouch(TouchPhase.Began, from, Vector2.zero));
			Vector2 last = from;
			for (int i = 1; i <= steps; i++)
			{
				Vector2 at = Vector2.Lerp(from, to, (float)i / steps);
				Touches(MakeTouch(TouchPhase.Moved, at, at - last));
				last = at;
			}
			Touches(MakeTouch(TouchPhase.Ended, to, Vector2.zero));
			break;
		case "tilt": EngineHost.acceleration = new Vector3(F(w[1]), F(w[2]), 0); EngineHost.Frame(); break;
		// Escape is held for one frame and then released for a second frame.
		case "escape": EngineHost.escape = true; EngineHost.Frame(); EngineHost.escape = false; EngineHost.Frame(); break;
		case "click": GUI.QueuePress(rest); EngineHost.Frame(); EngineHost.Frame(); break;
		case "slide": GUI.QueueSlider(F(w[1])); EngineHost.Frame(); EngineHost.Frame(); break;
		case "pause": EngineHost.Pause(true); break;
		case "resume": EngineHost.Pause(false); EngineHost.Frame(); break;
		case "resize": Screen.SetResolution(int.Parse(w[1]), int.Parse(w[2]), true); EngineHost.Frame(); break;
		case "add":
			// The type is looked up by its full name in the assembly that holds ApplicationData;
			// an unknown name throws, and Main reports it.
			Type type = typeof(ApplicationData).Assembly.GetType(w[1]);
			if (type == null) throw new ArgumentException("no component " + w[1]);
			new GameObject(w[1]).AddComponent(type);
			EngineHost.Frame();
			break;
		case "screen": foreach (string s in ScreenLines()) Console.WriteLine(s); break;
		case "quit": Application.Quit(); break;
		default: throw new ArgumentException("unknown command " + w[0]);
		}
	}

	// What is on screen: the level, each shown GUIText, then the controls of the last OnGUI pass.
	public static List<string> ScreenLines()
	{
		List<string> lines = new List<string>();
		lines.Add("screen level=" + Application.loadedLevel);
		foreach (GameObject go in EngineHost.Objects)
		{
			GUIText text = go.GetComponent<GUIText>();
			// Newlines in the text are escaped below so each entry prints on one line.
			if (text != null && text.enabled && go.activeInHierarchy && !string.IsNullOrEmpty(text.text))
				lines.Add("text " + go.name + ": " + text.text.Replace("\n", "\\n"));
		}
		foreach (GUI.GUIControl c in GUI.LastPass)
		{
			string text = c.text.Replace("\n", "\\n");
			if (c.kind == "toggle") lines.Add("toggle " + (c.on ? "on " : "off ") + text);
			else if (c.kind == "slider") lines.Add("slider " + c.value.ToString(CultureInfo.InvariantCulture));
			else lines.Add(c.kind + " " + text);
		}
		return lines;
	}
}
