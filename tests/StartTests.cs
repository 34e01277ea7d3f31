/*
 * These tests drive the game through World. Each test starts with optional prefs lines, runs timed
 * player commands, and then checks screen lines, PlayerPrefs values, log text or level numbers.
 * One group follows the start flow: level 0, then level 1 with the start bonus after about 3 s,
 * then the menu at level 2. Other tests cover escape, the cached config, pause, notifications, the
 * footer and the change-speed tip. A reflection helper flattens every TextStrings field so the
 * strings can be compared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

// B: the start and the main menu.
public class StartTests
{
	/// <summary>
	/// A prefs line has a key, a type letter and a value separated by tabs. This one sets a float
	/// session count of 1.
	/// </summary>
	const string SeenToday = "LocalAnalytics.SessionCount\tf\t1";

	// The start bonus is not due for another day.
	static string BonusAt(double hours)
	{
		return "START_BONUS_TIME_KEY\ts\t" + DateTime.UtcNow.AddHours(hours).ToString("o", CultureInfo.InvariantCulture);
	}

	[Fact]
	public void FirstStartEarnsTheStartBonusThenShowsTheMenu()
	{
		World.Start();
		Assert.Equal(0, Application.loadedLevel);
		World.Run("wait 3.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("text StartBonusCoins: 100", World.Screen());
		Assert.Equal(100, CoinManager.instance.GetCoins());
		// "screen" is sent as a player command here. Only after it does level 2 load.
		World.Run("wait 3", "screen");
		Assert.Equal(2, Application.loadedLevel);
		World.Run("wait 3");
		List<string> screen = World.Screen();
		Assert.Equal("screen level=2", screen[0]);
		Assert.Contains("text UserName: Guest", screen);
		Assert.Contains("text TopScoreText: 0", screen);
		Assert.Contains("text CoinsText: 100", screen);
		Assert.Contains("text FooterText: www.studio.example", screen);
		Assert.Contains("button EnterGame", screen);
		Assert.Contains("button Settings", screen);
	}

	[Fact]
	public void NextStartTheSameDayGoesStraightToTheMenu()
	{
		World.Start();
		// Quitting at the menu saves the prefs. Restart then reuses the same data folder, so the
		// 100 coins carry over and no second bonus appears.
		World.Run("wait 7", "quit");
		World.Restart();
		World.Run("frames 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(100, CoinManager.instance.GetCoins());
		Assert.Contains("text CoinsText: 100", World.Screen());
	}

	static Dictionary<string, string> Strings()
	{
		Dictionary<string, string> strings = new Dictionary<string, string>();
		foreach (Type t in typeof(TextStrings).GetNestedTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public))
			{
				// A field holds either a string array or a single string. A single string is
				// wrapped, so it gets index 0 and a key such as "Tips.Rate3.0".
				string[] values = f.GetValue(null) as string[] ?? new string[] { f.GetValue(null) as string };
				for (int i = 0; i < values.Length; i++) strings[t.Name + "." + f.Name + "." + i] = values[i];
			}
		return strings;
	}

	[Fact]
	public void EveryStringIsItsEnglishTextAfterInitialize()
	{
		World.Start();
		// Taken after Start, so these are the values the game itself has set.
		Dictionary<string, string> shown = Strings();
		foreach (Type t in typeof(TextStrings).GetNestedTypes())
		{
			// The English literals, from the classes' own initializers.
			DynamicMethod literals = new DynamicMethod("literals", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = literals.GetILGenerator();
			// Calling the type initializer from IL runs it again and puts the English literals
			// back into the fields.
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)literals.CreateDelegate(typeof(Action)))();
		}
		// After the start these three entries are expected to be null or empty, not their literal
		// text.
		string[] withTheName = { "Tips.Rate3.0", "Tips.Rate5.0", "Facebook.EveryplayPostTitle.0" };
		foreach (KeyValuePair<string, string> english in Strings())
		{
			if (Array.IndexOf(withTheName, english.Key) >= 0) Assert.True(string.IsNullOrEmpty(shown[english.Key]), english.Key);
			else Assert.True(english.Value == shown[english.Key], english.Key + ": " + shown[english.Key]);
		}
		// Guards against the reflection walk finding almost nothing and passing trivially.
		Assert.True(shown.Count > 100);
	}

	[Fact]
	public void EscapeAsksBeforeTheAppQuits()
	{
		World.Start(SeenToday, BonusAt(24));
		World.Run("wait 2", "escape");
		List<string> screen = World.Screen();
		Assert.Contains("label Do you want to exit?", screen);
		Assert.Contains("button Yes", screen);
		Assert.DoesNotContain("button EnterGame", screen);
		World.Run("click No");
		Assert.Contains("button EnterGame", World.Screen());
		World.Run("wait 2", "escape", "click Yes");
		// Answering Yes requests the quit and raises the saved session count from 1 to 2. The next
		// launch reads 2.
		Assert.True(EngineHost.QuitRequested);
		Assert.Equal(2f, PlayerPrefs.GetFloat("LocalAnalytics.SessionCount"));
		World.Restart();
		Assert.Equal(2, LocalAnalytics.instance.GetAppSessionCount());
	}

	[Fact]
	public void TheCachedConfigIsAppliedAtStart()
	{
		World.Start("CONFIG\ts\t{\"config\":{\"FbPhotoUpload\":\"true\",\"advertisement\":{\"Chartboost\":\"70\",\"Upsight\":\"30\","
			+ "\"mainmenu\":\"4\",\"continue\":\"3\",\"moreapps\":\"false\",\"interstitial\":{\"android\":\"5\",\"ios\":\"9\"},\"video\":{\"android\":\"7\"}}}}");
		World.Run("frames 2");
		// The log reports the weights 70 and 30, thresholds of 5 (android interstitial) and 7
		// (android video), the main-menu value 4 and the continue value 3.
		Assert.True(World.Logged("---Config = True Wt= (70 30) ,  Threshold= (5 7), MM=4 , C=3"));
		Assert.Equal(5, PlayerPrefs.GetInt("INTERSTITIAL_THRESHOLD"));
		Assert.Equal(7, PlayerPrefs.GetInt("VIDEO_THRESHOLD"));
		Assert.False(Constants.Config.MORE_APPS);
		Assert.True(World.Logged("----Cannot download"));

		// Text that is not JSON, or JSON without "config", leaves the defaults in place. MAIN_MENU
		// stays 2, no threshold is stored, and the cached string is kept as it was.
		foreach (string other in new string[] { "not json", "{\"data\":[]}" })
		{
			World.Start("CONFIG\ts\t" + other);
			World.Run("frames 2");
			Assert.False(World.Logged("---Config"));
			Assert.False(PlayerPrefs.HasKey("INTERSTITIAL_THRESHOLD"));
			Assert.Equal(2, Constants.Config.MAIN_MENU);
			Assert.Equal(other, PlayerPrefs.GetString("CONFIG"));
		}
	}

	[Fact]
	public void PauseSavesTheSessionAndResumeRestartsItsClock()
	{
		World.Start();
		World.Run("wait 7", "pause");
		Assert.Equal(1f, PlayerPrefs.GetFloat("LocalAnalytics.SessionCount"));
		// 7 s of play is 7/60 ≈ 0.12 minutes, compared to 2 decimals.
		Assert.Equal(7 / 60f, PlayerPrefs.GetFloat("LocalAnalytics.TotalPlayTime"), 2);
		World.Run("wait 60", "resume", "wait 30", "quit");
		Assert.Equal(2f, PlayerPrefs.GetFloat("LocalAnalytics.SessionCount"));
		// 7 s before the pause plus 30 s after the resume gives 37 s. The 60 s spent paused is not
		// counted.
		Assert.Equal(37 / 60f, PlayerPrefs.GetFloat("LocalAnalytics.TotalPlayTime"), 2);
	}

	static List<UM_NotificationController.Notification> Notifications()
	{
		return SA_Singleton<UM_NotificationController>.instance.scheduled;
	}

	[Fact]
	public void EachStartSchedulesFourNotifications()
	{
		World.Start();
		World.Run("frames 1");
		Assert.True(World.Logged("Notifications: all cancelled"));
		List<UM_NotificationController.Notification> n = Notifications();
		Assert.Equal(4, n.Count);
		int[] days = { 1, 2, 3, 6 };
		string[][] texts = { TextStrings.LocalNotifications.Bonus, TextStrings.LocalNotifications.RaceOn,
			TextStrings.LocalNotifications.MissYou, TextStrings.LocalNotifications.MissYou };
		for (int i = 0; i < 4; i++)
		{
			// Day 6 expects 518400 s. The 5 s margin allows for time passing between scheduling
			// and the check.
			Assert.InRange(n[i].seconds, days[i] * 86400 - 5, days[i] * 86400);
			Assert.Contains(n[i].message, texts[i]);
			Assert.Equal(TextStrings.GameNameText, n[i].title);
		}

		// With the bonus due in 2 h, the first notification moves to 7200 s, and four are still
		// scheduled.
		World.Start(SeenToday, BonusAt(2));
		World.Run("frames 1");
		Assert.InRange(Notifications()[0].seconds, 7200 - 5, 7200);
		Assert.Equal(4, Notifications().Count);
	}

	[Fact]
	public void TheFooterShowsADownloadedEntryAndOpensItsLink()
	{
		World.Start(SeenToday, BonusAt(24));
		World.Run("wait 3", "tap 288 20");
		Assert.Contains("text FooterText: www.studio.example", World.Screen());
		Assert.False(World.Logged("OpenURL"));

		// 81 characters in total. Only the first 73 are expected on screen.
		string text = new string('a', 40) + " " + new string('b', 40);
		IDownload footer = UnityEngine.Object.FindObjectOfType<Footer>();
		footer.TextDownloaded("{\"data\":[{\"text\":\"" + text + "\",\"link\":\"https://shop.example/app\"}]}");
		World.Run("frames 1");
		// The downloaded entry does not show after one frame, only after a further 5 s.
		Assert.DoesNotContain("text FooterText: " + text.Substring(0, 73), World.Screen());
		World.Run("wait 5");
		Assert.Contains("text FooterText: " + text.Substring(0, 73), World.Screen());
		// A tap away from the footer opens nothing. A tap on the footer at 288,20 opens the
		// downloaded link.
		World.Run("tap 288 500");
		Assert.False(World.Logged("OpenURL"));
		World.Run("tap 288 20");
		Assert.True(World.Logged("OpenURL https://shop.example/app"));
	}

	static bool TipShown()
	{
		// The tip is recognised as a label containing "in Setting".
		return World.Screen().Exists(l => l.StartsWith("label ") && l.Contains("in Setting"));
	}

	static bool TipWith(params string[] prefs)
	{
		World.Start(prefs);
		World.Run("wait 0.5");
		return TipShown();
	}

	[Fact]
	public void TheChangeSpeedTipShowsOnTheMenuWhenTipManagerAllows()
	{
		// The tip needs NumTimes 2 and SessionCount 3. CHANGE_SPEED 4 still allows it and 5 does
		// not, and NumTimes 3 or 0, SessionCount 7 or SETTING_HSPEED 1 each suppress it.
		string played2 = "LocalAnalytics.NumTimes\tf\t2", sessions3 = "LocalAnalytics.SessionCount\tf\t3", bonus = BonusAt(24);
		Assert.True(TipWith(played2, sessions3, bonus));
		// Showing the tip raises CHANGE_SPEED from unset to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("CHANGE_SPEED"));
		World.Run("wait 8");
		Assert.True(TipShown());
		// The tip is still up at 8.5 s and gone by 10.1 s.
		World.Run("wait 1.6");
		Assert.False(TipShown());

		Assert.True(TipWith(played2, sessions3, bonus, "CHANGE_SPEED\ti\t4"));
		Assert.False(TipWith(played2, sessions3, bonus, "CHANGE_SPEED\ti\t5"));
		Assert.False(TipWith("LocalAnalytics.NumTimes\tf\t3", sessions3, bonus));
		Assert.False(TipWith("LocalAnalytics.NumTimes\tf\t0", sessions3, bonus));
		Assert.False(TipWith(played2, "LocalAnalytics.SessionCount\tf\t7", bonus));
		Assert.False(TipWith(played2, sessions3, bonus, "SETTING_HSPEED\ti\t1"));
	}
}
