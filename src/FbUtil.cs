/*
 * Wraps the Facebook SDK: it initializes the SDK, logs the player in, and sends Graph requests for
 * the profile, permissions, scores and achievements, handing parsed results to the IFbUtil
 * controller. The autoLoad flags record which loads PlayerLoggedInSuccess starts once a login
 * succeeds; the constructor, Login and any getter called without a session set them. A getter
 * without a session logs in first and leaves the request to that path. Init state is static, so
 * later instances skip FB.Init. Score, feed, photo and achievement posts return silently without a
 * session, while shares, invites and full permissions add coin bonus events.
 */
using UnityEngine;
using Facebook;
using System.Collections.Generic;
using SimpleJSON;
using System;

public class FbUtil {
    public const string APP_BASIC_PERMISSIONS        = "public_profile";
	public const string APP_EMAIL_PERMISSIONS        = "email";
	public const string APP_USER_FRIENDS             = "user_friends";
    public const string APP_WRITE_PERMISSIONS        = "publish_actions";
    /// <summary>
    /// Comma-joined list of the four scopes above; every FB.Login here asks for all of them, and
    /// GetPermissionsCallback checks the grants of the same four.
    /// </summary>
    public const string APP_PERMISSIONS              = APP_BASIC_PERMISSIONS+","+APP_EMAIL_PERMISSIONS+","+APP_USER_FRIENDS+","+APP_WRITE_PERMISSIONS;

	public const string PROFILE_PIC_URL_FORMAT = "https://graph.facebook.com/{0}/picture?width={1}&height={2}";
	public const string PROFILE_PIC_URL_NORMAL_FORMAT = "https://graph.facebook.com/{0}/picture?type=normal";
	public const string PROFILE_PIC_URL_SMALL_FORMAT = "https://graph.facebook.com/{0}/picture?type=small";
	public const string PROFILE_PIC_URL_LARGE_FORMAT = "https://graph.facebook.com/{0}/picture?type=large";

    /// <summary>
    /// Receives login outcomes and request results, and is told to hide or show the game when the
    /// SDK asks.
    /// </summary>
    private IFbUtil gameController;
	private bool autoLoadInfo 			= false;
	private bool autoLoadScore 			= false;
	private bool autoLoadLeaderBoard 	= false;
	private bool autoLoadAchievements   = false;
	private bool autoLoadPermissions    = false;
	/// <summary>
	/// Set when Login runs before the SDK is initialized, so OnInitComplete shows the login once
	/// init finishes.
	/// </summary>
	private bool loginOnInit            = false;
    /// <summary>
    /// url, text and score hold a post's arguments between a LoginAndPost call and its login
    /// callback.
    /// </summary>
    private string url                  = null;
    private string text                 = null;
    private long score                  = 0L;

    /// <summary>
    /// Codes passed to the controller with post results; 403 and 400 are found by searching the
    /// error text for those numbers.
    /// </summary>
    public class ErrorCode {
        public const int NO_ERROR           = 0;
        public const int UNKNOWN_ERROR      = 1;
        public const int FORBIDDEN          = 403;
        public const int INVALID_REQUEST    = 400;
    }

    /// <summary>
    /// Stores the auto-load flags and starts init; with loginOnInit false, init logs in only if the
    /// SDK already holds a session.
    /// </summary>
    public FbUtil(IFbUtil gameController, bool autoLoadInfo = false, bool autoLoadScore = false, bool autoLoadLeaderBoard = false, bool autoLoadAchievements = false, bool autoLoadPermissions=false) {
        this.gameController = gameController;
		this.autoLoadInfo = autoLoadInfo;
		this.autoLoadScore = autoLoadScore;
		this.autoLoadLeaderBoard = autoLoadLeaderBoard;
        this.autoLoadAchievements = autoLoadAchievements;
        this.autoLoadPermissions = autoLoadPermissions;
        Initialize();
    }
	/// <summary>
	/// Static, so shared by every instance; it turns true only in OnInitComplete, once the SDK
	/// reports init done.
	/// </summary>
	static bool isInit =false;
	/// <summary>
	/// The first call runs FB.Init with the two callbacks; later calls, such as from a second
	/// instance, go straight to OnInitComplete so its session check still runs.
	/// </summary>
	private void Initialize() {
		if (!isInit) {
			FBSettings.Logging = false;
			FB.Init (OnInitComplete, OnHideUnity);
		} else {
			OnInitComplete();
		}
    }

