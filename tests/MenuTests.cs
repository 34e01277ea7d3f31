/*
 * Drives the game's menus end to end through World. Each test calls World.Start, sometimes with
 * saved preferences given as lines in the PlayerPrefs file format (key, type letter and value,
 * split by tabs), then runs scripted waits, clicks, slides and taps. Results are checked against
 * World.Screen, World.Logged and game singletons. Persistence tests run "quit", then
 * World.Restart, and read the values back after a second. Store purchases are staged with
 * OpenIAB.TestMakePurchase before the matching shop button is clicked.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using Xunit;

// D: the menu's panels, the shop and the coins.
public class MenuTests
{
	static int Coins() { return CoinManager.instance.GetCoins(); }

	[Fact]
	public void SettingsApplyAtOnceAndSaveOnlyTheChangedValues()
	{
		World.Start();
		World.Run("wait 7", "click Settings");
		List<string> s = World.Screen();
		Assert.Contains("label Settings", s);
		Assert.Contains("toggle on On", s);
		Assert.Contains("toggle off Off", s);
		Assert.Contains("slider 0", s);
		AudioSource music = Object.FindObjectOfType<ToggleAudio>().audio;
		GameObject headLight = Object.FindObjectOfType<LightManager>().headLight;
		Assert.True(music.isPlaying);
		Assert.True(headLight.activeSelf);
		// Sliding to 2.7 is expected to show label 2 and to store SETTING_HSPEED as the int 2, so
		// the value is cut to a whole number rather than rounded to 3.
		World.Run("click Music", "click Drag", "click Light", "slide 2.7");
		Assert.False(music.isPlaying);
		Assert.False(headLight.activeSelf);
		Assert.True(ApplicationData.instance.userSetting.useDrag);
		Assert.Contains("label 2", World.Screen());
		// Turning Light back on returns it to its starting value, which is why no SETTING_LIGHT
		// key may be saved; SETTING_RECORDING is never touched.
		World.Run("click Light", "click Close");
		Assert.Contains("button Settings", World.Screen());
		Assert.Equal("False", PlayerPrefs.GetString("SETTING_MUSIC"));
		Assert.Equal("True", PlayerPrefs.GetString("SETTING_DRAG"));
		Assert.Equal(2, PlayerPrefs.GetInt("SETTING_HSPEED"));
		Assert.False(PlayerPrefs.HasKey("SETTING_LIGHT"));
		Assert.False(PlayerPrefs.HasKey("SETTING_RECORDING"));

		World.Run("quit");
		World.Restart();
		World.Run("wait 1");
		Assert.False(ApplicationData.instance.userSetting.musicOn);
		Assert.True(ApplicationData.instance.userSetting.useDrag);
		Assert.Equal(2, ApplicationData.instance.userSetting.hSpeedValue);
		Assert.False(Object.FindObjectOfType<ToggleAudio>().audio.isPlaying);
	}

	[Fact]
	public void AchievementsListsTheThirteenWithTheirPictures()
	{
		// Seeds the Hunter achievement as the string "True", so one of the thirteen counts as
		// earned.
		World.Start(ApplicationData.AchievementsUrl.Bump.HUNTER + "\ts\tTrue");
		World.Run("wait 7", "click Achievements");
		List<string> s = World.Screen();
		Assert.Contains("label Achievements", s);
		Assert.Contains("label 1  of  13", s);
		Assert.Contains("box bump", s);
		Assert.Contains("label Hunter", s);
		Assert.Contains("label Bump a car", s);
		Assert.Contains("box scoreLocked", s);
		// Thirteen box lines give one picture per achievement, with bump for the earned one and
		// locked pictures such as scoreLocked for others.
		Assert.Equal(13, s.FindAll(l => l.StartsWith("box ")).Count);
		World.Run("click Close");
		Assert.Contains("button Achievements", World.Screen());
	}

	[Fact]
	public void ShopListsItemsAndOnlyAPaidPurchaseAddsCoins()
	{
		World.Start();
		World.Run("wait 7", "click Shop");
		List<string> s = World.Screen();
		Assert.Contains("label Inventory", s);
		foreach (string line in new[] { "label Extra Life Forever", "button 02.99$", "label 10K Coins", "button 00.99$",
			"label 100K Coins", "button 04.99$", "label 10M Coins", "button 099.99$" })
			Assert.Contains(line, s);
		World.Run("click 00.99$");
		Assert.True(World.Logged("Purchase failed"));
		OpenIAB.TestMakePurchase(OpenIABState.Items.COINS_10k, null, "1234.5678.9");
		World.Run("click 00.99$");
		// Coins are still the starting 100 right after the click. After one more second and a
		// click they reach 10100, the 100 plus the 10K pack, and the pack is logged as consumed.
		Assert.Equal(100, Coins());
		World.Run("wait 1", "click 00.99$");
		Assert.Equal(10100, Coins());
		Assert.True(World.Logged("OpenIAB: consumed coins.10k"));
	}

	[Fact]
	public void OnlyPurchasesWhosePayloadVerifiesAreAwarded()
	{
		World.Start();
		World.Run("wait 7", "click Shop");
		OpenIAB.TestMakePurchase(OpenIABState.Items.POWER_EXTRALIFE, null, "1234.5678.9");
		World.Run("click 02.99$");
		// The extra life is bought once for good, so clicking its button again only shows the
		// Already purchased label.
		Assert.True((bool)ApplicationData.instance.InventoryHasExtraLife);
		World.Run("wait 1", "click 02.99$");
		Assert.Contains("label Already purchased Extra Life Forever", World.Screen());

		// A purchase with the payload "forged" fails verification. It is consumed when the shop is
		// reopened and adds nothing, which leaves 100 coins.
		OpenIAB.TestMakePurchase(OpenIABState.Items.COINS_100k, "forged", "1234.5678.9");
		World.Run("click 04.99$");
		Assert.True(World.Logged("Purchase is not verified"));
		World.Run("click Close", "click Shop");
		Assert.True(World.Logged("OpenIAB: consumed " + OpenIABState.Items.COINS_100k));
		Assert.Equal(100, Coins());
	}

	[Fact]
	public void CoinCountersShowCoinsBonusesAndTheNextContinuePrice()
	{
		World.Start();
		World.Run("wait 7");
		Assert.Contains("text CoinsText: 100", World.Screen());
		Assert.Contains("text FbLoginBonusCoins: 500", World.Screen());
		// With 100 starting coins, adding 10000 and then earning the 500 login bonus gives 10600,
		// shown as 10.6K; the bonus label then disappears.
		CoinManager.instance.Add(10000);
		World.Run("click FbLogin");
		List<string> s = World.Screen();
		Assert.Contains("text CoinsText: 10.6K", s);
		Assert.DoesNotContain("text FbLoginBonusCoins: 500", s);

		World.Run("click EnterGame", "wait 1", "tap 288 500");
		GameController gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		gc.PlayerIsDead();
		World.Run("wait 2.1");
		// The first continue costs 500, so paying it leaves 10600 - 500 = 10100. The next continue
		// is shown at 1K, twice the first.
		Assert.Contains("text ContinuePriceCoins: 500", World.Screen());
		World.Run("click Continue");
		Assert.Equal(10100, Coins());
		gc.PlayerIsDead();
		World.Run("wait 2.1");
		Assert.Contains("text ContinuePriceCoins: 1K", World.Screen());
	}

	[Fact]
	public void BonusesAreEarnedOnceOrOnceADay()
	{
		// Both bonuses are seeded as earned on a long past day. The daily FbShare bonus is offered
		// again, while FbLogin, earned only once, is not.
		World.Start("BONUS_TIME_KEY.FbShare\ts\t2000-01-01T00:00:00Z", "BONUS_TIME_KEY.FbLogin\ts\t2000-01-01T00:00:00Z");
		World.Run("wait 7");
		List<string> s = World.Screen();
		Assert.Contains("text FbShareBonusCoins: 100", s);
		Assert.DoesNotContain("text FbLoginBonusCoins: 500", s);
		CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbShare);
		CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbShare);
		CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbLogin);
		World.Run("frames 1");
		// Only the first FbShare pays, so 100 starting coins plus 100 makes 200. The second
		// FbShare on the same day and the already earned FbLogin add nothing.
		Assert.Equal(200, Coins());
		Assert.DoesNotContain("text FbShareBonusCoins: 100", World.Screen());

		World.Run("quit");
		World.Restart();
		World.Run("wait 1");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(200, Coins());
	}

	[Fact]
	public void TipsShowOnlyWithinTheirRulesAndLimits()
	{
		// Seeds a count of 4 for the ChangeSpeed and WatchVideo tips and turns recording off.
		// Starting shows the speed tip and raises its count to 5.
		World.Start("LocalAnalytics.NumTimes\tf\t2", "CHANGE_SPEED\ti\t4", "WATCH_VIDEO\ti\t4", "SETTING_RECORDING\ts\tFalse");
		World.Run("wait 7");
		Assert.True(Tip.instance.gameObject.activeSelf);
		Assert.Equal(5, PlayerPrefs.GetInt("CHANGE_SPEED"));
		// WatchVideo stays unavailable while recording is off. Switching Recording on in Settings
		// allows it, and showing it once more uses it up.
		Assert.False(TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo));
		Assert.False(TipManager.instance.CanShow(TipManager.TipTypes.ShareVideo));
		World.Run("click Settings", "click Recording", "click Close");
		Assert.True(TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo));
		TipManager.instance.Show(TipManager.TipTypes.WatchVideo);
		Assert.False(TipManager.instance.CanShow(TipManager.TipTypes.WatchVideo));

		World.Run("quit");
		World.Restart();
		World.Run("wait 1");
		Assert.False(Tip.instance.gameObject.activeSelf);
		Assert.False(TipManager.instance.CanShow(TipManager.TipTypes.ChangeSpeed));
	}

	[Fact]
	public void ToastShowsForItsLifetimeThenCompletes()
	{
		World.Start();
		World.Run("wait 7", "add ToastTest");
		// A two-second toast appears within two frames; after those two seconds it is hidden and
		// logs its completion.
		Toast.instance.Show("Hello", false, 2f);
		World.Run("frames 2");
		Assert.Contains("label Hello", World.Screen());
		World.Run("wait 2");
		Assert.False(Toast.isVisible());
		Assert.True(World.Logged("toast is completed"));
	}

	[Fact]
	public void RateButtonsShowAfterTenUsesOverThreeDaysAndOpenTheStore()
	{
		// Nine seeded uses and a first-use date long past mean this launch is the tenth use, so
		// the rate buttons show. After clicking one and restarting, they are gone.
		World.Start("UNIRATE_USES_COUNT\ti\t9", "UNIRATE_FIRST_USE_DATE\ts\t2020-01-01T00:00:00Z");
		World.Run("wait 7");
		Assert.Contains("button RateMeRight", World.Screen());
		Assert.True(PlayerPrefs.HasKey("UNIRATE_REMIND_DATE") || World.Logged("UniRate: prompt"));
		World.Run("click RateMeLeft");
		Assert.True(World.Logged("OpenURL market://"));
		World.Run("quit");
		World.Restart();
		World.Run("wait 1");
		Assert.DoesNotContain("button RateMeRight", World.Screen());
	}

	[Fact]
	public void LeaderboardShowsTheGameServiceBoard()
	{
		World.Start();
		World.Run("wait 7");
		GameService.instance.PostScore(250);
		World.Run("click Leaderboard");
		Assert.True(World.Logged("GameService: leaderboard scoreboard, best score 250"));
	}

	[Fact]
	public void MoreAppsShowsChartboostOnlyWhenConfigured()
	{
		World.Start();
		World.Run("wait 7", "click MoreApps");
		Assert.True(World.Logged("more apps shown"));
		Assert.True(World.Logged("more apps closed"));
		// Clearing the log matters because World.Logged("more apps") would otherwise match the
		// earlier shown and closed entries.
		EngineHost.Log.Clear();
		Constants.Config.MORE_APPS = false;
		World.Run("click MoreApps");
		Assert.False(World.Logged("more apps"));
	}

	[Fact]
	public void WatchVideosOpensTheFeedOnceFacebookGrantsAll()
	{
		World.Start();
		World.Run("wait 7");
		Assert.DoesNotContain("button WatchVideos", World.Screen());
		World.Run("click FbLogin", "wait 1", "click WatchVideos");
		Assert.True(World.Logged("Everyplay: showing /feed/game"));
	}
}
