using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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
		FreshProcess();
		Program.Start(Data);
	}

	// As a new process: the game's statics back to their first values, the plug-ins' stand-ins new.
	static void FreshProcess()
	{
		foreach (Type type in typeof(ApplicationData).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (type.TypeInitializer == null) continue;
			// Reflection's Invoke does not run a type initializer again; a call from IL does.
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}
		FB.ResetStandIn();
		OnePF.OpenIAB.ResetStandIn();
		Everyplay.ResetStandIn();
		ChartboostSDK.Chartboost.ResetStandIn();
		UnityEngine.Advertisements.Advertisement.ResetStandIn();
		EasyTouch.ResetStandIn();
	}

	// Starts again on the same data folder, as the next launch of the app.
	public static void Restart()
	{
		FreshProcess();
		Program.Start(Data);
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Program.Run(c);
	}

	// Buys an item in the menu's shop as a player does, through a purchase that the test's own store lets through.
	public static void Buy(string sku, string price)
	{
		OnePF.OpenIAB.TestMakePurchase(sku, null, "1234.5678.9");
		Run("click Shop", "click " + price, "wait 1", "click Close");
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
