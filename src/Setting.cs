/*
 * Settings screen drawn with GUILayout on top of LayoverPlane. OnEnable copies the user settings
 * into snapshot fields and into editable fields. OnGUI's toggles and slider change the editable
 * fields, and FixedUpdate pushes them live into ApplicationData, refreshing the music, light and
 * player controller. OnDisable writes each value that differs from its snapshot to PlayerPrefs; if
 * any did, the main menu re-reads the prefs.
 */
using UnityEngine;

public class Setting : LayoverPlane{

    private const int LeftLabelWidth = 200;
    private const int speedBarWidth = 220;
	
	public MainMenuController mainMenu;
	
	public ToggleAudio mainMenuSound;

    public LightManager playerLightManager;

    public PlayerController playerController;
	
	/// <summary>
	/// A float because HorizontalSlider returns one; it is truncated toward zero when stored, so
	/// 2.7 saves 2 and -2.7 saves -2.
	/// </summary>
	public float hSpeedValue;
	private int hSpeedValueInitial = 0;

    public bool useDrag = false;
	
	
	private bool musicOnInitial = true;
    private bool recordingOnInitial = true;
    private bool useDragInitial = true;
	private bool useLightInitial = true;
	
	public bool musicOn = true;
    public bool recordingOn = true;
    public bool useLight = true;
	
	/// <summary>
	/// Static, so the 75 set in OnEnable is shared by every instance and stays after the screen
	/// closes.
	/// </summary>
	private static int settingItemGap = 60;
	private float leftMargin  = 24;
    private float labelMargin = 8;
    private float heightOfLabel = 30;

    void OnEnable() {
        base.OnEnable();

        heading = TextStrings.Settings.SettingText;
		
		musicOnInitial = ApplicationData.instance.userSetting.musicOn;
		useLightInitial = ApplicationData.instance.userSetting.useLight;
        recordingOnInitial = ApplicationData.instance.userSetting.recordingOn;
        useDragInitial = ApplicationData.instance.userSetting.useDrag;

        hSpeedValueInitial = ApplicationData.instance.userSetting.hSpeedValue;

        musicOn = musicOnInitial;
        useLight = useLightInitial;
        recordingOn = recordingOnInitial;
        useDrag = useDragInitial;

        hSpeedValue = hSpeedValueInitial;

        settingItemGap = 75;
    }
	
	void OnDisable() {
        base.OnDisable();
		
		// Changes are already live through FixedUpdate; this step only persists the values that
		// differ from the snapshot taken on enable.
		bool prefChanged = false;		
        if (musicOn != musicOnInitial) {			
            prefChanged = true;
            // Booleans are stored as the strings "True" or "False" from bool.ToString.
            PlayerPrefs.SetString("SETTING_MUSIC", musicOn.ToString());
		}
        if (useLight != useLightInitial) {			
            prefChanged = true;
            PlayerPrefs.SetString("SETTING_LIGHT", useLight.ToString());
		}
        if (recordingOn != recordingOnInitial) {			
            prefChanged = true;
            PlayerPrefs.SetString("SETTING_RECORDING", recordingOn.ToString());
        }	
        if (useDrag != useDragInitial) {			
            prefChanged = true;
            PlayerPrefs.SetString("SETTING_DRAG", useDrag.ToString());
        }

        // Compared after truncation, so moving the slider within the same integer does not count
        // as a change.
        if ((int)hSpeedValue != hSpeedValueInitial) {
            prefChanged = true;
            PlayerPrefs.SetInt("SETTING_HSPEED", (int)hSpeedValue);
        }
		
		if(prefChanged)
		{
			mainMenu.ReadSettingsPrefs();
		}
	}
	
