/*
 * Holds the game's user-facing text as public static string fields grouped in nested classes, each
 * starting with a built-in English value. Initialize first switches the localization manager to
 * the device language when that language differs from the default and is supported. It then
 * overwrites most fields with the manager's text for a key spelled as the nested class name, a dot
 * and the field name. The nested Tips and LocalNotifications classes build joined or randomly
 * picked messages from these fields, so their results are localized only for calls made after
 * Initialize.
 */
using UnityEngine;
using System;

public class TextStrings
{
	#region && NAME &&
	/// <summary>
	/// Not assigned in Initialize, so it keeps this value in every language.
	/// </summary>
	public static string GameNameText = "Save Red Car";
	#endregion

	/// <summary>
	/// Must run before any screen reads these fields; until then they hold the English values from
	/// their declarations. Every lookup goes through the manager's Instance, so the manager must be
	/// reachable when this runs, and whatever GetTextValue returns for a key replaces the default
	/// without any check.
	/// </summary>
	public static void Initialize(){
		string systemLang = LanguageManager.Instance.GetSystemLanguage();
		// Switching only when the device language is supported and is not already the default
		// avoids a needless change. A device reporting an unsupported language keeps the default,
		// and every lookup below then reads from that default.
		if(systemLang != LanguageManager.Instance.defaultLanguage &&
		   LanguageManager.Instance.IsLanguageSupported(systemLang)){
			// The change has to happen before the lookups below, or they would read text from the
			// previously active language.
			LanguageManager.Instance.ChangeLanguage(systemLang);
		}

		// Keys mirror field paths, so Tips.TrySetting1 is filled from the key "Tips.TrySetting1";
		// renaming a field means updating its key here as well.
		Tips.TrySetting1 = LanguageManager.Instance.GetTextValue ("Tips.TrySetting1");
		Tips.TrySetting1Desc = LanguageManager.Instance.GetTextValue ("Tips.TrySetting1Desc");
		Tips.TrySetting2 = LanguageManager.Instance.GetTextValue ("Tips.TrySetting2");
		Tips.TrySetting2Desc = LanguageManager.Instance.GetTextValue ("Tips.TrySetting2Desc");
		Tips.TrySetting3 = LanguageManager.Instance.GetTextValue ("Tips.TrySetting3");
		Tips.TrySetting3Desc = LanguageManager.Instance.GetTextValue ("Tips.TrySetting3Desc");
		Tips.WatchVideo1 = LanguageManager.Instance.GetTextValue ("Tips.WatchVideo1");
		Tips.WatchVideo1Desc = LanguageManager.Instance.GetTextValue ("Tips.WatchVideo1Desc");
		Tips.ShareVideo1 = LanguageManager.Instance.GetTextValue ("Tips.ShareVideo1");
		Tips.ShareVideo1Desc = LanguageManager.Instance.GetTextValue ("Tips.ShareVideo1Desc");
		Tips.Rate1 = LanguageManager.Instance.GetTextValue ("Tips.Rate1");
		Tips.Rate1Desc = LanguageManager.Instance.GetTextValue ("Tips.Rate1Desc");
		Tips.Rate2 = LanguageManager.Instance.GetTextValue ("Tips.Rate2");
		Tips.Rate2Desc = LanguageManager.Instance.GetTextValue ("Tips.Rate2Desc");
		Tips.Rate3 = LanguageManager.Instance.GetTextValue ("Tips.Rate3");
		Tips.Rate3Desc = LanguageManager.Instance.GetTextValue ("Tips.Rate3Desc");
		Tips.Rate4 = LanguageManager.Instance.GetTextValue ("Tips.Rate4");
		Tips.Rate4Desc = LanguageManager.Instance.GetTextValue ("Tips.Rate4Desc");
		// Rate5 starts as a copy of Rate3, but here it gets its own key, so after this line the
		// two can hold different text.
		Tips.Rate5 = LanguageManager.Instance.GetTextValue ("Tips.Rate5");
		Tips.Rate5Desc = LanguageManager.Instance.GetTextValue ("Tips.Rate5Desc");

		// Each group below follows the same key-equals-path pattern; a field added to a nested
		// class stays English until a matching line is added here.
		Billing.BillingNotSupported = LanguageManager.Instance.GetTextValue("Billing.BillingNotSupported");
		Billing.Coins = LanguageManager.Instance.GetTextValue("Billing.Coins");
		Billing.Inventory = LanguageManager.Instance.GetTextValue("Billing.Inventory");
		Billing.Purchased = LanguageManager.Instance.GetTextValue("Billing.Purchased");
		Billing.Using = LanguageManager.Instance.GetTextValue("Billing.Using");
		Billing.ExtralifeForever = LanguageManager.Instance.GetTextValue ("Billing.ExtralifeForever");
		Billing.AlreadyPurchased = LanguageManager.Instance.GetTextValue ("Billing.AlreadyPurchased");

		Dialogs.Never = LanguageManager.Instance.GetTextValue("Dialogs.Never");
		Dialogs.No = LanguageManager.Instance.GetTextValue("Dialogs.No");
		Dialogs.SureExit = LanguageManager.Instance.GetTextValue("Dialogs.SureExit");
		Dialogs.Yes = LanguageManager.Instance.GetTextValue("Dialogs.Yes");
		Dialogs.Dismiss = LanguageManager.Instance.GetTextValue("Dialogs.Dismiss");

		// MainMenu.LeaderboardScoreText has no line in this group, so it stays as declared.
		MainMenu.CloseButtonText = LanguageManager.Instance.GetTextValue("MainMenu.CloseButtonText");
		MainMenu.PlayerNameText = LanguageManager.Instance.GetTextValue("MainMenu.PlayerNameText");
		MainMenu.ScoreText = LanguageManager.Instance.GetTextValue("MainMenu.ScoreText");
		MainMenu.LoginFailedText = LanguageManager.Instance.GetTextValue("MainMenu.LoginFailedText");
		MainMenu.LeaderboardRankText = LanguageManager.Instance.GetTextValue("MainMenu.LeaderboardRankText");
		MainMenu.LeaderboardLoginText = LanguageManager.Instance.GetTextValue("MainMenu.LeaderboardLoginText");

		Settings.SettingText = LanguageManager.Instance.GetTextValue("Settings.SettingText");
		Settings.SpeedText = LanguageManager.Instance.GetTextValue("Settings.SpeedText");
		Settings.SlowText = LanguageManager.Instance.GetTextValue("Settings.SlowText");
		Settings.FastText = LanguageManager.Instance.GetTextValue("Settings.FastText");
		Settings.MusicText = LanguageManager.Instance.GetTextValue("Settings.MusicText");
		Settings.RecordingText = LanguageManager.Instance.GetTextValue("Settings.RecordingText");
		Settings.LightText = LanguageManager.Instance.GetTextValue("Settings.LightText");
		Settings.DragText = LanguageManager.Instance.GetTextValue("Settings.DragText");
		Settings.OnText = LanguageManager.Instance.GetTextValue("Settings.OnText");
		Settings.OffText = LanguageManager.Instance.GetTextValue("Settings.OffText");

		GameOver.NewHighScoreText = LanguageManager.Instance.GetTextValue("GameOver.NewHighScoreText");

		Facebook.PostDescription = LanguageManager.Instance.GetTextValue("Facebook.PostDescription");
		Facebook.PostTitleLoser = LanguageManager.Instance.GetTextValue("Facebook.PostTitleLoser");
		Facebook.PostTitleRunner = LanguageManager.Instance.GetTextValue("Facebook.PostTitleRunner");
		Facebook.PostTitleWinner = LanguageManager.Instance.GetTextValue("Facebook.PostTitleWinner");
		Facebook.PostActionLove = LanguageManager.Instance.GetTextValue("Facebook.PostActionLove");
		Facebook.EveryplayPostTitle = LanguageManager.Instance.GetTextValue("Facebook.EveryplayPostTitle");

		Toast.VideoPosted = LanguageManager.Instance.GetTextValue("Toast.VideoPosted");
		Toast.PhotoPosted = LanguageManager.Instance.GetTextValue("Toast.PhotoPosted");
		Toast.AllPermission = LanguageManager.Instance.GetTextValue("Toast.AllPermission");

		// Every title in Achievements is loaded together with its matching Description field, plus
		// the two shared labels first.
		Achievements.AchievementsText = LanguageManager.Instance.GetTextValue("Achievements.AchievementsText");
		Achievements.OfText = LanguageManager.Instance.GetTextValue("Achievements.OfText");
		Achievements.Hunter = LanguageManager.Instance.GetTextValue("Achievements.Hunter");
		Achievements.HunterDescription = LanguageManager.Instance.GetTextValue("Achievements.HunterDescription");
		Achievements.Assassin = LanguageManager.Instance.GetTextValue("Achievements.Assassin");
		Achievements.AssassinDescription = LanguageManager.Instance.GetTextValue("Achievements.AssassinDescription");
		Achievements.Slayer = LanguageManager.Instance.GetTextValue("Achievements.Slayer");
		Achievements.SlayerDescription = LanguageManager.Instance.GetTextValue("Achievements.SlayerDescription");
		Achievements.Massacrer = LanguageManager.Instance.GetTextValue("Achievements.Massacrer");
		Achievements.MassacrerDescription = LanguageManager.Instance.GetTextValue("Achievements.MassacrerDescription");
		Achievements.Shooter = LanguageManager.Instance.GetTextValue("Achievements.Shooter");
		Achievements.ShooterDescription = LanguageManager.Instance.GetTextValue("Achievements.ShooterDescription");
		Achievements.KillingSpree = LanguageManager.Instance.GetTextValue("Achievements.KillingSpree");
		Achievements.KillingSpreeDescription = LanguageManager.Instance.GetTextValue("Achievements.KillingSpreeDescription");
		Achievements.Rampage = LanguageManager.Instance.GetTextValue("Achievements.Rampage");
		Achievements.RampageDescription = LanguageManager.Instance.GetTextValue("Achievements.RampageDescription");
		Achievements.Godlike = LanguageManager.Instance.GetTextValue("Achievements.Godlike");
		Achievements.GodlikeDescription = LanguageManager.Instance.GetTextValue("Achievements.GodlikeDescription");
		Achievements.Survivor = LanguageManager.Instance.GetTextValue("Achievements.Survivor");
		Achievements.SurvivorDescription = LanguageManager.Instance.GetTextValue("Achievements.SurvivorDescription");
		Achievements.Unbeatable = LanguageManager.Instance.GetTextValue("Achievements.Unbeatable");
		Achievements.UnbeatableDescription = LanguageManager.Instance.GetTextValue("Achievements.UnbeatableDescription");
		Achievements.Invulnerable = LanguageManager.Instance.GetTextValue("Achievements.Invulnerable");
		Achievements.InvulnerableDescription = LanguageManager.Instance.GetTextValue("Achievements.InvulnerableDescription");
		Achievements.Immortal = LanguageManager.Instance.GetTextValue("Achievements.Immortal");
		Achievements.ImmortalDescription = LanguageManager.Instance.GetTextValue("Achievements.ImmortalDescription");
		Achievements.Invincible = LanguageManager.Instance.GetTextValue("Achievements.Invincible");
		Achievements.InvincibleDescription = LanguageManager.Instance.GetTextValue("Achievements.InvincibleDescription");
	
		// All four HelpPlane texts are reloaded; none of them is left at its English default.
		HelpPlane.MoveTilt = LanguageManager.Instance.GetTextValue("HelpPlane.MoveTilt");
		HelpPlane.MoveDrag = LanguageManager.Instance.GetTextValue("HelpPlane.MoveDrag");
		HelpPlane.SwitchToDrag = LanguageManager.Instance.GetTextValue("HelpPlane.SwitchToDrag");
		HelpPlane.SwitchToTilt = LanguageManager.Instance.GetTextValue("HelpPlane.SwitchToTilt");

		// The arrays are filled by fixed index, so they must keep at least four, three and four
		// elements respectively. Keys count from 1 while indices start at 0, so key
		// "LocalNotifications.Bonus.1" fills Bonus[0]. A new array entry needs both a slot in the
		// declaration and a line here, or it stays English.
		LocalNotifications.Bonus[0] = LanguageManager.Instance.GetTextValue("LocalNotifications.Bonus.1");
		LocalNotifications.Bonus[1] = LanguageManager.Instance.GetTextValue("LocalNotifications.Bonus.2");
		LocalNotifications.Bonus[2] = LanguageManager.Instance.GetTextValue("LocalNotifications.Bonus.3");
		LocalNotifications.Bonus[3] = LanguageManager.Instance.GetTextValue("LocalNotifications.Bonus.4");
		LocalNotifications.RaceOn[0] = LanguageManager.Instance.GetTextValue("LocalNotifications.RaceOn.1");
		LocalNotifications.RaceOn[1] = LanguageManager.Instance.GetTextValue("LocalNotifications.RaceOn.2");
		LocalNotifications.RaceOn[2] = LanguageManager.Instance.GetTextValue("LocalNotifications.RaceOn.3");
		LocalNotifications.MissYou[0] = LanguageManager.Instance.GetTextValue("LocalNotifications.MissYou.1");
		LocalNotifications.MissYou[1] = LanguageManager.Instance.GetTextValue("LocalNotifications.MissYou.2");
		LocalNotifications.MissYou[2] = LanguageManager.Instance.GetTextValue("LocalNotifications.MissYou.3");
		LocalNotifications.MissYou[3] = LanguageManager.Instance.GetTextValue("LocalNotifications.MissYou.4");
	}

