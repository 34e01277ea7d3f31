/*
 * Runs the main menu scene. Awake finds the tagged scene objects and hides the side planes. Start
 * restores the name, top score, achievements, permission flag and settings from prefs, then either
 * reopens settings or shows a rating or speed tip and schedules an ad. Login, profile, score and
 * permission results arrive later through the IFbUtil callbacks, which update playerName,
 * playerTopScore and rank and redraw the label and score. Buttons switch planes by deactivating
 * this object, and EnterGamePressed hands name and score to the game level through the shared
 * ApplicationData.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class MainMenuController : MonoBehaviour, IFbUtil
{
    /// <summary>
    /// Minimum gap, in game seconds, between two accepted share presses in FbSharePressed.
    /// </summary>
    private const float MIN_FB_SHARE_GAP = 2.5f;

    public EasyButton settingButton;
    public EasyButton rateMeLeftButton;
    public EasyButton rateMeRightButton;
    public EasyButton watchVideosButton;
    public EasyButton fbConnectButton;

    private string playerName = TextStrings.MainMenu.PlayerNameText;
    private FbUtil fbUtil;
    private DownloadLib downloadLib;
    private GUITexture profilePic;
    private long playerTopScore;
    private LeaderBoard leaderBoard;
    private GUIText nameText;
    private GUIText scoreText;
    private GameObject achievementPlaneObj;
    private GameObject settingPlaneObj;
    /// <summary>
    /// Start sets this MIN_FB_SHARE_GAP in the past so the first press is not blocked: Start at
    /// 10.0 stores 7.5, and a press at 10.0 gives a gap of 2.5, which is not below 2.5.
    /// </summary>
    private float lastFbShareTime;

    private Score score;

    public ToggleAudio backgroundMusic;
    /// <summary>
    /// Set by FriendsScoreSuccess; PostStory picks the post title from it.
    /// </summary>
    private int rank;
    #region IFbUtil implementation
    void IFbUtil.HideGame()
    {
        // Unity's overloaded == reports a destroyed component as null, so a callback that arrives
        // after this menu is destroyed stops here.
        if (this == null) 
        {
            return;
        }
        // Disabling this component stops the escape check in Update while game time is frozen;
        // ShowGame undoes both in reverse order.
        this.enabled = false;
        FlipPause(true);
    }
    void IFbUtil.ShowGame()
    {
        if (this == null) 
        {
            return;
        }
        FlipPause(false);
        this.enabled = true;
    }
    void IFbUtil.LoginSuccess()
    {
        if (this == null) 
        {
            return;
        }
        // The default placeholder name stays until PlayerInfoSuccess supplies the real one.
        playerName = TextStrings.MainMenu.PlayerNameText;
        ApplicationData.instance.Reset();
        CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.None);
    }
    void IFbUtil.LoginFail(string error)
    {
        if (this == null)
        {
            return;
        }
        if (this.gameObject != null)
        {
            Toast.instance.Show(TextStrings.MainMenu.LoginFailedText, true, 5);
        }
        // After a failed login the top score falls back to the locally stored value.
        playerTopScore = PlayerPrefs.GetInt("LOCAL_TOPSCORE_KEY", 0);
    }

    void IFbUtil.PlayerInfoSuccess(PlayerInfo info)
    {
        if (this == null)
        {
            return;
        }
        // The name goes both to this menu and to shared data, so the game level sees it without
        // another request.
        playerName = info.fullName;

        ApplicationData.instance.playerName = playerName;
        UpdateWelcomeText();

        if (downloadLib != null && profilePic != null)
        {
            // The picture URL is built from the user id and the fixed ProfilePicSize, and the
            // image is loaded into profilePic asynchronously.
            downloadLib.DownloadImageAsync(string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}", info.id, ProfilePicSize.Width, ProfilePicSize.Height), profilePic);
        }
        else
        {
            profilePic.texture = Resources.Load<Texture2D>(string.Empty);
        }
        WelrinorGoogleAnalytics.instance.SetCustomDimension(2, info.email);
        WelrinorGoogleAnalytics.instance.SetCustomDimension(3, info.fullName);
    }

    void IFbUtil.PlayerScoreSuccess(ScoreInfo info)
    {
        if (this == null)
        {
            return;
        }
        // An empty name keeps the current one, but the score is always replaced.
        if (!string.IsNullOrEmpty(info.name))
        {
            playerName = info.name;
        }
        playerTopScore = info.score;
        ApplicationData.instance.topScore = playerTopScore;
        UpdateWelcomeText();
    }

    void IFbUtil.FriendsScoreSuccess(List<ScoreInfo> info)
    {
        if (this == null)
        {
            return;
        }

        // Rank is the 1-based position of this user in the list; e.g. third entry gives 3. If the
        // user is absent, or the list is empty, it is 0.
        int rank = 0;
        foreach (ScoreInfo score in info)
        {
            rank++;
            if (score.id == FB.UserId)
            {
                break;
            }
        }
        // If the loop ends without a match, rank equals the list length and its last entry is
        // someone else, so it drops to 0. Example: [A, B, me] stops at 3 with info[2] matching,
        // and 3 is kept; [A, B] ends at 2 with B not matching, so rank becomes 0. An empty list
        // skips this check.
        if (rank > 0 && info[rank - 1].id != FB.UserId)
        {
            rank = 0;
        }
        this.rank = rank;

        if (leaderBoard != null)
        {
            leaderBoard.SetData(info, rank);
        }
    }

    void IFbUtil.PostScoreSuccess(bool success, int errorCode)
    {

    }

    void IFbUtil.PostAchievementSuccess(bool success, int errorCode)
    {
    }

    void IFbUtil.PlayerPermissionsSuccess(Permissions info)
    {
        // Any exception is logged here and not passed back to the caller.
        try
        {
            if (info != null && info.hasAllFbPermissions())
            {
                // true.ToString() is "True", the same as bool.TrueString, which Start compares
                // against on the next launch.
                PlayerPrefs.SetString("FB_PERMISSIONS_KEY", true.ToString());
                // With full permission the video button is enabled only where recording is
                // supported, and the connect button is then disabled.
                if (Everyplay.IsSupported())
                {
                    watchVideosButton.enabled = true;
                    fbConnectButton.enabled = false;
                }
                if (CoinManager.instance != null)
                {
                    CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.None);
                }
            }
            else
            {
                if (Toast.instance != null)
                {
                    Toast.instance.Show(TextStrings.Toast.AllPermission, true);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }


    }

    void IFbUtil.PlayerAchievementsSuccess(List<AchievementInfo> infoList)
    {
        foreach (AchievementInfo info in infoList)
        {
            // Each returned achievement URL is marked unlocked in shared data.
            ApplicationData.instance.UnlockedAchievement(info.achievementUrl);
        }
    }

    #endregion

    class ProfilePicSize
    {
        public const float Width = 100;
        public const float Height = 100;
    }

	// Use this for initialization
	void Awake ()
    {
        // Every tag looked up here must exist. FindWithTag returns null when none is found, and
        // GetComponent on that null throws.
        profilePic = GameObject.FindWithTag("ProfilePic").GetComponent<GUITexture>();
        achievementPlaneObj = GameObject.FindWithTag("AchievementPlane");
        settingPlaneObj = GameObject.FindWithTag("SettingPlane");
        leaderBoard = GameObject.FindWithTag("LeaderBoard").GetComponent<LeaderBoard>();
        nameText = GameObject.FindWithTag("MainMenuUserNameLabel").GetComponent<GUIText>();
        score = GameObject.FindObjectOfType<Score>();
        downloadLib = new DownloadLib(this, null);
        // Start enables the rating buttons and PlayerPermissionsSuccess enables the video button.
        watchVideosButton.enabled = false;
        rateMeLeftButton.enabled = false;
        rateMeRightButton.enabled = false;
        achievementPlaneObj.SetActive(false);
        settingPlaneObj.SetActive(false);
	}

    void ReadAchievementsFromPrefs()
    {
        foreach (Welrinor.Achievement achievement in ApplicationData.instance.achievements)
        {
            // Prefs keep each achievement under its URL as "True" or "False". A missing key
            // defaults to "False", which leaves it locked.
            bool unlocked = PlayerPrefs.GetString(achievement.url, false.ToString()) == true.ToString();
            if (unlocked == true)
            {
                ApplicationData.instance.UnlockedAchievement(achievement.url);
            }
        }
    }

    public void ReadSettingsPrefs()
    {
        ApplicationData.instance.userSetting.ReadFromPrefs();
        if (backgroundMusic != null)
        {
            // The saved music setting is applied only when a music toggle is assigned.
            backgroundMusic.Toggle(ApplicationData.instance.userSetting.musicOn);
        }
    }

    // Use this for initialization
    void Start()
    {
        lastFbShareTime = Time.time - MIN_FB_SHARE_GAP;
        // A stored name overrides the placeholder; without one the placeholder stays.
        playerName = PlayerPrefs.GetString("LOCAL_NAME_KEY", playerName);
        playerTopScore = ObscuredPrefs.GetInt("LOCAL_TOPSCORE_KEY", 0);

        ReadAchievementsFromPrefs();

        // Restores the full permission flag saved by PlayerPermissionsSuccess, so write permission
        // is known before any login result arrives.
        string fbPermission = PlayerPrefs.GetString("FB_PERMISSIONS_KEY", "false");
        if (fbPermission == bool.TrueString)
        {
            ApplicationData.instance.fbPermission = new Permissions(true, true, true, true);
        }

        UpdateWelcomeText();

        // Time scale persists across scene loads, so it is set back to normal here.
        Time.timeScale = 1;
        fbUtil = new FbUtil(this, true, true, true, true, true);

        ReadSettingsPrefs();
        WelrinorGoogleAnalytics.instance.TrackAppview("MainMenu");
        if (ApplicationData.instance.mainMenuUrlParams.startSetting)
        {
            // The flag is cleared before settings open, so the next visit to the menu takes the
            // normal path. Because SettingPressed deactivates this object, no tip or ad is
            // scheduled on this path.
            ApplicationData.instance.mainMenuUrlParams.Reset();
            // just come back from shopping
            SettingPressed();
        }
        else 
        {
            ApplicationData.instance.topScore = playerTopScore;

            if (UniRate.Instance.ShouldPromptForRating())
            {
                rateMeLeftButton.enabled = true;
                rateMeRightButton.enabled = true;

                float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
                // About 80% of the time a tip is shown and the prompt is deferred through the
                // remind message. Otherwise the rating prompt is shown directly. For example, a
                // draw of 0.5 gives the tip and 0.9 gives the prompt.
                if (randomValue < 0.8f)
                {
                    TipManager.instance.Show(TipManager.TipTypes.RateMe, this.gameObject, null, rateMeLeftButton, false, 5f);
                    UniRate.Instance.SendMessage("UniRateUserWantRemind");
                }
                else
                {
                    UniRate.Instance.PromptIfNetworkAvailable();
                }

            }
            else
            {
                TipManager.instance.Show(TipManager.TipTypes.ChangeSpeed, this.gameObject, null, settingButton, false, 9f);
            }

            // The ad is requested one second later rather than at once.
            Invoke("ShowAd", 1);
        }

    }

    private void ShowAd()
    {
        // The active check skips the ad if another plane replaced the menu during that second. The
        // ad also waits until the session count passes the configured threshold.
        if (this != null && this.gameObject.activeInHierarchy && AdvManager.instance != null
            && (LocalAnalytics.instance.GetAppSessionCount() > Constants.Config.MAIN_MENU))
        {

            AdvManager.instance.ShowInterstitial(false);
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (EscapeButtonCheck.IsEscape())
        {
            // The dialog is given this object; DialogYesPressed quits the application and
            // DialogNoPressed does nothing.
            Dialog.instance.Show(this.gameObject, TextStrings.Dialogs.SureExit, Dialog.instance.YES_NO);          
        }

	}
    public void MoreAppsPressed()
    {
        // More Apps needs both an ad manager and the config flag.
        if (AdvManager.instance != null  && Constants.Config.MORE_APPS)
        {
            AdvManager.instance.ShowMoreApps();
        }
    }

    public void LeaderboardButtonPressed()
    {
        SA_Singleton<UM_GameServiceManager>.instance.ShowLeaderBoardUI("scoreboard"); 
    }

    #region Button Methods

    public void DialogYesPressed()
    {
        Application.Quit();
    }

    public void DialogNoPressed()
    {
    }

    public void SettingPressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Button", "Setting", "Open");
        settingPlaneObj.SetActive(true);
        // The menu object is deactivated while settings show, which also stops its Update.
        this.gameObject.SetActive(false);
    }

    public void RateMePressed()
    {        
        UniRate.Instance.RateIfNetworkAvailable();
    }

    public void ShoppingPressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Revenue", "Shopping", "Open");
        // The shopping plane is handed this object before the menu is deactivated.
        OpenIABState.instance.ShowShoppingPlane(this.gameObject);
        this.gameObject.SetActive(false);       
    }

    public void WatchVideosPressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Button", "WatchVideos", "Open");
        Everyplay.ShowWithPath("/feed/game");
    }

    void ToggleEasyButtons(bool value)
    {
        // Only active child buttons are found, because GetComponentsInChildren skips inactive
        // objects by default.
        EasyButton[] buttons = this.gameObject.GetComponentsInChildren<EasyButton>();
        foreach (EasyButton button in buttons)
        {
            button.enabled = value;
        }
    }

    public void AchievementPressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Button", "Achievement", "Open");
        achievementPlaneObj.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void AchievementReturnPressed()
    {
        // Reverses AchievementPressed.
        achievementPlaneObj.SetActive(false);
        this.gameObject.SetActive(true);
    }

    public void EnterGamePressed()
    {
        // The event label records which control scheme the player starts with.
        string controlType = ApplicationData.instance.userSetting.useDrag ? "Drag" : "Tilt";
        WelrinorGoogleAnalytics.instance.TrackEvent("Button", "EnterGame", controlType);

        // Name and score are copied to shared data before the level load replaces this scene.
        ApplicationData.instance.playerName = playerName;
        ApplicationData.instance.topScore = playerTopScore;
        Application.LoadLevel(ApplicationData.GAME_LEVEL);
    }

    public void FbLoginWrite()
    {
        // A write-only login is started only when not logged in or when write permission is
        // missing.
        if (!FB.IsLoggedIn || !ApplicationData.instance.fbPermission.write)
        {
            fbUtil.Login(true, false, false, false, true, false);
        }
    }

    public void FbLoginPressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Social", "FbLogin", "LoggedIn", FB.IsLoggedIn ? 1 : 0);
        fbUtil.Login(true, true, true, true, true, false);
    }

    public void FbInvitePressed()
    {
        WelrinorGoogleAnalytics.instance.TrackEvent("Social", "FbInvite", "LoggedIn", FB.IsLoggedIn ? 1 : 0);
        // When not logged in, a full login starts instead and no invite is sent by this press.
        if (FB.IsLoggedIn)
        {
            fbUtil.SendInvite("I just saved the planet! Check it out.", Constants.Facebook.INVITE_TITLE);
        }
        else
        {
            FbLoginPressed();
        }
    }
    public void FbSharePressed()
    {
        // Example: the last accepted press was at 10.0 and a press comes at 11.0, so the gap is
        // 1.0 and the press is ignored. lastFbShareTime is left unchanged, so the gap counts from
        // the last accepted press.
        if (Time.time - lastFbShareTime < MIN_FB_SHARE_GAP)
        {
            return;
        }
        WelrinorGoogleAnalytics.instance.TrackEvent("Social", "FbShare", "LoggedIn", FB.IsLoggedIn ? 1 : 0);
        lastFbShareTime = Time.time;

        // Without write permission a login is started and this press posts nothing; the user must
        // press again.
        if (ensurePostPermissions())
        {
            if (Constants.Config.FB_POST_PHOTO_ENABLED)
            {
                StartCoroutine("PostScreenshotAndStory");
            }
            else
            {
                PostStory();
            }
        }

    }
    #endregion

    bool ensurePostPermissions()
    {
        // Returns true only when logged in with write permission. Otherwise it starts a write
        // login and returns false.
        if (!FB.IsLoggedIn || !ApplicationData.instance.fbPermission.write)
        {
            FbLoginWrite();
            return false;
        }
        else
        {
            return true;
        }
    }

    string getScreenShotFilePath()
    {
        // In the editor the bare file name is used; elsewhere it is placed in persistentDataPath,
        // where a capture saved under a bare name is written on device.
        string path = "screenshot.png";

        if (!Application.isEditor)
        {
            path = System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png");
        }
        return path;
    }

    IEnumerator PostScreenshotAndStory()
    {
        // Waiting for the end of the frame lets the frame finish rendering before the capture.
        yield return new WaitForEndOfFrame();

        // An earlier share's file goes first, so only this capture can be posted.
        System.IO.File.Delete(getScreenShotFilePath());
        Application.CaptureScreenshot("screenshot.png");
        // The capture is written to disk asynchronously, so one frame is waited. If the file is
        // still missing, the photo is skipped but the story is still posted.
        yield return null;
        if (System.IO.File.Exists(getScreenShotFilePath()))
        {
            fbUtil.PostPhoto(System.IO.File.ReadAllBytes(getScreenShotFilePath()));
        }

        PostStory();
    }

    void PostStory()
    {
        string title = null;

        // Rank 1 gets the winner title and ranks 2 to 4 the runner title. Rank 0, given when the
        // user was not found, also takes the runner title because 0 <= 4. Rank 5 and above get the
        // third title.
        if (rank == 1)
        {
            title =  Constants.Facebook.POST_TITLE_WINNER;
        }
        else if (rank <= 4)
        {
            title = Constants.Facebook.POST_TITLE_RUNNER;
        }
        else
        {
            title = Constants.Facebook.POST_TITLE_LOSER;
        }

        fbUtil.PostFeedToTimeline(title, Constants.Facebook.POST_CAPTION, Constants.Facebook.POST_DESCRIPTION);
    }

    void UpdateWelcomeText()
    {
        // Any exception while updating the label or score is logged as a warning and not rethrown.
        try
        {
            if (nameText != null)
            {
                nameText.text = Utility.Truncate(playerName, 9) ;
            }
            else
            {
                Debug.LogError("Name text is null in updateWelcomeText");
            }

            if (score != null)
            {
                score.setScore(playerTopScore);
            }
        }
        catch (Exception)
        {
            Debug.LogWarning("Could not find name/score in UpdateWelcomeText");
        }
    }

    /// <summary>
    /// A time scale of 0 freezes Time.time and physics while the social overlay is shown, and 1
    /// restores them.
    /// </summary>
    void FlipPause(bool isPaused)
    {
        if (isPaused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
	
}