    private void OnInitComplete() {
		// Set before the login below, so Login passes its isInit check instead of going back to
		// Initialize.
		isInit =true;
        if (FB.IsLoggedIn || loginOnInit) {
			// A session kept from before logs in silently, so the stored auto-load flags apply
			// without a login dialog; a login asked for before init shows the dialog now.
			loginOnInit = false;
			Login(autoLoadInfo, autoLoadScore, autoLoadLeaderBoard, autoLoadAchievements, autoLoadPermissions, true);
        }
    }

    /// <summary>
    /// Forwards the SDK's show or hide signal to the controller.
    /// </summary>
    private void OnHideUnity(bool isGameShown) {
        if (isGameShown) {
            gameController.ShowGame();
        } else {
            gameController.HideGame();
        }
    }

    /// <summary>
    /// Overwrites all five auto-load flags on each call, so a later call with defaults drops loads
    /// asked for earlier; the defaults load only player info. With silentLogin and an existing
    /// session it skips FB.Login and goes to PlayerLoggedInSuccess; otherwise it calls FB.Login
    /// with APP_PERMISSIONS.
    /// </summary>
    public void Login(bool autoLoadInfo = true, bool autoLoadScore = false, bool autoLoadLeaderBoard = false, bool autoLoadAchievements = false, bool autoLoadPermissions = false ,bool silentLogin = false) {
		this.autoLoadInfo = autoLoadInfo; 
		this.autoLoadScore = autoLoadScore;
		this.autoLoadLeaderBoard = autoLoadLeaderBoard;
        this.autoLoadAchievements = autoLoadAchievements;
        this.autoLoadPermissions = autoLoadPermissions;
		if (!isInit) {
			Debug.LogWarning("Calling Login without initialize. Auto initializing.");
			// Returns after starting init; OnInitComplete then logs in.
			loginOnInit = true;
			Initialize();
            return;
		}
        if (FB.IsLoggedIn && silentLogin) {
            PlayerLoggedInSuccess();
        } else {
            FB.Login(APP_PERMISSIONS, LoginCallback);
        }
    }

    /// <summary>
    /// Needs init done and only logs an error otherwise. The score is stored for the callback,
    /// which posts it whatever the login result; PostScore then returns if no session exists.
    /// </summary>
    public void LoginAndPostScore(long score) {
		if (!isInit) {
			Debug.LogError("Calling LoginAndPostScore without initialize. Returning.");
			return;
		}
		this.score =score;
		FB.Login(APP_PERMISSIONS, LoginAndPostScoreCallback);
	}

	private void LoginAndPostScoreCallback(FBResult result) {
		PostScore(score);
	}

    /// <summary>
    /// As LoginAndPostScore, but returns without a log message before init.
    /// </summary>
    public void LoginAndPostAchievement(string url, string text) {
        if (!isInit) {
            return;
        }
        this.url = url;
        this.text = text;
        FB.Login(APP_PERMISSIONS, LoginAndPostAchievementCallback);
    }

    private void LoginAndPostAchievementCallback(FBResult result) {
        PostAchievement(url, text);
    }

