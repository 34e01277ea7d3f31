/*
 * Hides the Android system bars through JNI calls into the current Unity activity. HideSystemUI
 * looks up the activity, its window and decor view, and stores them in static fields. It then
 * posts Run to the Android UI thread, where Run sets visibility flags on the stored view. The
 * flags depend on the API level parsed from SystemInfo.operatingSystem.
 */
using UnityEngine;
using System;

public class AndroidFullScreen
{
	private const int SYSTEM_UI_FLAG_LOW_PROFILE = 0x00000001;
	private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 0x00000002;
	private const int SYSTEM_UI_FLAG_FULLSCREEN = 0x00000004;
	private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100;
	private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200;
	private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400;
	private const int SYSTEM_UI_FLAG_IMMERSIVE = 0x00000800;
	private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000;

	public delegate void RunPtr();

	private static AndroidJavaObject activityInstance = null;
	private static AndroidJavaObject windowInstance;
	private static AndroidJavaObject viewInstance;

	private static int apiVersion = 0;

	/// <summary>
	/// The result is cached after the first call. The two characters after "API-" are parsed, so a
	/// string containing "API-19" yields 19; a non-numeric result falls back to 9.
	/// </summary>
	public static int getAndroidApiVersion ()
	{
		if (apiVersion != 0) {
						return apiVersion;
				}

		string operatingSystem = SystemInfo.operatingSystem;
		int start = operatingSystem.IndexOf ("API-") + 4;
		int version;
		if (Int32.TryParse(operatingSystem.Substring(start, 2), out version)) {
			apiVersion = version;
		} else {
			apiVersion = 9;
		}

		return apiVersion;
	}
	
	public static void Run()
	{
		if (viewInstance != null) {
			// Below API 19 only the low-profile flag is set, which dims the bars.
			int flag = SYSTEM_UI_FLAG_LOW_PROFILE;
	
			// Sticky immersive mode hides both bars. The layout flags keep the content size fixed
			// when the bars reappear on a swipe.
			if (getAndroidApiVersion () >= 19) {
				//KITKAT
				flag = SYSTEM_UI_FLAG_FULLSCREEN 
						| SYSTEM_UI_FLAG_HIDE_NAVIGATION
						| SYSTEM_UI_FLAG_LAYOUT_STABLE
						| SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN
						| SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION
						| SYSTEM_UI_FLAG_IMMERSIVE_STICKY;				
			}
			viewInstance.Call("setSystemUiVisibility", flag);
		}
	}


	public static void HideSystemUI ()
	{
		try {
			using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				activityInstance = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				windowInstance = activityInstance.Call<AndroidJavaObject>("getWindow");
				viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");

				// Run reads viewInstance, so the lookups above must finish before the runnable is
				// posted.
				AndroidJavaRunnable jr = new AndroidJavaRunnable (Run);
				activityInstance.Call ("runOnUiThread", jr);
				
		
			}
		} 
		catch (Exception ex) {
			// Failures are logged rather than thrown, so callers continue.
			Debug.LogError ("Exception in DisableNavUI: " + ex.Message + " : " + ex.StackTrace);
		}
	}

}