	/// <summary>
	/// Message pools from which each getter below picks one entry at random on every call.
	/// </summary>
	public class LocalNotifications{
		/// <summary>
		/// Four entries, matching the indices 0 to 3 that Initialize writes.
		/// </summary>
		public static string[] Bonus = new string[]{"Congratulations, Race and claim your reward", "Woooh, Bonus coins are waiting", "Your gift is waiting. Race to grab it !!!", "Bonus coins are ready for you !!!" };
		/// <summary>
		/// Three entries, matching the indices 0 to 2 that Initialize writes.
		/// </summary>
		public static string[] RaceOn = new string[]{"The race is on, come rule the road", "Put your seat belt on, you will remember the ride", "Your friends are racing, come knock them down" };
		/// <summary>
		/// Four entries, matching the indices 0 to 3 that Initialize writes.
		/// </summary>
		public static string[] MissYou = new string[]{"Your red car is missing you, come back super racer", "You are the best racer, come back to us", "Your red car is feeling lonely without you", "Show your red car some love, come back" };
	
		public static string GetBonus(){
			// Unity's integer Random.Range excludes its upper bound, so Range(0, 4) yields 0 to 3
			// and every entry is reachable. An empty array would make Range return 0 and the
			// indexing fail, so each pool must stay non-empty.
			return Bonus[UnityEngine.Random.Range(0, Bonus.Length)];
		}