    /// <summary>
    /// Three outcomes: an error text goes to LoginFail with that text; no error but no session is
    /// taken as a cancel; otherwise the auto-load path runs.
    /// </summary>
    private void LoginCallback(FBResult result) {
        String text;
        if (result.Error != null) {
            text = "Error Response: " + result.Error;
            gameController.LoginFail(text);
        } else if (!FB.IsLoggedIn) {
            text = "Login cancelled by Player. Please retry.";
            gameController.LoginFail(text);
        } else {
            text = "Successfully logged in. UserId: " + FB.UserId;
			PlayerLoggedInSuccess();
        }
    }

	/// <summary>
	/// Starts each flagged request in turn; their results arrive later through their callbacks, so
	/// LoginSuccess is called before any of them.
	/// </summary>
	private void PlayerLoggedInSuccess() {
        if (autoLoadInfo) {
            GetPlayerInfo();
        }
        if (autoLoadScore) {
            GetScore();
        }
        if (autoLoadLeaderBoard) {
            GetFriendsScoreBoard();
        }
        if (autoLoadAchievements)
            GetAchievements();
        if (autoLoadPermissions)
            GetPermissions();
        gameController.LoginSuccess();
    }

    /// <summary>
    /// True only when the key's value is exactly "1"; a missing key or null dictionary makes the
    /// indexer throw, which is caught and gives false.
    /// </summary>
    private bool CheckPermission(Dictionary<string, string> dict, string permission) {
        try {
            if (dict[permission] == "1")
                return true;
        } catch (Exception) {
        }
        return false;
    }
    public void GetPermissions() {
        if (!FB.IsLoggedIn) {
            autoLoadPermissions = true;
            // Logs in first; the permissions load once the login succeeds.
            Login(autoLoadInfo: true, autoLoadScore: false, autoLoadLeaderBoard: false, autoLoadAchievements: false, autoLoadPermissions: true);
        } else
            FB.API("/me/permissions", HttpMethod.GET, GetPermissionsCallback);
    }

