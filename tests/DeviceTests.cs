/*
 * Drives the running game through World's scripted commands (waits, clicks, taps, frames, tilts,
 * resizes and added objects) and checks three kinds of outcome: lines in EngineHost.Log, the lines
 * World.Screen lists, and the state of components and statics such as GUI.enabled. Count, Named
 * and Gc are shared lookups that read this state afresh at each call, and EnterRound is the common
 * path from start-up into a playable round. Most tests begin with World.Start, sometimes given
 * preference lines, and later asserts depend on the waits and tap points of the script before
 * them.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;

// F: ads, video, device and the remaining parts.
public class DeviceTests
{
	/// <summary>
	/// A start preference line in tab-separated key, type letter and value form, left open at the
	/// end; tests append the count, so Sessions + "3" starts with a session count of 3.
	/// </summary>
	const string Sessions = "LocalAnalytics.SessionCount\tf\t";
	const string Shown = "Chartboost: interstitial shown";

	/// <summary>
	/// Counts log lines that contain the text anywhere, so lines logged before the step under test
	/// count too; tests that may already have some compare against a value taken beforehand.
	/// </summary>
	static int Count(string part) { return EngineHost.Log.Count(l => l.Contains(part)); }
	/// <summary>
	/// First throws when no object has the name, so a missing object fails the test at the lookup.
	/// </summary>
	static GameObject Named(string name) { return EngineHost.Objects.First(g => g.name == name); }
	static GameController Gc() { return Object.FindObjectOfType<GameController>(); }

	// From the menu into a round: the help plane closes through its close button.
	static void EnterRound()
	{
		// The coordinates are screen pixels; GuiTextureButtonsSendTheirMessages taps the same
		// point for the help's close button.
		World.Run("wait 7", "click EnterGame", "wait 1", "tap 518 942");
	}

	[Fact]
	public void MenuInterstitialShowsAfterMainMenuSessionsWithInputOff()
	{
		World.Start(Sessions + "2");
		// With a session count of 2, nine seconds in the menu show no interstitial.
		World.Run("wait 9");
		Assert.Equal(0, Count(Shown));

		World.Start(Sessions + "3");
		// Advances one frame at a time, at most 600, and stops in the frame where the ad is first
		// logged, so the next asserts see input turned off while it is up; one more frame then
		// closes it and turns GUI and EasyTouch input back on.
		for (int i = 0; i < 600 && Count(Shown) == 0; i++) World.Run("frames 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(GUI.enabled);
		Assert.False(EasyTouch.instance.enable);
		World.Run("frames 1");
		Assert.True(World.Logged("Chartboost: interstitial closed"));
		Assert.True(GUI.enabled);
		Assert.True(EasyTouch.instance.enable);
	}

	[Fact]
	public void InterstitialsAfterDeathAndAtGameOver()
	{
		World.Start(Sessions + "3");
		EnterRound();
		// Taken after entering the round, so only interstitials shown from here on are counted.
		int before = Count(Shown);
		Gc().PlayerIsDead();
		// PlayerIsDead shows one at once, within the same call and with no frame run.
		Assert.Equal(before + 1, Count(Shown));
		World.Run("wait 2.5", "click NoThanks", "wait 2.1");
		Assert.Contains("button Menu", World.Screen());
		// 2.1 s after NoThanks the Menu button is up but no second ad has come; it has come 0.6 s
		// later, so the game-over interstitial falls between 2.1 and 2.7 s.
		Assert.Equal(before + 1, Count(Shown));
		World.Run("wait 0.6");
		Assert.Equal(before + 2, Count(Shown));
	}

	[Fact]
	public void InterstitialOrderAndSpendLimit()
	{
		World.Start();
		World.Run("wait 7");
		// After this purchase a plain ShowInterstitial refuses the user and logs why, while
		// ShowInterstitial(true) still shows one.
		World.Buy(OpenIABState.Items.COINS_100k, "04.99$");
		AdvManager.instance.ShowInterstitial();
		Assert.True(World.Logged("Cannot show to good user"));
		Assert.Equal(0, Count(Shown));
		AdvManager.instance.ShowInterstitial(true);
		Assert.Equal(1, Count(Shown));
		// The Chartboost ad is still on screen, so none is cached: the Unity Ads picture zone.
		AdvManager.instance.ShowInterstitial(true);
		Assert.True(World.Logged("Showing unity ad: " + UnityAdsState.INTERSTITIAL_ZONE));
		UnityEngine.Advertisements.Advertisement.ResetStandIn(); // no Unity Ads zone ready
		AdvManager.instance.ShowInterstitial(true);
		// With no ad of any kind available, the call logs a NoAd analytics event, and after one
		// frame GUI input is on again rather than left off.
		Assert.True(World.Logged("GA event: [Advertisement] [NoAd]"));
		World.Run("frames 1");
		Assert.True(GUI.enabled);
	}

	static GameObject AdElement(bool interstitial, bool video, bool force = false)
	{
		// Builds a bare AdVisibility on a new object and sets the three flags the tests vary.
		AdVisibility ad = new GameObject("Ad").AddComponent<AdVisibility>();
		ad.checkInterstitial = interstitial;
		ad.checkVideo = video;
		ad.forceDestroyInterstitial = force;
		return ad.gameObject;
	}

	[Fact]
	public void AdVisibilityRemovesByThresholds()
	{
		// Thresholds of 3 against a NumTimes of 2, with the same session count as the menu
		// interstitial test.
		World.Start(Sessions + "3", "LocalAnalytics.NumTimes\tf\t2", "INTERSTITIAL_THRESHOLD\ti\t3", "VIDEO_THRESHOLD\ti\t3");
		World.Run("wait 7");
		GameObject video = AdElement(false, true), inter = AdElement(true, false);
		World.Run("frames 1");
		// As in Unity, == null is true for a destroyed object; the video element is already gone
		// after one frame.
		Assert.True(video == null);
		World.Run("wait 2.9");
		Assert.True(inter != null);
		World.Run("wait 0.2");
		// The interstitial element outlives 2.9 s but is gone by 3.1 s.
		Assert.True(inter == null);
		PlayerPrefs.SetInt("INTERSTITIAL_THRESHOLD", 2);
		inter = AdElement(true, false);
		World.Run("wait 4");
		// With the threshold lowered to 2, a new interstitial element is still there after 4 s,
		// past the point where the first one went.
		Assert.True(inter != null);
		World.Buy(OpenIABState.Items.COINS_100k, "04.99$");
		inter = AdElement(true, false);
		World.Run("frames 1");
		// After the same purchase as in InterstitialOrderAndSpendLimit, the element goes within
		// one frame.
		Assert.True(inter == null);

		// A new player: no thresholds yet, the check waits 10 s.
		PlayerPrefs.DeleteKey("INTERSTITIAL_THRESHOLD");
		PlayerPrefs.DeleteKey("VIDEO_THRESHOLD");
		GameObject forced = AdElement(false, false, true);
		World.Run("wait 9.9");
		Assert.True(forced != null);
		World.Run("wait 0.2");
		// Present at 9.9 s and gone by 10.1 s.
		Assert.True(forced == null);
	}

	[Fact]
	public void ChartboostAdHidesItsObject()
	{
		World.Start();
		World.Run("wait 7", "add ChartboosAdHide");
		GameObject hide = Named("ChartboosAdHide");
		// The added object starts active and is turned off once the more-apps ad has closed.
		Assert.True(hide.activeSelf);
		World.Run("click MoreApps");
		Assert.True(World.Logged("Chartboost: more apps closed"));
		Assert.False(hide.activeSelf);
	}

	[Fact]
	public void RoundRecordsAndGameOverSharesAndPlaysTheVideo()
	{
		World.Start();
		EnterRound();
		Assert.True(Everyplay.IsRecording());
		// Recording starts with the round and shows the recording plane; Pause and Play then
		// toggle the recorder's paused state.
		Assert.True(Gc().recordingPlane.activeSelf);
		World.Run("click Pause");
		Assert.True(Everyplay.IsPaused());
		World.Run("click Play");
		Assert.False(Everyplay.IsPaused());
		Gc().PlayerIsDead();
		// NoThanks is clicked 2.5 s after death, and 4.5 s more bring up the game-over screen with
		// the video buttons and replay text.
		World.Run("wait 2.5", "click NoThanks", "wait 4.5");
		Assert.Contains("button ShareVideo", World.Screen());
		Assert.Contains("button WatchVideo", World.Screen());
		Assert.Contains(World.Screen(), l => l.StartsWith("text ReplayText: "));
		int coins = CoinManager.instance.GetCoins();
		World.Run("click ShareVideo");
		Assert.True(World.Logged("Everyplay: metadata player_name = Guest"));
		Assert.Contains("label Video Uploaded", World.Screen());
		// Sharing the video logs the player name as Guest and adds 200 coins to the count read
		// just before.
		Assert.Equal(coins + 200, CoinManager.instance.GetCoins());
		World.Run("click WatchVideo");
		Assert.True(World.Logged("Everyplay: playing the last recording"));

		// A fresh start with recording turned off in the preferences: the same round gives no
		// recording, no share button and no replay text.
		World.Start("SETTING_RECORDING\ts\tFalse");
		EnterRound();
		Gc().PlayerIsDead();
		World.Run("wait 2.5", "click NoThanks", "wait 4.5");
		Assert.False(World.Logged("Everyplay: recording started"));
		Assert.DoesNotContain("button ShareVideo", World.Screen());
		Assert.DoesNotContain(World.Screen(), l => l.StartsWith("text ReplayText: "));
	}

	[Fact]
	public void StartTurnsOnImmersiveModeAndHideSystemUISetsTheFlags()
	{
		World.Start();
		// Checked right after World.Start with no waits, so immersive mode is turned on during
		// start-up.
		Assert.True(World.Logged("ImmersiveMode: immersive mode enabled"));
		AndroidFullScreen.HideSystemUI();
		Assert.True(World.Logged("getDecorView().setSystemUiVisibility(5894)"));
	}

	[Fact]
	public void ResizeLaysOutAgain()
	{
		World.Start();
		World.Run("wait 7");
		Transform title = Named("Title").transform, pic = Named("ProfilePic").transform;
		GUIText coins = Named("CoinsText").guiText;
		// The float overload of Assert.Equal rounds both values to the given number of decimal
		// places, here 3 or 4, before comparing.
		Assert.Equal(-2.88f, title.position.x, 3);
		Assert.Equal(0.084375f, pic.localScale.y, 4);
		Assert.Equal(34, coins.fontSize);
		// After resizing to 1024 by 576 the same objects are laid out again: the title moves from
		// -2.88 to -9.102, the picture's scale changes and the coin font shrinks from 34 to 19.
		World.Run("resize 1024 576");
		Assert.Equal(-9.102f, title.position.x, 3);
		Assert.Equal(0.05625f, pic.localScale.x, 4);
		Assert.Equal(0.1f, pic.localScale.y, 4);
		Assert.Equal(19, coins.fontSize);
	}

	[Fact]
	public void GuiTextureButtonsSendTheirMessages()
	{
		// The help's setting icon (HitGuiElement) opens the menu's settings.
		World.Start();
		World.Run("wait 7", "click EnterGame", "wait 1", "tap 490 410", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("label Settings", World.Screen());

		// The help's close button (WelrinorButton) starts the round once.
		World.Run("click Close", "click EnterGame", "wait 1", "tap 518 942", "wait 1");
		// One getButtonBoundary line over both passes, together with a score of 0 on screen, means
		// the close button started the round a single time.
		Assert.Equal(1, Count("getButtonBoundary:"));
		Assert.Contains("text ScoreText: 0", World.Screen());
	}

	[Fact]
	public void WelrinorButtonWaitsDisableTime()
	{
		World.Start();
		World.Run("wait 7");
		GUITexture t = new GameObject("Board").AddComponent<GUITexture>();
		// Placed at 0.5, 0.5, the point the taps at 288 512 are expected to hit.
		t.transform.position = new Vector3(0.5f, 0.5f, 0);
		t.transform.localScale = new Vector3(0.2f, 0.1f, 1);
		WelrinorButton b = t.gameObject.AddComponent<WelrinorButton>();
		b.myGuiTexture = t;
		b.reciever = Object.FindObjectOfType<MainMenuController>().gameObject;
		b.methodName = "LeaderboardButtonPressed";
		// The second tap comes with no wait and is ignored, giving one leaderboard call; after 1 s
		// a tap goes through again, so the disable time is at most 1 s.
		World.Run("tap 288 512", "tap 288 512");
		Assert.Equal(1, Count("GameService: leaderboard"));
		World.Run("wait 1", "tap 288 512");
		Assert.Equal(2, Count("GameService: leaderboard"));
		// On unscaled time, as under the help: the wait counts while time stands still.
		Time.timeScale = 0;
		World.Run("wait 1", "tap 288 512");
		Assert.Equal(3, Count("GameService: leaderboard"));
	}

	[Fact]
	public void AKeptObjectStaysOneAndDemoRecordingStartsWhenTheRecorderIsReady()
	{
		World.Start();
		World.Run("wait 7", "add DontDestroy", "add DontDestroy", "add DemoRecording");
		// Adding DontDestroy twice still leaves a single object of that name.
		Assert.Single(EngineHost.Objects, g => g.name == "DontDestroy");
		Everyplay.Initialize();
		// DemoRecording waits for the recorder: two frames after Initialize it is recording, and
		// the level is 1.
		World.Run("frames 2");
		Assert.True(Everyplay.IsRecording());
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void RoundRunsWithItsPartsWithoutErrors()
	{
		World.Start();
		EnterRound();
		int start = EngineHost.Log.Count;
		// Sixty seconds of play tilted one way, then the other, then level; only log lines from
		// after start are searched for errors.
		World.Run("tilt 0.4 0", "wait 20", "tilt -0.4 0", "wait 20", "tilt 0 0", "wait 20");
		Assert.DoesNotContain(EngineHost.Log.Skip(start), l => l.StartsWith("error:"));
		// Either points were scored or the player died and the continue plane is up.
		Assert.True(Gc().score.GetScore() != 0 || Gc().continuePlane.activeSelf);
	}

	[Fact]
	public void DialogAndToastTests()
	{
		World.Start();
		World.Run("wait 7", "add DialogTest", "add ToastTest", "click dialog2");
		// dialog2 opens the test dialog with a No button; the toast then shows its text, and 6 s
		// later the toast is logged as completed and a tip label is on screen.
		Assert.Contains("label Show the test dialog", World.Screen());
		Assert.Contains("button No", World.Screen());
		World.Run("click No", "click toast");
		Assert.Contains("label fade me", World.Screen());
		World.Run("wait 6", "click Tip speed");
		Assert.True(World.Logged("toast is completed"));
		Assert.Contains(World.Screen(), l => l.StartsWith("label") && l.Contains("Consider changing"));
	}
}