		public static string GetMissYou(){
			// Same random pick as GetBonus, over the four MissYou entries.
			return MissYou[UnityEngine.Random.Range(0, MissYou.Length)];
		}
		
		public static string GetRaceOn(){
			// Same random pick as GetBonus, over the three RaceOn entries.
			return RaceOn[UnityEngine.Random.Range(0, RaceOn.Length)];
		}
	}

	/// <summary>
	/// Each tip is a title and a description joined by NEWLINE into one string, with the pair
	/// chosen either by the caller's index or at random.
	/// </summary>
	public class Tips{
		/// <summary>
		/// A space, two line breaks and another space, which place the description two lines below
		/// the title.
		/// </summary>
		private const string NEWLINE = " \n\n ";

		#region 	TRY SETTING
		public static string TrySetting1 = "Tilting too Slow?";
		public static string TrySetting1Desc = "Consider changing speed in Setting";
		
		public static string TrySetting2 = "Tilt Vs Drag";
		public static string TrySetting2Desc = "Consider changing play mode in Setting";
		
		public static string TrySetting3 = " Turn off head lights?";
		public static string TrySetting3Desc = "Consider changing light mode in Setting";
		#endregion

		#region WATCH VIDEO
		public static string WatchVideo1 = "Well played";
		public static string WatchVideo1Desc = "Watch your gameplay tape recording";
		#endregion
		
