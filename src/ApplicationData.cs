using UnityEngine;using System.Collections.Generic;using Welrinor;using System;using SimpleJSON;using CodeStage.AntiCheat.ObscuredTypes;
public interface IDownload {
	void TextDownloaded(string text);
}

public class ApplicationData : MonoBehaviour, IDownload {

	public static ApplicationData instance = null;

	public bool IsNight = true;

	public const string LOCAL_TOPSCORE_KEY = "LOCAL_TOPSCORE_KEY";
	public const string LOCAL_NAME_KEY = "LOCAL_NAME_KEY";
	public const string LOCAL_NUM_COINS_KEY = "LOCAL_NUM_COINS_KEY";
	public const string HAS_ALL_FB_PERMISSIONS_KEY = "FB_PERMISSIONS_KEY";

	public ObscuredBool InventoryHasExtraLife = false;
	public ObscuredBool PlayerExtraLifeRemaining = true;

	public float PlayerSpeed {
		get {return 9.6f;}
	}

	public ApplicationData.GameState gameState = new GameState();
	public ApplicationData.UserSetting userSetting = new UserSetting();
	public ApplicationData.MainMenuUrlParams mainMenuUrlParams = new MainMenuUrlParams();
	public bool isPlayerStar;
	public bool isPlayerMagnet;

	[HideInInspector] public string playerName;
	[HideInInspector] public Permissions fbPermission = new Permissions(false, false, false, false);
	public ObscuredLong topScore;

	public Dictionary<string, bool> achievementStatus;
	public List<Achievement> achievements;

	public Texture2D bumpPic;
	public Texture2D bumpPicLocked;
	public Texture2D scorePic;
	public Texture2D scorePicLocked;
	public Texture2D timeSurvivalPic;
	public Texture2D timeSurvivalPicLocked;

	public const int LOADER_APP_DATA = 0;
	public const int BONUS_LEVEL = 1;
	public const int MAIN_MENU_LEVEL = 2;
	public const int GAME_LEVEL = 3;

	private const string ConfigKey = "CONFIG";

	private void Awake() {
		if (instance) {
			DestroyImmediate(this.gameObject);
		}
		else {
			DontDestroyOnLoad(this.gameObject);
			instance = this;
			SetConfig();
		}
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		
	}

	public bool canRecordVideo(){
		return Everyplay.IsSupported () && Everyplay.IsRecordingSupported () && userSetting.recordingOn;
	}

	public void StartLoading() {
		Reset();
		Application.targetFrameRate = 75;
		Everyplay.SetDisableSingleCoreDevices(true);
		SetAchievements ();
	}

	private void SetConfig() {
		if (PlayerPrefs.HasKey(ConfigKey)) {
			TextDownloaded(PlayerPrefs.GetString(ConfigKey));
		}

		DownloadLib d = new DownloadLib (this, this);
		d.DownloadTextAsync ("https://cdn.game.example/ref/unity/text/config.txt?t=" + DateTime.UtcNow.ToShortDateString ());

	}

