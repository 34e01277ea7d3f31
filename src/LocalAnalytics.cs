/*
 * Persistent singleton that keeps counters for plays, sessions, minutes played, purchases, ad
 * views, button presses and shares. It stores them as floats in PlayerPrefs, or ObscuredPrefs for
 * events flagged secure. Each ProfilerEventFloat loads its stored value when created, changes only
 * in memory, and is written by Save. SavePrefs runs on pause, and on quit unless already paused.
 * It adds one session and the minutes since startTime, then saves every event. Resuming restarts
 * the timer. The getters read events, and the Latest ones read UniRate, returning 0 without it.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LocalAnalytics : MonoBehaviour 
{
	public enum ProfilerEventType {
		NUM_TIMES = 0,
		SESSION_COUNT,
		TOTAL_PLAY_TIME,
		ITEMS_PURCHASED,
		VIDEO_AD_VIEWED,
		BUY_ITEM_BUTTON_PRESSED,
		EVERYPLAY_VIDEO_SHARED,
	}
	const string kNumTimes = "LocalAnalytics.NumTimes";
	const string kSessionCount = "LocalAnalytics.SessionCount";
	const string kAvgSessionTime = "LocalAnalytics.AvgSessionTime";
	const string kTotalPlayTime = "LocalAnalytics.TotalPlayTime";
	const string kItemsPurchased = "LocalAnalytics.ItemsPurchased";
	const string kVideoAdViewed = "LocalAnalytics.VideoAdViewed";
	const string kBuyItemPressed = "LocalAnalytics.BuyItemPressed";
	const string kGameReplayShared = "LocalAnalytics.GameReplayShared";

	public class ProfilerEventFloat {
		public ProfilerEventType type;
		public float value;
		private string key;
		/// <summary>
		/// None of the events built in Initialize passes true, so they all use PlayerPrefs.
		/// </summary>
		private bool isSecure;

		public ProfilerEventFloat(ProfilerEventType type, string key, bool isSecure = false) {
			this.type = type;
			this.key = key;
			this.isSecure = isSecure;
			// The value starts from storage; PlayerPrefs.GetFloat returns 0 for a missing key.
			Read();
		}

		public void Increment() {
			Add (1.0f);
		}

		public void Add(int toAdd) {
			Add((float)toAdd);
		}

		public void Add(float toAdd) {
			value += toAdd;
		}

		public void Set(float newValue) {
			value = newValue;
		}

		/// <summary>
		/// Deletes the stored key, and Read then reloads the default value.
		/// </summary>
		public void Reset() {
			if(isSecure) {
				ObscuredPrefs.DeleteKey(key);
			}
			else {	
				PlayerPrefs.DeleteKey(key);
			}
			Read();
		}
		public void Read() {
			value = isSecure ? ObscuredPrefs.GetFloat(key) : PlayerPrefs.GetFloat(key);
		}

		public void Save() {
			if(isSecure) {
				ObscuredPrefs.SetFloat(key, value);
			}
			else {	
				PlayerPrefs.SetFloat(key, value);
			}
		}
	}
	public static LocalAnalytics instance;

	List<ProfilerEventFloat> profilerEvents;
	private float startTime;
	bool pauseStatus = false;

	public ProfilerEventFloat getEvent(ProfilerEventType type) {
		// Find returns null for an unregistered type; Initialize registers all seven enum values.
		return profilerEvents.Find((x) => x.type == type);
	}
	void Awake() 
	{
		// A later copy is destroyed at once, so the first instance survives scene loads alone.
		if(instance) 
		{
			GameObject.DestroyImmediate(gameObject);
		}
		else
		{
			GameObject.DontDestroyOnLoad(gameObject);
			instance = this;
			Initialize();
		}
	}
	
	void Initialize() 
	{
		profilerEvents = new List<ProfilerEventFloat>()
		{
			{ new ProfilerEventFloat(ProfilerEventType.NUM_TIMES, kNumTimes) },
			{ new ProfilerEventFloat(ProfilerEventType.SESSION_COUNT, kSessionCount) },
			{ new ProfilerEventFloat(ProfilerEventType.TOTAL_PLAY_TIME, kTotalPlayTime) },
			{ new ProfilerEventFloat(ProfilerEventType.ITEMS_PURCHASED, kItemsPurchased) },
			{ new ProfilerEventFloat(ProfilerEventType.VIDEO_AD_VIEWED, kVideoAdViewed) },
			{ new ProfilerEventFloat(ProfilerEventType.BUY_ITEM_BUTTON_PRESSED, kBuyItemPressed) },
			{ new ProfilerEventFloat(ProfilerEventType.EVERYPLAY_VIDEO_SHARED, kGameReplayShared) },		
		};
		startTime = Time.time;
	}
	
	void OnApplicationQuit() 
	{
		// A pause already saved this session, so saving again on quit would count it twice.
		if(!pauseStatus) {
			SavePrefs();
		}
	}
	
	void OnApplicationPause(bool pauseStatus) 
	{
		this.pauseStatus = pauseStatus;
		if(pauseStatus) {
			SavePrefs();
		}
		else {
			// Resuming restarts timing, so time spent paused is not added.
			startTime = Time.time;
		}
	}
	
	void SavePrefs() 
	{
		// For example, 90 seconds of play adds 1.5 minutes.
		float timeInMinutes = (Time.time - startTime) / 60f;
		getEvent(ProfilerEventType.SESSION_COUNT).Increment();
		getEvent(ProfilerEventType.TOTAL_PLAY_TIME).Add(timeInMinutes);
		profilerEvents.ForEach(x => x.Save() );
	}

	#region Convenience methods
	public float GetUsedDaysLatest() {
		if(UniRate.Instance != null) {
			return UniRate.Instance.usedDays;
		}
		return 0;
	}
	
	public int GetAppSessionCountLatest() {
		if(UniRate.Instance != null) {
			return UniRate.Instance.usesCount;
		}
		return 0;
	}

	public float GetAppSessionsPerWeekLatest() {
		if(UniRate.Instance != null) {
			return UniRate.Instance.usesPerWeek;
		}
		return 0;
	}

	public int GetAppNumTimesLevelPlayed() {
		return (int)getEvent(ProfilerEventType.NUM_TIMES).value;
	}

	public int GetAppSessionCount() {
		return (int)getEvent(ProfilerEventType.SESSION_COUNT).value;
	}

	public float GetTotalTimePlayed() {
		return getEvent(ProfilerEventType.TOTAL_PLAY_TIME).value;
	}

	public float GetAverageSessionTime() {
		// Total minutes per saved session; with zero sessions the float division gives NaN or
		// infinity rather than throwing.
		return getEvent(ProfilerEventType.TOTAL_PLAY_TIME).value / getEvent(ProfilerEventType.SESSION_COUNT).value;
	}

	public int GetTotalTimeEveryplayVideoShared() {
		return (int)getEvent(ProfilerEventType.EVERYPLAY_VIDEO_SHARED).value;
	}
	
	public int GetDollarsInAppPurchase() {
		return (int)getEvent(ProfilerEventType.ITEMS_PURCHASED).value;
	}
	#endregion
}