		#region SHARE VIDEO
		public static string ShareVideo1 = "Nice run";
		public static string ShareVideo1Desc = "Share your gameplay tape recording";
		#endregion

		#region RATE ME
		public static string Rate1 = "Please rate us";
		public static string Rate1Desc = " Good karma gauranteed";
		
		public static string Rate2 = "Rate Rate Rate";
		public static string Rate2Desc = "Good luck gauranteed";
		
		public static string Rate3 = "Rate Save Red Car";
		public static string Rate3Desc = "We would love to have 5 stars from you";
		
		public static string Rate4 = "Rate us";
		public static string Rate4Desc = "Shine brighter and higher";
		
		/// <summary>
		/// Static initializers run in textual order and Rate3 is declared above, so Rate5 starts
		/// with the same text as Rate3.
		/// </summary>
		public static string Rate5 = Rate3;
		public static string Rate5Desc = "It will not take more than a minute";
		#endregion

		public static string TrySetting(){
			// With drag mode on, the lower bound is 2, so Range(2, 4) gives 2 or 3 and the tip
			// about tilting speed never comes up. With drag mode off, Range(1, 4) gives 1, 2 or 3.
			return TrySetting(UnityEngine.Random.Range (ApplicationData.instance.userSetting.useDrag ? 2 : 1, 4));
		}

