/*
 * Drives the game with World's scripted input (waits, clicks, taps, tilts and drags) and checks
 * the result with xUnit, both on the text lines World.Screen reports and on live objects found by
 * tag or type. Small static helpers look up the controller, car, score and coins again on every
 * call, so they stay valid after Replay or Menu reloads the scene. Most tests start through Round
 * and then use Put to place prefabs on the road directly instead of waiting for the spawners.
 * Prefabs keeps the spawners' prefab lists, so Put still works after SpawnersOff has deactivated
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Url = ApplicationData.AchievementsUrl;

// C: a round in level 3.
public class GameTests
{
	static ApplicationData App() { return ApplicationData.instance; }
	/// <summary>
	/// The controller is found by tag on every call, so a test never holds a reference from a scene
	/// that has been unloaded.
	/// </summary>
	static GameController Gc() { return GameObject.FindWithTag("GameController").GetComponent<GameController>(); }
	static Transform Car() { return Gc().playerController.transform; }
	static bool CarOn() { return Car().gameObject.activeSelf; }
	static long Score() { return Gc().score.GetScore(); }
	static int Coins() { return CoinManager.instance.GetCoins(); }
	/// <summary>
	/// Contains on a list compares whole lines, so "text ScoreText: 0" does not match "text
	/// ScoreText: 160".
	/// </summary>
	static bool Has(string line) { return World.Screen().Contains(line); }
	/// <summary>
	/// Only the change in this count is meaningful, so tests read it before and after an event.
	/// </summary>
	static int Explosions() { return EngineHost.Objects.Count(o => o.name == "Explosion(Clone)"); }

	// From the menu into a round; the tap closes the help a new player sees.
	static void Round(params string[] prefs)
	{
		// Each pref is a tab-separated key, type letter and value, as in "SETTING_DRAG\ts\tTrue".
		World.Start(prefs);
		// The tap ends the help's time stop (timeScale 0 to 1), and the two frames let the round
		// start running.
		World.Run("wait 7", "click EnterGame", "tap 288 500", "frames 2");
	}

	// The spawners' prefabs, kept for when the spawners are off.
	static GameObject[] prefabs;
	static GameObject[] Prefabs()
	{
		// FindObjectOfType skips inactive objects, so once the spawners are off this is null and
		// the cached array is returned. Prefabs must run once while they are active, or prefabs
		// stays null.
		CoinSpawner coins = Object.FindObjectOfType<CoinSpawner>();
		// The cache is rebuilt on every call while the spawners exist, joining the enemy spawner's
		// list with the coin spawner's list.
		if (coins != null) prefabs = Gc().enemySpawner.GetComponent<EnemySpawner>().enemies.Concat(coins.enemies).ToArray();
		return prefabs;
	}

	// A clone of the prefab of that name, put on the road (in wave `wave`).
	static GameObject Put(string name, float x, float y, int wave = 0)
	{
		// The prefab name must match exactly; an unknown name gives Array.Find a null prefab to
		// instantiate.
		GameObject clone = (GameObject)Object.Instantiate(Array.Find(Prefabs(), p => p.name == name), new Vector3(x, y, 0), Quaternion.identity);
		// With the default wave of 0 no message is sent, and the clone keeps the prefab's own wave
		// number.
		if (wave > 0) clone.SendMessage("SetWaveNumber", wave);
		// The two frames let collisions happen, so callers can check amKilled, score or CarOn
		// right after Put returns.
		World.Run("frames 2");
		return clone;
	}

	/// <summary>
	/// The clone is placed 1.1 units above the car so that it overlaps the car and hits it straight
	/// away.
	/// </summary>
	static GameObject PutOnCar(string name) { return Put(name, Car().position.x, Car().position.y + 1.1f); }

	static void SpawnersOff()
	{
		// Fills the cache before the spawners are deactivated.
		Prefabs();
		Gc().enemySpawner.SetActive(false);
		Object.FindObjectOfType<CoinSpawner>().gameObject.SetActive(false);
	}

	static void EndRound(int score, int bumps)
	{
		Gc().AddScore(score);
		for (int i = 0; i < bumps; i++) Gc().PlayerBumped();
		Gc().PlayerIsDead();
		// The continue plane appears between 1.9 and 2.1 s after death. Clicking NoThanks moves
		// the round on to game over.
		World.Run("wait 2.1", "click NoThanks");
	}

	[Fact]
	public void EnterGameShowsTheHelpWithTimeStoppedUntilATap()
	{
		World.Start();
		World.Run("wait 7", "click EnterGame", "wait 1");
		List<string> s = World.Screen();
		Assert.Equal("screen level=3", s[0]);
		Assert.Contains("text MoveHelp: Tilt mobile to move", s);
		Assert.DoesNotContain("text ScoreText: 0", s);
		// While the help is shown the game is frozen and no score text is displayed.
		Assert.Equal(0f, Time.timeScale);
		World.Run("tap 288 500", "frames 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Has("text ScoreText: 0"));
	}

	[Fact]
	public void HelpNamesTheDragModeAndSkipsExperiencedPlayers()
	{
		World.Start("SETTING_DRAG\ts\tTrue");
		World.Run("wait 7", "click EnterGame", "frames 2");
		Assert.True(Has("text MoveHelp: " + TextStrings.HelpPlane.MoveDrag));
		Assert.True(Has("text SwitchHelp: " + TextStrings.HelpPlane.SwitchToTilt));
		// The second start mimics an experienced player (6 sessions, 11 plays and a stored top
		// score of 300), and the help is skipped with time running.
		World.Start("LocalAnalytics.SessionCount\tf\t6", "LocalAnalytics.NumTimes\tf\t11");
		ObscuredPrefs.SetLong("LOCAL_TOPSCORE_KEY", 300);
		World.Run("wait 7", "click EnterGame", "frames 2");
		Assert.False(Has("text MoveHelp: Tilt mobile to move"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TiltMovesTheCarUpToTheRoadsEdges()
	{
		Round();
		World.Run("tilt 0.5 0", "wait 0.3");
		// With the bounds at ±1.96 in x and ±4.105 in y, a 0.3 s tilt at half strength carries the
		// car all the way to the edge.
		Assert.Equal(1.96f, Car().position.x, 3);
		World.Run("tilt -0.5 0", "wait 0.3");
		Assert.Equal(-1.96f, Car().position.x, 3);
		World.Run("tilt 0 -0.5", "wait 0.3");
		Assert.Equal(-4.105f, Car().position.y, 3);
		World.Run("tilt 0 0.5", "wait 0.3");
		Assert.Equal(4.105f, Car().position.y, 3);
	}

	[Fact]
	public void DragMovesTheCarToAboveTheFinger()
	{
		Round("SETTING_DRAG\ts\tTrue");
		World.Run("drag 288 212 400 412", "wait 0.2");
		Assert.Equal(1.12f, Car().position.x, 2);
		// The car settles 1.098 above the finger's world y (-1).
		Assert.Equal(-1f + 1.098f, Car().position.y, 2);
		World.Run("drag 400 412 400 0", "wait 0.2");
		// Dragging to the screen bottom gives the lower bound plus the same offset, so the bound
		// is applied before the offset is added.
		Assert.Equal(-4.105f + 1.098f, Car().position.y, 3);
	}

	[Fact]
	public void PassedEnemiesScoreAndATruckSlidesTowardTheCar()
	{
		Round();
		World.Run("tilt -0.5 0", "wait 0.2", "tilt 0 0");
		// No enemies exist yet because the first wave starts at 2 s.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Assert.True(Put("Truck", 1.5f, -1.5f).rigidbody2D.velocity.x < 0);
		World.Run("wait 1");
		// The truck passes the car, which sits at the left edge, and scores 100.
		Assert.Equal(100, Score());
		Put("Ufo", 1.5f, -5f);
		Put("Dragon", 0.5f, -5f);
		World.Run("frames 2");
		// Both are placed below the road, so they count as passed at once, and together they add
		// 60 points.
		Assert.True(Has("text ScoreText: 160"));
	}

	[Fact]
	public void WavesGrowFromSixComeCloserThenPauseAndLaterWavesAreFaster()
	{
		Round();
		float start = Time.time;
		List<float> times = new List<float>();
		List<int> waves = new List<int>();
		HashSet<GameObject> seen = new HashSet<GameObject>();
		while (times.Count < 8)
		{
			World.Run("frames 1");
			foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
				if (!(e.GetComponent<Enemy>() is EnemyGifts) && seen.Add(e))
				{
					times.Add(Time.time - start);
					waves.Add(e.GetComponent<Enemy>().waveNumber);
				}
		}
		// From 2 s, 5 x 1.05 enemies (6) 1.5 x 0.95 s apart; the next wave 5.25 gaps and 3 s after the first, 5 % closer again.
		float[] due = { 2f, 3.425f, 4.85f, 6.275f, 7.7f, 9.125f, 12.481f, 13.835f };
		// Worked example: the first gap is 1.5 × 0.95 = 1.425 s, and the second wave's gap is
		// 1.425 × 0.95 ≈ 1.354 s (13.835 − 12.481).
		for (int i = 0; i < 8; i++) Assert.InRange(times[i], due[i] - 0.05f, due[i] + 0.05f);
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 2, 2 }, waves);
		// Placed above the road, clear of the others: +7 % speed a wave.
		Assert.InRange(Put("Ufo", 1.5f, 9f, 1).rigidbody2D.velocity.y, -6.42f * 1.031f, -6.42f * 0.969f);
		Assert.InRange(Put("Ufo", -1.5f, 9f, 10).rigidbody2D.velocity.y, -10.2f * 1.031f, -10.2f * 0.969f);
	}

	[Fact]
	public void UfoBumpCosts25AndKnocksTheCarBackUntilMinus50Kills()
	{
		Round();
		// The UFO lands on the car's starting spot, so it is killed on contact.
		Assert.True(Put("Ufo", 0, -2.5f).GetComponent<Enemy>().amKilled);
		Assert.Equal(-25, Score());
		World.Run("tilt 0.5 0", "wait 1.2"); // knocked back 1.4 s: no steering
		// During the knockback, tilting has no effect and x stays at 0.
		Assert.Equal(0f, Car().position.x, 2);
		World.Run("wait 0.3", "tilt 0 0"); // (pressed to the edge, each physics step moves the car past it)
		Assert.Equal(1.96f, Car().position.x, 3);
		int explosions = Explosions();
		PutOnCar("Ufo");
		Assert.Equal(-50, Score());
		Assert.False(CarOn());
		// The second bump brings the score to -50, which kills the car.
		Assert.Equal(explosions + 2, Explosions()); // the car's and the UFO's
		World.Run("wait 2.1", "click NoThanks");
		Assert.Equal(2, App().gameState.bumpCount);
	}

	[Fact]
	public void ThreeContinuesCost500Then1000Then2000AndTheFourthDeathEndsTheRound()
	{
		Round();
		// 3400 on top of the starting 100 coins gives 3500, which is exactly 500 + 1000 + 2000.
		CoinManager.instance.Add(3400);
		PutOnCar("Truck");
		Assert.False(CarOn());
		foreach (int price in new[] { 500, 1000, 2000 })
		{
			World.Run("wait 1.9");
			// The Continue button appears between 1.9 and 2.1 s after death.
			Assert.False(Has("button Continue"));
			World.Run("wait 0.2");
			int coins = Coins();
			World.Run("click Continue");
			Assert.Equal(coins - price, Coins());
			Assert.True(CarOn());
			// A revive clears all enemies and keeps the spawner off for at most 1.5 s.
			Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
			Assert.False(Gc().enemySpawner.activeSelf);
			World.Run("wait 1.5");
			Assert.True(Gc().enemySpawner.activeSelf);
			Gc().PlayerIsDead();
		}
		World.Run("wait 2.1");
		// After three continues, the fourth death offers none.
		Assert.False(Has("button Continue"));
		Assert.True(Gc().gameOverPlane.activeSelf);
	}

	[Fact]
	public void ContinueWithTooFewCoinsOffersThemAndTheShop()
	{
		Round();
		Gc().PlayerIsDead();
		World.Run("wait 2.1", "click Continue");
		Assert.True(Has("label 500") && Has("button Inventory"));
		// The 500-coin price is not taken from 100 coins, so the balance is unchanged.
		Assert.Equal(100, Coins());
		World.Run("click Inventory");
		Assert.True(Has("label 10K Coins"));
	}

	[Fact]
	public void AnExtraLifeRevivesTheCarOncePerRound()
	{
		World.Start();
		World.Run("wait 7");
		World.Buy(OpenIABState.Items.POWER_EXTRALIFE, "02.99$");
		World.Run("click EnterGame", "tap 288 500", "wait 2");
		PutOnCar("Truck");
		Assert.True(Has("label Using Extra Life Forever"));
		// The car is gone by 0.9 s and back by 1.1 s, with the road cleared.
		World.Run("wait 0.9");
		Assert.False(CarOn());
		World.Run("wait 0.2");
		Assert.True(CarOn());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		Gc().PlayerIsDead();
		World.Run("wait 2.1");
		// The next death in the same round gets the normal continue offer instead of a second
		// revive.
		Assert.True(Has("button Continue"));
	}

	[Fact]
	public void CoinsFallFromFiveSecondsAndOneTouchedFliesToTheCar()
	{
		Round();
		GameObject coin = PutOnCar("Coin");
		World.Run("wait 0.3");
		// Unity's == reports destroyed objects as null, but Assert.Null does not, so == is used
		// here.
		Assert.True(coin == null);
		Assert.Equal(110, Coins());
		// Together with the earlier waits this reaches about 4.9 s of play; the first falling coin
		// shows up by 5.0 s.
		World.Run("wait 4.6");
		Assert.Null(Object.FindObjectOfType<EnemyGifts>());
		World.Run("wait 0.1");
		Assert.NotNull(Object.FindObjectOfType<EnemyGifts>());
	}

	[Fact]
	public void AStarMakesTheCarInvincibleForTenSecondsThenAMagnetPullsCoinsForTen()
	{
		Round();
		// Stops random enemies and coins from interfering with the timed checks.
		SpawnersOff();
		GameObject star = Car().GetComponent<LightManager>().starObj;
		PutOnCar("StarGift");
		while (!App().isPlayerStar) World.Run("frames 1");
		float start = Time.time;
		// While the star is active a truck hit kills the truck, leaves the car alive and scores
		// 100.
		Assert.True(PutOnCar("Truck").GetComponent<Enemy>().amKilled);
		Assert.True(CarOn());
		Assert.Equal(100, Score());
		World.Run("tilt 0.5 0", "wait 0.25"); // knocked back 0.3 s
		Assert.Equal(0f, Car().position.x, 1);
		World.Run("wait 0.1", "tilt 0 0");
		Assert.Equal(1.96f, Car().position.x, 3);
		bool blinked = false;
		for (float t = 0; t < 10.1f; t = Time.time - start)
		{
			World.Run("frames 1");
			// The star sprite stays on until 8 s and may blink after that. The flag lasts until
			// 9.95 s.
			Assert.True(star.activeSelf || t > 8f);
			Assert.True(App().isPlayerStar || t > 9.95f);
			blinked |= !star.activeSelf && t < 9.95f;
		}
		Assert.True(blinked);
		Assert.False(App().isPlayerStar || star.activeSelf);

		PutOnCar("MagnetGift");
		World.Run("wait 0.3");
		Assert.True(App().isPlayerMagnet);
		float y = Car().position.y;
		// The car is at the right edge: 5.9 and 7.6 units off; the far one comes within 7 as it falls.
		GameObject near = Put("Coin", -1.9f, y + 4.5f), far = Put("Coin", -1.9f, y + 6.5f);
		World.Run("wait 0.1");
		Assert.True(near.transform.position.x > -1.8f);
		// The far coin is still out of range after 0.1 s.
		Assert.Equal(-1.9f, far.transform.position.x, 3);
		World.Run("wait 1.4");
		// Both coins are collected: 100 + 2 × 10.
		Assert.Equal(120, Coins());
		World.Run("wait 8.5");
		Assert.False(App().isPlayerMagnet);
		Put("Coin", -1.9f, y + 4.5f);
		World.Run("wait 3");
		// Once the magnet has expired, a coin on the far side is no longer collected.
		Assert.Equal(120, Coins());
	}

	[Fact]
	public void DayAndNightFlipEveryMinuteAndTheRoadSpeedsUp()
	{
		Round();
		BackgroundManager bg = Gc().flipShader;
		bool night = App().IsNight;
		World.Run("wait 59.9");
		Assert.Equal(night, App().IsNight);
		Assert.Equal(1f, bg.animator.speed);
		World.Run("wait 0.2");
		// The flip comes between 59.9 and 60.1 s and switches the overlay, headlight and audio
		// together.
		Assert.Equal(!night, App().IsNight);
		Assert.Equal(!night, bg.nightOverlay.enabled);
		Assert.Equal(!night, bg.playerLights.headLight.activeSelf);
		Assert.Equal(!night, bg.bgAudioManager.nightAudio.isPlaying);
		Assert.Equal(night, bg.bgAudioManager.dayAudio.isPlaying);
		Assert.Equal(1.06f, bg.animator.speed, 4);
		for (int i = 0; i < 10; i++) bg.IncreaseSpeed(6f);
		// The road speed never goes above 1.5, however many times it is increased.
		Assert.Equal(1.5f, bg.animator.speed);
	}

	[Fact]
	public void PauseStopsTimeAndHidesScoreAndCoinsUntilPlay()
	{
		Round();
		World.Run("click Pause");
		List<string> s = World.Screen();
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("button Play", s);
		// While paused, the score and coin lines are hidden.
		Assert.False(s.Exists(l => l.StartsWith("text ScoreText") || l.StartsWith("text CoinsText")));
		// Facebook covers the paused game and uncovers it: still paused, with play on screen.
		((IFbUtil)Gc()).HideGame();
		((IFbUtil)Gc()).ShowGame();
		World.Run("frames 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Has("button Play"));
		World.Run("click Play");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Has("text ScoreText: 0") && Has("text CoinsText: 100"));
	}

	[Fact]
	public void GameOverPostsTheScoreUnlocksOneAchievementAndShowsThePanels()
	{
		Round();
		int plays = LocalAnalytics.instance.GetAppNumTimesLevelPlayed();
		EndRound(1500, 1);
		// The final score is posted to the "scoreboard" board, and one bump unlocks Hunter as the
		// only achievement.
		Assert.Equal(1500, SA_Singleton<UM_GameServiceManager>.instance.bestScores["scoreboard"]);
		Assert.True(App().IsAchievementUnlocked(Url.Bump.HUNTER));
		Assert.Equal(1, App().CountUnlockedAchievements());
		Assert.Equal(1500, ObscuredPrefs.GetLong("LOCAL_TOPSCORE_KEY"));
		World.Run("wait 1.9");
		// The result panels appear 1.9 to 2.1 s after NoThanks, and Replay and Menu about 2 s
		// later, with time at half speed.
		Assert.False(Has("label High Score"));
		World.Run("wait 0.2");
		List<string> s = World.Screen();
		Assert.True(new[] { "label High Score", "label 1500", "label Hunter", "label Bump a car" }.All(s.Contains));
		Assert.DoesNotContain("button Replay", s);
		World.Run("wait 2");
		Assert.True(Has("button Replay") && Has("button Menu"));
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(plays + 1, LocalAnalytics.instance.GetAppNumTimesLevelPlayed());
	}

	[Fact]
	public void ReplayStartsAFreshRoundAndMenuShowsTheNewTopScoreAndAchievements()
	{
		Round();
		EndRound(1500, 10);
		// With 10 bumps only the higher tier, Assassin, is unlocked in this round; Hunter comes in
		// the next round.
		Assert.True(App().IsAchievementUnlocked(Url.Bump.ASSASSIN));
		World.Run("wait 4.1", "click Replay", "tap 288 500", "frames 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Has("text ScoreText: 0"));
		EndRound(0, 10);
		Assert.True(App().IsAchievementUnlocked(Url.Bump.HUNTER));
		World.Run("wait 4.1", "click Menu", "wait 1");
		Assert.True(Has("text TopScoreText: 1500"));
		World.Run("click Achievements");
		// The achievements screen counts the two achievements unlocked here.
		Assert.True(Has("label 2  of  13"));
	}

	[Fact]
	public void AchievementTiersGoBumpsThenSecondsThenScoreHighestFirst()
	{
		Round();
		// Each round unlocks only the highest tier still locked: bumps first (500 gives Massacrer,
		// 30 gives Slayer), then 15 s survived, then score from the top down, and a score of 50
		// unlocks nothing.
		string[] expected = { Url.Bump.MASSACRER, Url.Bump.SLAYER, Url.TimeSurvival.SURVIVOR, Url.Score.GODLIKE, Url.Score.RAMPAGE, null };
		int[] bumps = { 500, 30, 0, 0, 0, 0 };
		for (int i = 0; i < expected.Length; i++)
		{
			if (i > 0) World.Run("wait 4.1", "click Replay", "tap 288 500", "frames 2");
			if (i == 2)
			{
				// The spawner is switched off so no enemy ends the round during the 14 s wait.
				Gc().enemySpawner.SetActive(false);
				World.Run("wait 14"); // 15 s with the 2 s before the continue plane
			}
			EndRound(i < 5 ? 20000 : 50, bumps[i]);
			Assert.True(expected[i] == null || App().IsAchievementUnlocked(expected[i]), expected[i]);
			// The count goes up by one per round until the final round, which adds nothing.
			Assert.Equal(Math.Min(i + 1, 5), App().CountUnlockedAchievements());
		}
	}

	[Fact]
	public void BackKeyReplaysFromGameOverAndLeavesTheHelpForTheMenu()
	{
		World.Start();
		World.Run("wait 7", "click EnterGame", "wait 1", "escape", "frames 2");
		// Escape during the help goes back to the menu scene with time running.
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
		World.Run("click EnterGame", "tap 288 500", "frames 2");
		EndRound(0, 0);
		World.Run("escape", "frames 2");
		// Escape at game over reloads level 3, which shows the help again.
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(Has("text MoveHelp: Tilt mobile to move"));
	}

	[Fact]
	public void EnemiesOffTheRoadAreDestroyedAndAKilledOneExplodesLater()
	{
		Round();
		GameObject gone = Put("Ufo", 1.5f, -6.5f);
		World.Run("wait 0.3");
		// A UFO below the road is destroyed within 0.3 s.
		Assert.True(gone == null);
		Put("Truck", -2f, 3f);
		GameObject ufo = Put("Ufo", -1.96f, 2.6f); // right under it: knocked off slowly, still in view
		Assert.True(ufo.GetComponent<Enemy>().amKilled);
		float angle = ufo.transform.rotation.z;
		int explosions = Explosions();
		World.Run("wait 1.3");
		Assert.NotEqual(angle, ufo.transform.rotation.z);
		Assert.True(ufo != null);
		World.Run("wait 0.2");
		Assert.True(ufo == null);
		// The knocked-off UFO spins and explodes between 1.3 and 1.5 s, adding one explosion.
		Assert.Equal(explosions + 1, Explosions());
	}
}