	public void TextDownloaded(string text) {
		JSONNode node = JSON.Parse (text);
		if (node == null) {
			return;
		}

		JSONNode config = node ["config"];
		if (config == null) {
			return;
		}
		PlayerPrefs.SetString (ConfigKey, text);
		if (!string.IsNullOrEmpty( config ["FbPhotoUpload"])) {			
			Constants.Config.FB_POST_PHOTO_ENABLED = config ["FbPhotoUpload"].AsBool;
		}

		JSONNode advertisementConfig = config ["advertisement"];
		if (advertisementConfig == null) {
			return;
		}

		if (!string.IsNullOrEmpty (advertisementConfig ["Chartboost"])) {
			Constants.Config.CHARTBOOST_WEIGHTAGE = advertisementConfig ["Chartboost"].AsInt;
		}
		if (!string.IsNullOrEmpty (advertisementConfig ["Upsight"])) {
			Constants.Config.UPSIGHT_WEIGHTAGE = advertisementConfig ["Upsight"].AsInt;
		}
		if (!string.IsNullOrEmpty (advertisementConfig ["mainmenu"])) {
			Constants.Config.MAIN_MENU = advertisementConfig ["mainmenu"].AsInt;
		}
		if (!string.IsNullOrEmpty (advertisementConfig ["continue"])) {
			Constants.Config.CONTINUE = advertisementConfig ["continue"].AsInt;
		}
		if (!string.IsNullOrEmpty (advertisementConfig ["moreapps"])) {
			Constants.Config.MORE_APPS = advertisementConfig ["moreapps"].AsBool;
		}
		
		JSONNode interstitialConfig = advertisementConfig ["interstitial"];
		JSONNode videoConfig = advertisementConfig ["video"];

		string platform = null;
#if UNITY_ANDROID && !UNITY_EDITOR	
		platform = "android";
#elif UNITY_IPHONE && ! UNITY_EDITOR
		platform = Constants.Keys.JsonKeys.IOS;
#endif
		if (!string.IsNullOrEmpty (interstitialConfig [platform])) {
			PlayerPrefs.SetInt("INTERSTITIAL_THRESHOLD", interstitialConfig[platform].AsInt);
		}
		if (!string.IsNullOrEmpty (videoConfig [platform])) {
			PlayerPrefs.SetInt("VIDEO_THRESHOLD", videoConfig[platform].AsInt);
		}
		Debug.Log ("---Config = " + Constants.Config.FB_POST_PHOTO_ENABLED+" Wt= (" + Constants.Config.CHARTBOOST_WEIGHTAGE + " "
		                                 + Constants.Config.UPSIGHT_WEIGHTAGE + ") "
		           + ",  Threshold= (" + PlayerPrefs.GetInt("INTERSTITIAL_THRESHOLD", -1) + " " + PlayerPrefs.GetInt("VIDEO_THRESHOLD", -1)+ "), MM="
		                                 + Constants.Config.MAIN_MENU.ToString() + " , C=" + Constants.Config.CONTINUE.ToString());
	}

	public void SetAchievements() {
		
		achievements = new List<Achievement>();
		achievements.Add(new Achievement(TextStrings.Achievements.Hunter, TextStrings.Achievements.HunterDescription, bumpPic, bumpPicLocked,
		                                 AchievementsUrl.Bump.HUNTER));
		achievements.Add(new Achievement (TextStrings.Achievements.Shooter, TextStrings.Achievements.ShooterDescription, scorePic, scorePicLocked,
		                                  AchievementsUrl.Score.SHOOTER));
		achievements.Add(new Achievement (TextStrings.Achievements.Survivor, TextStrings.Achievements.SurvivorDescription, timeSurvivalPic, timeSurvivalPicLocked,
		                                  AchievementsUrl.TimeSurvival.SURVIVOR));

		achievements.Add(new Achievement(TextStrings.Achievements.Assassin, TextStrings.Achievements.AssassinDescription, bumpPic, bumpPicLocked,
		                                 AchievementsUrl.Bump.ASSASSIN));
		achievements.Add(new Achievement (TextStrings.Achievements.KillingSpree, TextStrings.Achievements.KillingSpreeDescription, scorePic, scorePicLocked,
		                                  AchievementsUrl.Score.KILLINGSPREEE));
		achievements.Add(new Achievement (TextStrings.Achievements.Unbeatable, TextStrings.Achievements.UnbeatableDescription, timeSurvivalPic, timeSurvivalPicLocked,
		                                  AchievementsUrl.TimeSurvival.UNBEATABLE));


		achievements.Add(new Achievement(TextStrings.Achievements.Slayer, TextStrings.Achievements.SlayerDescription, bumpPic, bumpPicLocked,
		                                 AchievementsUrl.Bump.SLAYER));
		achievements.Add(new Achievement (TextStrings.Achievements.Rampage, TextStrings.Achievements.RampageDescription, scorePic, scorePicLocked,
		                                  AchievementsUrl.Score.RAMPAGE));
		achievements.Add(new Achievement (TextStrings.Achievements.Invulnerable, TextStrings.Achievements.InvulnerableDescription, timeSurvivalPic, timeSurvivalPicLocked,
		                                  AchievementsUrl.TimeSurvival.INVULNERABLE));

		achievements.Add(new Achievement(TextStrings.Achievements.Massacrer, TextStrings.Achievements.MassacrerDescription, bumpPic, bumpPicLocked,
		                                 AchievementsUrl.Bump.MASSACRER));
		achievements.Add(new Achievement (TextStrings.Achievements.Godlike, TextStrings.Achievements.GodlikeDescription, scorePic, scorePicLocked,
		                                  AchievementsUrl.Score.GODLIKE));
		achievements.Add(new Achievement (TextStrings.Achievements.Immortal, TextStrings.Achievements.ImmortalDescription, timeSurvivalPic, timeSurvivalPicLocked, AchievementsUrl.TimeSurvival.IMMORTAL));

		achievements.Add(new Achievement (TextStrings.Achievements.Invincible, TextStrings.Achievements.InvincibleDescription, timeSurvivalPic, timeSurvivalPicLocked, AchievementsUrl.TimeSurvival.INVINCIBLE));
	}

