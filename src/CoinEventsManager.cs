using System;
using System.Globalization;
using UnityEngine;

// The coin bonuses the player can earn, and the prices of the things bought with coins step by step.
public static class CoinEventsManager {
	public enum BonusEvents { None, StartBonus, FbLogin, FbShare, FbInvite, EveryplayShare }
	public enum IncBuyEvents { None, Continue }

	// How often a bonus can be earned.
	public enum Repeat { Always, Once, Daily }

	// The next time the start bonus is due; LocalNotifications fires the bonus reminder then.
	public const string START_BONUS_TIME_KEY = "START_BONUS_TIME_KEY";
	// The other bonuses keep the time they were last earned under this prefix and their name.
	private const string BONUS_TIME_KEY = "BONUS_TIME_KEY.";

	public class BonusEvent {
		public int numCoins;
		public Repeat repeat;

		public BonusEvent(int numCoins, Repeat repeat) {
			this.numCoins = numCoins;
			this.repeat = repeat;
		}
	}

	public class IncBuyEvent {
		public int[] coins;

		public IncBuyEvent(int[] coins) {
			this.coins = coins;
		}

		// The price of the step counter (from 0); past the end the last price stays.
		public int getCoins(int counter) {
			return coins[Math.Max(0, Math.Min(counter, coins.Length - 1))];
		}
	}

	// Indexed by BonusEvents.
	public static BonusEvent[] BonusEventInfo = new BonusEvent[] {
		new BonusEvent(0, Repeat.Always),	// None
		new BonusEvent(100, Repeat.Daily),	// StartBonus
		new BonusEvent(500, Repeat.Once),	// FbLogin
		new BonusEvent(100, Repeat.Daily),	// FbShare
		new BonusEvent(100, Repeat.Daily),	// FbInvite
		new BonusEvent(200, Repeat.Daily),	// EveryplayShare
	};

	// Indexed by IncBuyEvents.
	public static IncBuyEvent[] IncBuyEventInfo = new IncBuyEvent[] {
		new IncBuyEvent(new int[] { 0 }),				// None
		new IncBuyEvent(Constants.Coins.CONTINUE_UNIT),	// Continue
	};

	// Whether bonusEvent can be earned now.
	public static bool CheckVisibility(BonusEvents bonusEvent) {
		BonusEvent info = BonusEventInfo[(int)bonusEvent];
		if(info.repeat == Repeat.Always)
			return true;
		string key = GetKey(bonusEvent);
		if(!PlayerPrefs.HasKey(key))
			return true;
		if(info.repeat == Repeat.Once)
			return false;
		DateTime nextTime = ReadTime(key);
		if(bonusEvent != BonusEvents.StartBonus && nextTime != DateTime.MinValue)
			nextTime = nextTime.AddDays(1);
		return DateTime.UtcNow >= nextTime;
	}

	// Notes that bonusEvent was earned now.
	public static void RecordBonusEvent(BonusEvents bonusEvent) {
		if(BonusEventInfo[(int)bonusEvent].repeat == Repeat.Always)
			return;
		DateTime time = DateTime.UtcNow;
		if(bonusEvent == BonusEvents.StartBonus)
			time = time.AddDays(1);
		PlayerPrefs.SetString(GetKey(bonusEvent), time.ToString("o", CultureInfo.InvariantCulture));
	}

	private static string GetKey(BonusEvents bonusEvent) {
		return bonusEvent == BonusEvents.StartBonus ? START_BONUS_TIME_KEY : BONUS_TIME_KEY + bonusEvent;
	}

	// A time that does not parse counts as long past.
	private static DateTime ReadTime(string key) {
		DateTime time;
		if(DateTime.TryParse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time))
			return time;
		return DateTime.MinValue;
	}
}