		public static string RateMe(){
			// Range(1, 6) excludes 6, so each of the five rate messages can come out.
			return RateMe(UnityEngine.Random.Range(1, 6));
		}

		public static string WatchVideo(){
			// Only one watch-video message exists, so this returns the same text on each call.
			return WatchVideo1 + NEWLINE + WatchVideo1Desc;
		}
		public static string ShareVideo(){
			// Only one share-video message exists, so this returns the same text on each call.
			return ShareVideo1 + NEWLINE + ShareVideo1Desc;
		}
		/// <summary>
		/// Indices outside 1 to 3 fall back to the second pair, so TrySetting(0) gives the same
		/// text as TrySetting(2).
		/// </summary>
		public static string TrySetting(int index){
			switch(index){
			case 1: return TrySetting1 + NEWLINE + TrySetting1Desc;
			case 2: return TrySetting2 + NEWLINE + TrySetting2Desc;
			case 3: return TrySetting3 + NEWLINE + TrySetting3Desc;
			default:
				return TrySetting2 + NEWLINE + TrySetting2Desc;
			}
		}

		/// <summary>
		/// Indices outside 1 to 5 return the fifth pair, the same as index 5.
		/// </summary>
		public static string RateMe(int index){
			switch(index){
			case 1: return Rate1 + NEWLINE + Rate1Desc;
			case 2: return Rate2 + NEWLINE + Rate2Desc;
			case 3: return Rate3 + NEWLINE + Rate3Desc;
			case 4: return Rate4 + NEWLINE + Rate4Desc;
			case 5: return Rate5 + NEWLINE + Rate5Desc;
			default:
				return Rate5 + NEWLINE + Rate5Desc;
			}
		}
	}

	/// <summary>
	/// All seven billing texts are reloaded in Initialize.
	/// </summary>
	public class Billing{
		public static string BillingNotSupported = "Please enable In App Purchase";
		public static string Coins = "Coins";
		public static string Purchased = "Purchased";
		public static string Inventory = "Inventory";		
		public static string Using = "Using";

		public static string ExtralifeForever = "Extra Life Forever";
		public static string AlreadyPurchased = "Already purchased";
	}

	/// <summary>
	/// All five dialog texts are reloaded in Initialize.
	/// </summary>
	public class Dialogs{
		public static string Dismiss = "Dismiss";
		public static string Yes = "Yes";
		public static string No = "No";
		public static string Never = "Never";
		public static string SureExit = "Do you want to exit?";
	}

	public class MainMenu{
		public static string CloseButtonText = "Close";
		public static string PlayerNameText = "Guest";
		/// <summary>
		/// Ends in a space, so text appended after it is already separated from the label.
		/// </summary>
		public static string ScoreText = "Score: ";
		public static string LoginFailedText = "Login failed..";
		public static string LeaderboardRankText = "Rank#";
		public static string LeaderboardLoginText = "Facebook connect to see friends";
		/// <summary>
		/// Starts empty and has no key in Initialize, so it stays empty unless other code assigns
		/// it.
		/// </summary>
		public static string LeaderboardScoreText = string.Empty;
	}

