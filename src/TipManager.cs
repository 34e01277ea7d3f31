/*
 * Decides whether a given kind of tip may be shown and, if so, hands its text to the Tip singleton
 * and counts the showing. A list with one entry per tip kind is built at startup and rebuilt on
 * each language change from the current TextStrings.Tips text. Each entry can carry a cap on
 * showings, a counter kept in PlayerPrefs, and a condition over play statistics.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TipManager : MonoBehaviour {

	public static TipManager instance;

	public enum TipTypes{
		ChangeSpeed,
		WatchVideo,
		ShareVideo,
		RateMe,
	}

	class Tips{
		public TipTypes tipType;
		public int counter;
		public string value;
		public string countPrefKey;

		int maxCount;
		Func<bool> Validate;

		/// <summary>
		/// With a key, the stored count is loaded, and PlayerPrefs returns 0 when the key is
		/// absent. Without a key, the counter starts at 0 in memory and starts over whenever the
		/// list is rebuilt.
		/// </summary>
		public Tips(TipTypes tipType, string value, string countPrefKey = null, int maxCount = int.MaxValue, Func<bool> Validate = null){
			this.tipType = tipType;
			this.value = value;
			
			if(!string.IsNullOrEmpty(countPrefKey)){
				this.countPrefKey = countPrefKey;
				counter = PlayerPrefs.GetInt(countPrefKey);
			}
			
			this.maxCount = maxCount;
			this.Validate = Validate;
		}

		public void IncrementCounter(){
			counter++;
			if(!string.IsNullOrEmpty(countPrefKey)){
				PlayerPrefs.SetInt(countPrefKey, counter);
			}
		}

		public bool CanShow(){
			// The cap is checked before the condition, so a tip shown 5 times with a cap of 5 is
			// refused without running Validate.
			if(counter >= maxCount){
				return false;
			}
			else if(Validate != null){
				return Validate();
			}
			else{
				return true;
			}
		}
	}

	List<Tips> tipsList;

	void Awake(){
		if(instance){
			DestroyImmediate(this.gameObject);
		}
		else{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
			// Builds the list at once, so Show and CanShow work before Start subscribes to
			// language changes.
			HandleOnChangeLanguage(null);
		}
	}

	void Start(){
		if(LanguageManager.HasInstance){
			LanguageManager.Instance.OnChangeLanguage += HandleOnChangeLanguage;
		}
	}
	
	void OnDestroy(){
		if(LanguageManager.HasInstance){
			LanguageManager.Instance.OnChangeLanguage -= HandleOnChangeLanguage;
		}
	}
	
	void HandleOnChangeLanguage (LanguageManager thisLanguage){
		tipsList = new List<Tips>();
		// With 4 levels played, 3 sessions, a top score of 300 and normal speed, this condition
		// holds; with 3 levels played it fails because the count is odd. The random TrySetting and
		// RateMe picks happen here, so the chosen text stays fixed until the next rebuild.
		tipsList.Add(new Tips(TipTypes.ChangeSpeed, TextStrings.Tips.TrySetting(), "CHANGE_SPEED", 5, 
		                      () => LocalAnalytics.instance.GetAppNumTimesLevelPlayed() >= 2 &&
		                      	LocalAnalytics.instance.GetAppSessionCount() <= 6
		                      && LocalAnalytics.instance.GetAppNumTimesLevelPlayed() %2 == 0
		                      && ApplicationData.instance.topScore < 500
		                      && ApplicationData.instance.userSetting.hSpeedValue == ApplicationData.PlaneSpeed.NORMAL
		                      ));

		tipsList.Add(new Tips(TipTypes.WatchVideo, TextStrings.Tips.WatchVideo(), "WATCH_VIDEO", 5, 
		                      () => ApplicationData.instance.canRecordVideo()
		                      && LocalAnalytics.instance.GetAppNumTimesLevelPlayed() >= 1
		                      && LocalAnalytics.instance.GetAppSessionCount() <= 8 
		                      &&
		                      LocalAnalytics.instance.GetTotalTimeEveryplayVideoShared() <= 2
		                      ));
		
		tipsList.Add(new Tips(TipTypes.ShareVideo, TextStrings.Tips.ShareVideo(), "SHARE_VIDEO", 3, 
		                      () => ApplicationData.instance.canRecordVideo()
		                      && LocalAnalytics.instance.GetAppNumTimesLevelPlayed() >= 5
		                      && LocalAnalytics.instance.GetAppSessionCount() <= 15
		                      &&
		                      LocalAnalytics.instance.GetTotalTimeEveryplayVideoShared() <= 2
		                      ));

		// It has no key and no condition, so only the int.MaxValue cap limits it.
		tipsList.Add(new Tips(TipTypes.RateMe, TextStrings.Tips.RateMe()));
	}

	Tips getTip(TipTypes tipType){
		foreach(var tip in tipsList){
			if(tip.tipType == tipType){
				return tip;
			}
		}
		
		// Every TipTypes value is added in the rebuild, so this null is reached only if a type is
		// left out; CanShow and Show would then dereference it.
		return null;
	}

	private void ShowTipAndIncrement(Tips tip, GameObject associatedLife = null, Texture2D messageIcon = null, EasyButton easyButton = null, float lifetime = Tip.DEFAULT_TIP_LIFE){
		Tip.instance.Show(tip.value, associatedLife:associatedLife, messageIcon:messageIcon, easyButton:easyButton, lifeTime: lifetime);
		tip.IncrementCounter();
	}

	public bool CanShow(TipTypes tip){
		var tipInstance = getTip(tip);
		return tipInstance.CanShow();
	}

	public void Show(TipTypes tip, GameObject associatedLife = null, Texture2D icon = null, EasyButton easyButton = null, bool bypassValidation = false, float lifetime = Tip.DEFAULT_TIP_LIFE){
		var tipInstance = getTip(tip);
		// bypassValidation skips both the cap and the condition, but the counter still goes up.
		if(bypassValidation || tipInstance.CanShow()){
			ShowTipAndIncrement(tipInstance, associatedLife, icon, easyButton, lifetime);
		}
	}
}