	public void Reset() {
		achievementStatus = new Dictionary<string, bool>();
		gameState = new GameState ();
	}

	public void UnlockedAchievement(string url) {
		if (url.StartsWith(AchievementsUrl.BASE_PATH)) {
			achievementStatus[url] = true;
		}
	}

	public int CountUnlockedAchievements() {
		int result = 0;
		foreach (bool status in achievementStatus.Values) {
			if (status) {
				result ++;
			}
		}
		return result;
	}

	public bool IsAchievementUnlocked(string url) {		
		if (achievementStatus.ContainsKey(url)) {
			return achievementStatus[url];
		}
		return false;
	}
	
	public class Billing {
		public static bool isBillingSupported = false;
	}
	
	public class UserSetting {
		public bool musicOn = true;
		public bool recordingOn = true;
		public bool useLight = true;
		public int hSpeedValue;
		public bool useDrag;
		public void ReadFromPrefs() {
			ApplicationData.instance.userSetting.musicOn = PlayerPrefs.GetString("SETTING_MUSIC", bool.TrueString) == bool.TrueString;
			ApplicationData.instance.userSetting.useLight = PlayerPrefs.GetString("SETTING_LIGHT", bool.TrueString) == bool.TrueString;
			ApplicationData.instance.userSetting.recordingOn = PlayerPrefs.GetString("SETTING_RECORDING", bool.TrueString) == bool.TrueString;
			ApplicationData.instance.userSetting.hSpeedValue = PlayerPrefs.GetInt("SETTING_HSPEED", 0);
			ApplicationData.instance.userSetting.useDrag = PlayerPrefs.GetString ("SETTING_DRAG", bool.FalseString) == bool.TrueString;
		}
	}
	
	// The speed setting runs from -5 to 5; userSetting.hSpeedValue holds it as an int.
	public class PlaneSpeed {
		public const int NORMAL = 0;
	}

	public class MainMenuUrlParams {
		public bool startSetting;
		public void Reset() {
			startSetting = false;
		}
	}
	
	public class GameState {
		public long score;
		public int bumpCount;
		public float timeOfPlay;
		public int numWave;
	}

	public static class AchievementsUrl {
		public const string BASE_PATH = "http://game.example/ref/facebook/achievements/";
		public static class Bump {
			private const string BASE_PATH = "http://game.example/ref/facebook/achievements/bump/";
			public const string HUNTER = BASE_PATH+"hunter.html";
			public const string ASSASSIN = BASE_PATH +"assassin.html";
			public const string SLAYER = BASE_PATH +"slayer.html";
			public const string MASSACRER = BASE_PATH+"massacrer.html";
		}
		public static class Score {
			private const string BASE_PATH = "http://game.example/ref/facebook/achievements/score/";
			public const string SHOOTER = BASE_PATH +"shooter.html";
			public const string KILLINGSPREEE = BASE_PATH +"killingspree.html";
			public const string RAMPAGE = BASE_PATH +"rampage.html";
			public const string GODLIKE = BASE_PATH +"godlike.html";
		}
		public static class TimeSurvival {
			private const string BASE_PATH = "http://game.example/ref/facebook/achievements/timesurvival/";
			public const string SURVIVOR = BASE_PATH +"survivor.html";
			public const string UNBEATABLE = BASE_PATH +"unbeatable.html";
			public const string INVULNERABLE = BASE_PATH +"invulnerable.html";
			public const string IMMORTAL = BASE_PATH +"immortal.html";
			public const string INVINCIBLE = BASE_PATH +"invincible.html";
		}
	}
}