	/// <summary>
	/// None of these fields is looked up in Initialize, so they are identical in every language.
	/// </summary>
	public class DummyNames{
		public static string Female1 = "Kate";
		public static string Female2 = "Britney";
		public static string Female3 = "Penelope";

		public static string Male1 = "Tom";
		public static string Male2 = "Jack";
		public static string Male3 = "William";
	}

	/// <summary>
	/// All ten labels here are reloaded in Initialize.
	/// </summary>
	public class Settings{
		public static string SettingText = "Settings";

		public static string SpeedText = "Speed";
		public static string SlowText = "Slow";
		public static string FastText = "Fast";

		public static string MusicText = "Music";

		public static string RecordingText = "Recording";

		public static string LightText = "Light";

		public static string DragText = "Drag";
		public static string OnText = "On";
		public static string OffText = "Off";
	}

	/// <summary>
	/// Its single field is reloaded in Initialize.
	/// </summary>
	public class GameOver{
		public static string NewHighScoreText = "High Score";
	}

	/// <summary>
	/// All six texts are reloaded in Initialize, each under its own key.
	/// </summary>
	public class Facebook{
		public static string PostDescription = "Join me in this racing adventure. Let's team up and save the red car.";

		public static string PostTitleLoser = "I am racting at 995 mph. Come and join the fun.";
		public static string PostTitleRunner = "I am racing for the crown. Save it if you can?";
		public static string PostTitleWinner = "I am the Racer. Dare you touch my crown?";

		public static string PostActionLove = "Love";

		public static string EveryplayPostTitle = "Checkout my racing video in Save Red Car !!!";
	}

	/// <summary>
	/// All three toast texts are reloaded in Initialize.
	/// </summary>
	public class Toast{
		public static string VideoPosted = "Video Uploaded";
		public static string PhotoPosted = "Photo Posted";
		public static string AllPermission = "Please provide all facebook permissions";
	}

	public class Achievements{
		public static string AchievementsText = "Achievements";
		/// <summary>
		/// Has a space on each side, so it can sit between two values without added spacing.
		/// </summary>
		public static string OfText = " of ";

		public static string Hunter = "Hunter";
		public static string HunterDescription = "Bump a car";

		public static string Assassin = "Assassin";
		public static string AssassinDescription = "Bump 10 cars";

		public static string Slayer = "Slayer";
		public static string SlayerDescription = "Bump 25 cars";

		public static string Massacrer = "Massacrer";
		public static string MassacrerDescription = "Bump 500 cars";
	

		public static string Shooter = "Shooter";
		public static string ShooterDescription = "Scored 100 points";

		public static string KillingSpree = "Killing Spree";
		public static string KillingSpreeDescription = "Scored 1000 points";

		public static string Rampage = "Rampage";
		public static string RampageDescription = "Scored 3000 points";

		public static string Godlike = "Godlike";
		public static string GodlikeDescription = "Scored 10,000 points";


		public static string Survivor = "Survivor";
		public static string SurvivorDescription = "Survived 15 seconds";

		public static string Unbeatable = "Unbeatable";
		public static string UnbeatableDescription = "Survived 1 minute";

		public static string Invulnerable = "Invulnerable";
		public static string InvulnerableDescription = "Survived 3 minutes";

		public static string Immortal = "Immortal";
		public static string ImmortalDescription = "Survived 10 minutes";

		public static string Invincible = "Invincible";
		public static string InvincibleDescription = "Survived an hour";
	}

	/// <summary>
	/// The two SwitchTo texts end with the word "in" and no punctuation, so they read as the
	/// opening of a longer line.
	/// </summary>
	public class HelpPlane{
		public static string MoveTilt = "Tilt mobile to move";
		public static string MoveDrag = "Drag car to move";
		public static string SwitchToDrag = "You can switch to Drag mode in";
		public static string SwitchToTilt = "You can switch to Tilt mode in";
	}
}