    /// <summary>
    /// An unparseable body is logged and nothing is reported. Each entry whose status contains
    /// "granted" sets the flag of every constant its permission name contains. Example: entries
    /// email/granted and user_friends/declined give email true and friends false, so
    /// hasAllFbPermissions is false and no FbLogin bonus is added. An empty or missing data array
    /// only logs an error.
    /// </summary>
    private void GetPermissionsCallback(FBResult result) {
        JSONNode json = JSON.Parse(result.Text);

        if (json == null) {
            Debug.LogError(" GetPermissionsCallback = " + result.Text + ". Error= " + result.Error);
            return;
        }
        JSONArray dataList = json["data"].AsArray;
        if (dataList != null && dataList.Count > 0) {
            bool basic         = false;
            bool email         = false;
            bool friends       = false;
            bool write         = false;
            for (int i = 0; i < dataList.Count; i++) {
                JSONNode entry = dataList[i];
                string permission = entry["permission"].ToString();
                string status = entry["status"].ToString();
                if (!string.IsNullOrEmpty(permission) && !string.IsNullOrEmpty(status) && status.Contains("granted")) {
                    if (permission.Contains(APP_BASIC_PERMISSIONS))
                        basic = true;
                    if (permission.Contains(APP_WRITE_PERMISSIONS))
                        write = true;
                    if (permission.Contains(APP_EMAIL_PERMISSIONS))
                        email = true;
                    if (permission.Contains(APP_USER_FRIENDS))
                        friends = true;
                }
            }
            Permissions fbPermissions = new Permissions(basic, email, friends, write);
            if (gameController != null)
                gameController.PlayerPermissionsSuccess(fbPermissions);
            if (ApplicationData.instance != null)
                ApplicationData.instance.fbPermission = fbPermissions;
            if (fbPermissions.hasAllFbPermissions() && CoinManager.instance != null)
                CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbLogin);
        } else
            Debug.LogError("DataList is null in permissions");
    }

    /// <summary>
    /// Asks for the profile fields, picture included; logged out, it logs in with only player info
    /// queued.
    /// </summary>
    public void GetPlayerInfo() {
		if (!FB.IsLoggedIn) {
			autoLoadInfo = true;
			Login(autoLoadInfo : true, autoLoadScore: false, autoLoadLeaderBoard: false, autoLoadAchievements: false, autoLoadPermissions: false);
		} else 
        	FB.API("/"+FB.UserId+"?fields=picture,id,name,gender,first_name,last_name,email", HttpMethod.GET, GetPlayerInfoCallback);
    }

    private void GetPlayerInfoCallback(FBResult result) {
        JSONNode json = JSON.Parse(result.Text);
        if (json == null) {
            Debug.LogError(" PlayerInfo = " + result.Text + ".. Error= " + result.Error);
            return;
        }

        // The email value is read with the email scope constant, which is also the field's name;
        // the picture URL comes from picture.data.url.
        PlayerInfo playerInfo = new PlayerInfo(json[APP_EMAIL_PERMISSIONS].Value, json["first_name"].Value, json["last_name"].Value, json["name"].Value,
            json["id"].Value, json["gender"].Value, json["picture"]["data"]["url"].Value);
        gameController.PlayerInfoSuccess(playerInfo);
    }

    //Score

	public void PostScore(long score = 0) {
        // Without a session nothing is posted and the controller hears nothing; with one, the
        // score goes up as a decimal string field.
        if (!FB.IsLoggedIn) {
            return;
        }
        this.score =score;
        WWWForm scoreForm = new WWWForm();
		scoreForm.AddField("score", this.score.ToString());
        FB.API("/me/scores", HttpMethod.POST, PostScoreCallBack, scoreForm);
    }

    /// <summary>
    /// Success only when the body parses as a boolean true, such as "true"; any other body, a JSON
    /// object included, gives false, and the code then comes from getErrorCode.
    /// </summary>
    private void PostScoreCallBack(FBResult result) {
        bool success = false;
        bool.TryParse(result.Text, out success);
        gameController.PostScoreSuccess(success, getErrorCode(success, result.Error));
        
    }		
    public void PostFeedToTimeline(string linkName, string linkCaption, string linkDescription) {
        if (!FB.IsLoggedIn) {
            return;
        }
        // The shared link points at the app's page built from FB.AppId; picture and action link
        // are fixed.
        String link = "http://apps.facebook.com/" + FB.AppId;
        FB.Feed(
            toId: string.Empty,
            link: link,
            linkName: linkName,
            linkCaption: linkCaption,
            linkDescription: linkDescription, 
            picture: "https://cdn.studio.example/ref/unity/images/logo.png",
            mediaSource: string.Empty,
            actionName: TextStrings.Facebook.PostActionLove,
            actionLink: "https://www.facebook.com/examplestudio",
            reference: string.Empty,
            callback: PostFeedToTimelineCallback
            );
    }

    private void PostFeedToTimelineCallback(FBResult result) {
        JSONNode response = JSON.Parse(result.Text);
        if (string.IsNullOrEmpty(result.Error) && response != null && response["cancelled"] == null) {
            // The share bonus is granted for a story posted without error, not for a cancelled dialog.
            CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbShare);
        }
    }		
    

    public void PostPhoto(byte[] imageBytes) {
        if (!FB.IsLoggedIn) {
            return;
        }
        WWWForm screenshotForm = new WWWForm();
        // The bytes go up as form field "image" labeled PNG, so callers should pass PNG-encoded
        // data.
        screenshotForm.AddBinaryData("image", imageBytes, "saveredcar.png", "image/png");
        FB.API("/me/photos", HttpMethod.POST, PostPhotoCallback, screenshotForm);
    }

    /// <summary>
    /// The upload's result is not read or reported.
    /// </summary>
    private void PostPhotoCallback(FBResult result) {}

    private void LogCallback(FBResult result) { }

    /// <summary>
    /// Has no session check; opens the request dialog with no preset recipients or filters, and
    /// appRequestCallback handles the outcome.
    /// </summary>
    public void SendInvite(string message, string title) {
        FB.AppRequest(
            message: message,
            to: null,
            filters: null,
            excludeIds: null,
            maxRecipients: null,
            data: string.Empty,
            title: title,
            callback: appRequestCallback
        );
    }

    /// <summary>
    /// Adds the FbInvite bonus only when the body holds "request" and no "cancelled"; a null result
    /// or unparseable body does nothing.
    /// </summary>
    public void appRequestCallback(FBResult result) {

        if (result != null) {
            var responseObject = JSON.Parse(result.Text);

            if (responseObject == null)
                return;

            if (responseObject["cancelled"] != null)
                Debug.Log("Request cancelled");
            else if (responseObject["request"] != null) {
                CoinManager.instance.AddBonusEvent(CoinEventsManager.BonusEvents.FbInvite);
            }
        }
    }

	/// <summary>
	/// Success gives 0 and an empty error 1. Otherwise the text is searched for "403" before "400":
	/// "(#403) Forbidden" gives 403, "HTTP 400" gives 400, and text with neither gives 1.
	/// </summary>
	private int getErrorCode(bool success, string errorText) {
        if (success) {
            return ErrorCode.NO_ERROR;
        } else if (string.IsNullOrEmpty(errorText)) {
            return ErrorCode.UNKNOWN_ERROR;
        } else if (errorText.Contains(ErrorCode.FORBIDDEN.ToString())) {
            return ErrorCode.FORBIDDEN;
        } else if (errorText.Contains(ErrorCode.INVALID_REQUEST.ToString())) {
            return ErrorCode.INVALID_REQUEST;
        }else{
            return ErrorCode.UNKNOWN_ERROR;
        }
    }

    /// <summary>
    /// url goes up as the "achievement" field and the message field is added only for non-empty
    /// text; without a session nothing is sent.
    /// </summary>
    public void PostAchievement(string url, string text="") {
        // achievement 
        if (!FB.IsLoggedIn) {
            return;
        }

        WWWForm form = new WWWForm();
        form.AddField("achievement", url);
        if (!string.IsNullOrEmpty(text)) {
            form.AddField("message", text);
		}

        FB.API("/me/achievements", HttpMethod.POST, PostAchievementCallBack, form);
    }
    private void PostAchievementCallBack(FBResult result) {
        // Any non-empty body without an error counts as success.
        var success = (string.IsNullOrEmpty(result.Error) && !(string.IsNullOrEmpty(result.Text)));
        gameController.PostAchievementSuccess(success, getErrorCode(success, result.Error));
    }

    /// <summary>
    /// GetScoreCallback keeps only this app's entry from the player's scores.
    /// </summary>
    public void GetScore() {
		if (!FB.IsLoggedIn) {
			autoLoadScore = true;
			Login(autoLoadInfo : true, autoLoadScore: true, autoLoadLeaderBoard: false, autoLoadAchievements : false, autoLoadPermissions: false);
		} else 
			FB.API("/me/scores/", HttpMethod.GET, GetScoreCallback);			
    }

	/// <summary>
	/// Reads the scores listed under the app id and passes every entry on.
	/// </summary>
	public void GetFriendsScoreBoard() {
		if (!FB.IsLoggedIn) {
			autoLoadLeaderBoard = true;
			Login(autoLoadInfo : true, autoLoadScore: false, autoLoadLeaderBoard: true, autoLoadAchievements : false, autoLoadPermissions: false);
		} else 
			FB.API("/" + FB.AppId + "/scores/", HttpMethod.GET, GetFriendsScoreCallback);
    }

    private void GetScoreCallback(FBResult result) {
        gameController.PlayerScoreSuccess(GetScoreByAppId(result.Text));
    }

    private void GetFriendsScoreCallback(FBResult result) {
        gameController.FriendsScoreSuccess(GetAllScores(result.Text));
    }

    /// <summary>
    /// One ScoreInfo per data entry. Any exception is logged and the entries parsed before it are
    /// returned, so the list may be partial or empty but is never null.
    /// </summary>
    private List<ScoreInfo> GetAllScores(string scoreResponse) {
        var scoreList = new List<ScoreInfo>();
        try {
            var response = JSON.Parse(scoreResponse);
            var dataJson = response["data"].AsArray;
            for (int i = 0; i < dataJson.Count; i++) {
                var item = dataJson[i];
                scoreList.Add(new ScoreInfo(item["user"]["name"].Value, item["user"]["id"].Value,
                    item["application"]["name"].Value, item["application"]["id"].Value, item["score"].AsLong, item["type"].Value));
            }
        } catch (Exception e) {
            Debug.LogError("GetAllScores response format is invalid. " +scoreResponse + " -- " + e.Message);
        }
        return scoreList;
    }

    /// <summary>
    /// Returns the first entry whose application id equals FB.AppId; with no match or an exception
    /// it returns an empty ScoreInfo with score 0.
    /// </summary>
    private ScoreInfo GetScoreByAppId(string scoreResponse) {
        try {
            var response = JSON.Parse(scoreResponse);
            var dataJson = response["data"].AsArray;
            for (int i = 0; i < dataJson.Count; i++) {
                var item = dataJson[i];
                ScoreInfo scoreInfo = new ScoreInfo(item["user"]["name"].Value, item["user"]["id"].Value,item["application"]["name"].Value, item["application"]["id"].Value, item["score"].AsLong, item["type"].Value);
                if (scoreInfo.appId == FB.AppId)
                    return scoreInfo;
            }
        } catch (Exception e) {
            Debug.LogError("GetScore response format is invalid. " + scoreResponse + " - "+e.Message);
        }
        return new ScoreInfo();
    }
    //achievements
	//https://developers.facebook.com/docs/howtos/achievements-and-scores/unity
    public void GetAchievements() {
        // Logged out, it logs in with only info and achievements queued; logged in, it requests
        // /me/achievements.
        if (!FB.IsLoggedIn) {
            autoLoadAchievements = true;
            Login(autoLoadInfo: true, autoLoadScore: false, autoLoadLeaderBoard: false, autoLoadAchievements: true, autoLoadPermissions: false);
        } else
            FB.API("/me/achievements/", HttpMethod.GET, GetAchievementsCallback);
    }

    private void GetAchievementsCallback(FBResult result) {
        gameController.PlayerAchievementsSuccess(GetAchievements(result.Text));
    }

    /// <summary>
    /// Builds each entry but keeps only those of this app. Any exception is logged and the matches
    /// found so far are returned, so the list is never null.
    /// </summary>
    private List<AchievementInfo> GetAchievements(string achievementReponse) {
        var achievementList = new List<AchievementInfo>();
        try {
            var response = JSON.Parse(achievementReponse);
            var dataJson = response["data"].AsArray;
            for (int i = 0; i < dataJson.Count; i++) {
                var item = dataJson[i];

                AchievementInfo achievementInfo = new AchievementInfo(item["id"].Value,
																item["from"]["name"].Value,
				                                                  	  item["from"]["id"].Value,
													                  item["application"]["name"].Value,
													                  item["application"]["id"].Value,
					                                                  item["data"]["achievement"]["id"].Value,
					                                                  item["data"]["achievement"]["url"].Value,
					                                                  item["data"]["achievement"]["type"].Value,
					                                                  item["data"]["achievement"]["title"].Value);
				if (item["application"]["id"].Value == FB.AppId)
					achievementList.Add(achievementInfo);
            }
        } catch (Exception e) {
            Debug.LogError("GetAchievements response format is invalid:  " + achievementReponse + " -- " + e.Message);
        }
        return achievementList;
    }


    /// <summary>
    /// Ends only the SDK session; isInit stays true, so a later Login goes straight to FB.Login.
    /// </summary>
    public void Logout() {
        FB.Logout();
    }
}
