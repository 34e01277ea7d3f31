using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// B: the start and the main menu.
public class StartTests
{
	[Fact]
	public void FirstStartEarnsTheStartBonusThenShowsTheMenu()
	{
		World.Start();
		Assert.Equal(0, Application.loadedLevel);
		World.Run("wait 3.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("text StartBonusCoins: 100", World.Screen());
		Assert.Equal(100, CoinManager.instance.GetCoins());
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
}