	void FixedUpdate () {
		// Runs at every fixed step while the screen is open, so the effects show at once.
		// PlayerController.Reset keeps at most one drag subscription, but it also clears that
		// controller's collision state and timers at every step.
		ApplicationData.instance.userSetting.musicOn = musicOn;
		ApplicationData.instance.userSetting.useLight = useLight;
        ApplicationData.instance.userSetting.recordingOn = recordingOn;
		ApplicationData.instance.userSetting.hSpeedValue = (int)hSpeedValue;
        ApplicationData.instance.userSetting.useDrag = useDrag;

		mainMenuSound.Toggle(musicOn);
		playerLightManager.ResetLight();
        playerController.Reset();
	}
	
	private string getString(float fnum)
	{
		// Truncates toward zero to match the stored value; for example, -0.6 is shown as "0".
		return ((int)fnum).ToString();
	}
	
	void OnGUI() {
        OnGUIStart();
        GUILayout.BeginVertical();
        // Gaps and margins are multiplied by the base class's height and width factors.
        GUILayout.Space(settingItemGap * height);

        GUILayout.BeginHorizontal();
        GUILayout.Space(leftMargin * width);
        GUILayout.Label(TextStrings.Settings.MusicText, GUI.skin.GetStyle("subHeading"), GUILayout.MinWidth(LeftLabelWidth * width));
        GUILayout.Space(labelMargin);
        musicOn = GUILayout.Toggle(musicOn, musicOn ? TextStrings.Settings.OnText : TextStrings.Settings.OffText);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(settingItemGap * height);

        GUILayout.BeginHorizontal();
        GUILayout.Space(leftMargin * width);
        GUILayout.Label(TextStrings.Settings.LightText, GUI.skin.GetStyle("subHeading"), GUILayout.MinWidth(LeftLabelWidth * width));
        GUILayout.Space(labelMargin);
        useLight = GUILayout.Toggle(useLight, useLight ? TextStrings.Settings.OnText : TextStrings.Settings.OffText);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // The recording row appears only where recording is supported; elsewhere recordingOn keeps
        // the value loaded on enable.
        if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported()) {
            GUILayout.Space(settingItemGap * height);
            GUILayout.BeginHorizontal();
            GUILayout.Space(leftMargin * width);
            GUILayout.Label(TextStrings.Settings.RecordingText, GUI.skin.GetStyle("subHeading"), GUILayout.MinWidth(LeftLabelWidth * width));
            GUILayout.Space(labelMargin * width);
            recordingOn = GUILayout.Toggle(recordingOn, recordingOn ? TextStrings.Settings.OnText : TextStrings.Settings.OffText);
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        GUILayout.Space(settingItemGap * height);

        GUILayout.BeginHorizontal();
        GUILayout.Space(leftMargin * width);
        GUILayout.Label(TextStrings.Settings.DragText, GUI.skin.GetStyle("subHeading"), GUILayout.MinWidth(LeftLabelWidth * width));
        GUILayout.Space(labelMargin * width);
        useDrag = GUILayout.Toggle(useDrag, useDrag ? TextStrings.Settings.OnText : TextStrings.Settings.OffText);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.Space(settingItemGap * height);

        GUILayout.BeginHorizontal();
        GUILayout.Space(leftMargin * width);

        GUILayout.Label(TextStrings.Settings.SpeedText, GUI.skin.GetStyle("subHeading"), GUILayout.Width(LeftLabelWidth * width));
        GUILayout.Space(labelMargin * width);
        GUILayout.BeginVertical();
        // The -5 to 5 range feeds PlayerController's speed factor, which multiplies it by 0.1 or
        // 0.15.
        hSpeedValue = GUILayout.HorizontalSlider(hSpeedValue, -5, 5, GUILayout.Width(speedBarWidth * width), GUILayout.Height(40));
        GUILayout.BeginHorizontal(GUILayout.Width(speedBarWidth * width));
        GUILayout.Label(TextStrings.Settings.SlowText);
        GUILayout.FlexibleSpace();
        GUILayout.Label(TextStrings.Settings.FastText);
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.Space(1.5f * labelMargin * width);
        GUILayout.Label(getString(hSpeedValue), GUI.skin.GetStyle("subHeading"), GUILayout.Height(heightOfLabel * height));
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        OnGuiEnd();
    }
}
