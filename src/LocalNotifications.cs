/*
 * Reschedules the game's local reminders each time Start runs. It cancels every pending
 * notification, then books the bonus, race, miss-you and super miss-you messages for 1, 2, 3 and 6
 * days ahead. The bonus uses a stored start time instead when that parses. Each fire date is
 * passed to the controller as whole seconds from now.
 */
using UnityEngine;
using System;

public class LocalNotifications : Welrinor.WelrinorSingleton<LocalNotifications> {

	private const string ID = "ID";

	public class Config {
		public const string BONUS_ID = "Bonus";
		public const string RACE_ID = "Race";
		public const string MISS_YOU_ID = "MissYou";
		public const string SUPER_MISS_YOU_ID = "SuperMissYou";
		
		public const int BONUS_DAYS = 1;
		public const int RACE_DAYS = 2;
		public const int MISS_YOU_DAYS = 3;
		public const int SUPER_MISS_YOU_DAYS = 6;
	}

	void AddNotification(string body, DateTime fireDate, string id) {

		// The cast drops fractions of a second, so two days ahead gives about 172800, and a date
		// already past gives a negative count.
		SA_Singleton<UM_NotificationController>.instance.ScheduleLocalNotification(TextStrings.GameNameText , body,(int) fireDate.Subtract(DateTime.Now).TotalSeconds);
	}

	private DateTime GetBonusDate() {
	
		if(PlayerPrefs.HasKey("START_BONUS_TIME_KEY")) {
			DateTime date;
			string timeStr = PlayerPrefs.GetString("START_BONUS_TIME_KEY");
			if(DateTime.TryParse(timeStr, out date)) {
				// Converted to local time so that it can be measured against DateTime.Now in
				// AddNotification.
				return date.ToLocalTime();
			}
		}

		return DateTime.Now.AddDays(Config.BONUS_DAYS);
	}
	
	public void SetBonusNotification(bool on = true) {

		if(on) AddNotification( TextStrings.LocalNotifications.GetBonus() , GetBonusDate(), Config.BONUS_ID);
	}
	
	public void SetRaceNotification(bool on = true) {
		
		if(on) AddNotification(TextStrings.LocalNotifications.GetRaceOn(), DateTime.Now.AddDays(Config.RACE_DAYS), Config.RACE_ID);
	}
	
	public void SetMissYouNotification(bool on = true) {
		
		if(on) AddNotification(TextStrings.LocalNotifications.GetMissYou(), DateTime.Now.AddDays(Config.MISS_YOU_DAYS), Config.MISS_YOU_ID);
	}
	
	public void SetSuperMissYouNotification(bool on = true) {
		
		if(on) AddNotification(TextStrings.LocalNotifications.GetMissYou(), DateTime.Now.AddDays(Config.SUPER_MISS_YOU_DAYS), Config.SUPER_MISS_YOU_ID);
	}
	
	// Use this for initialization
	void Start () {

		SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications();

		SetBonusNotification (true);
		SetRaceNotification (true);
		SetMissYouNotification (true);
		SetSuperMissYouNotification (true);
	}
}
