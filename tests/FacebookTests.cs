/*
 * Exercises the game's Facebook features end to end: logging in from the menu, the friends board,
 * invites, shares, and the score and achievement posts that follow a round, then reads the posted
 * data back through FB.API with Graph. The second group builds FbUtil directly with a Controller
 * that only records what reaches it, and Answer feeds raw FBResult answers into FbUtil's callbacks
 * by reflection, so parsing and error mapping are tested without the menu. Those tests share the
 * static controller and fbUtil, which NewFbUtil sets again; this works because xUnit runs the
 * tests of one class one after another.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook;
using SimpleJSON;
using UnityEngine;
using Xunit;

// E: Facebook through the menu and a round, and FbUtil's parsing and error rules.
public class FacebookTests
{
	/// <summary>
	/// Used both as the URL put on Facebook and as the key checked among the game's unlocked
	/// achievements.
	/// </summary>
	const string Hunter = ApplicationData.AchievementsUrl.Bump.HUNTER;
	/// <summary>
	/// A CONFIG preference whose JSON turns FbPhotoUpload on; the share tests that pass it expect a
	/// photo to be posted.
	/// </summary>
	const string PhotoOn = "CONFIG\ts\t{\"config\":{\"FbPhotoUpload\":\"true\"}}";

	static List<string> Menu(params string[] prefs)
	{
		World.Start(prefs);
		// Seven seconds brings up the main menu, the same wait the other tests use.
		World.Run("wait 7");
		return World.Screen();
	}

	// What the user already has on Facebook from earlier play elsewhere.
	static void OnFacebook(string edge, string field, string value)
	{
		FB.Login(FbUtil.APP_PERMISSIONS);
		WWWForm form = new WWWForm();
		form.AddField(field, value);
		// Goes through FB directly rather than through the game's buttons, so the data is already
		// on Facebook when the game later logs in.
		FB.API("/me/" + edge, HttpMethod.POST, null, form);
	}

	static JSONArray Graph(string edge)
	{
		string text = null;
		FB.API("/me/" + edge, HttpMethod.GET, r => text = r.Text);
		// One frame is run so the callback can set text before it is parsed.
		World.Run("frames 1");
		return JSON.Parse(text)["data"].AsArray;
	}

	[Fact]
	public void LoginShowsTheNameAndGrantsTheLoginBonusOnce()
	{
		Assert.DoesNotContain("button WatchVideos", Menu());
		World.Run("click FbLogin", "wait 0.5");
		List<string> screen = World.Screen();
		// The shown name is the system user name cut to 9 characters; the friends board cuts it to
		// 10.
		Assert.Contains("text UserName: " + Utility.Truncate(Environment.UserName, 9), screen);
		Assert.Contains("button WatchVideos", screen);
		Assert.DoesNotContain("button FbLogin", screen);
		// The first login gives 600 coins and stores the permissions, all of them granted.
		Assert.Equal(600, CoinManager.instance.GetCoins());
		Assert.Equal("True", PlayerPrefs.GetString("FB_PERMISSIONS_KEY"));
		Assert.True(ApplicationData.instance.fbPermission.hasAllFbPermissions());
		FB.Logout();
		// Restart is expected to keep saved data, unlike Start, so the same 600 coins after
		// logging in again show that the bonus is not granted twice.
		World.Restart();
		World.Run("wait 3", "click FbLogin", "wait 0.5");
		Assert.Equal(600, CoinManager.instance.GetCoins());
	}

	[Fact]
	public void FriendsBoardRanksTheUserOnceTheyHaveAScore()
	{
		Assert.Contains("label Facebook connect to see friends", Menu());
		OnFacebook("scores", "score", "120");
		World.Run("click FbLogin", "wait 0.5");
		List<string> screen = World.Screen();
		Assert.Contains("label Rank#1", screen);
		int user = screen.IndexOf("label " + Utility.Truncate(Environment.UserName, 10));
		// The user's row follows the crown box, and the very next line is their score, 120.
		Assert.True(user > screen.IndexOf("box crown") && screen[user + 1] == "label 120");
		// Six boxes marked with # are listed.
		Assert.Equal(6, screen.FindAll(l => l.StartsWith("box #")).Count);
		Assert.Contains("label Kate", screen);
	}

	[Fact]
	public void ScoreOnFacebookReplacesTheTopScore()
	{
		Menu();
		OnFacebook("scores", "score", "4321");
		World.Run("click FbLogin", "wait 0.5");
		Assert.Contains("text TopScoreText: 4321", World.Screen());
		Assert.Equal(4321L, (long)ApplicationData.instance.topScore);
	}

	[Fact]
	public void InviteLogsInFirstThenSendsARequestForTheBonus()
	{
		Menu();
		World.Run("click FbInvite", "wait 0.5");
		// The first click only logs in, giving the 600-coin login bonus and no request; the second
		// sends the request and adds 100.
		Assert.True(FB.IsLoggedIn);
		Assert.False(World.Logged("Facebook app request"));
		Assert.Equal(600, CoinManager.instance.GetCoins());
		World.Run("click FbInvite", "wait 0.5");
		Assert.True(World.Logged("Facebook app request"));
		Assert.Equal(700, CoinManager.instance.GetCoins());
	}

	[Fact]
	public void ShareLogsInFirstThenPostsAScreenshotAndTheStoryForTheBonus()
	{
		Menu(PhotoOn);
		World.Run("click FbShare", "wait 0.5");
		Assert.True(FB.IsLoggedIn && ApplicationData.instance.fbPermission.write);
		// A second click half a second after the login posts no story yet; only after 2 s more
		// does a click post the photo and then the story, once, giving 600 + 100 = 700 coins.
		World.Run("click FbShare", "wait 0.5");
		Assert.False(World.Logged("Facebook feed story"));
		World.Run("wait 2", "click FbShare", "wait 0.5");
		int photo = EngineHost.Log.FindIndex(l => l.Contains("Facebook photo posted"));
		int story = EngineHost.Log.FindIndex(l => l.Contains("Facebook feed story"));
		Assert.True(photo >= 0 && story > photo);
		// The story text carries the runner post title.
		Assert.Contains(Constants.Facebook.POST_TITLE_RUNNER, EngineHost.Log[story]);
		Assert.Single(EngineHost.Log.FindAll(l => l.Contains("Facebook feed story")));
		Assert.Equal(700, CoinManager.instance.GetCoins());
	}

	// Plays the round to game over, adding points to the round's score first.
	static long PlayRound(long points)
	{
		// One wait and a tap at 288 512, then up to 60 one-second waits for NoThanks; if it never
		// shows, the loop ends and the click still runs.
		World.Run("wait 1", "tap 288 512");
		for (int i = 0; i < 60 && !World.Screen().Contains("button NoThanks"); i++) World.Run("wait 1");
		Score score = UnityEngine.Object.FindObjectOfType<GameController>().score;
		// Points are added just before NoThanks, so they count in the score that game over posts.
		score.AddScore(points);
		World.Run("click NoThanks", "wait 0.5");
		return score.GetScore();
	}

	[Fact]
	public void GameOverPostsTheHighScoreAndRecordsThePostedAchievement()
	{
		Menu();
		World.Run("click FbLogin", "wait 0.5", "click EnterGame");
		long score = PlayRound(5000);
		// The posted Facebook score, the top score and the obscured local top score all match the
		// round's score.
		Assert.Equal(score, Graph("scores")[0]["score"].AsLong);
		Assert.Equal(score, (long)ApplicationData.instance.topScore);
		Assert.Equal(score, ObscuredPrefs.GetLong("LOCAL_TOPSCORE_KEY"));
		// The first posted achievement's URL is also unlocked in the game.
		string first = Graph("achievements")[0]["data"]["achievement"]["url"].Value;
		Assert.True(ApplicationData.instance.IsAchievementUnlocked(first));
		// Write permission believed missing: the next post logs in, succeeds, and permissions are read again.
		ApplicationData.instance.fbPermission = new Permissions(true, true, true, false);
		World.Run("wait 4", "click Replay");
		// A lower second score still posts a second, different achievement, giving two unlocked,
		// and write permission is read again as granted.
		PlayRound(1500);
		JSONArray posted = Graph("achievements");
		Assert.Equal(2, posted.Count);
		Assert.NotEqual(first, posted[1]["data"]["achievement"]["url"].Value);
		Assert.Equal(2, ApplicationData.instance.CountUnlockedAchievements());
		Assert.True(ApplicationData.instance.fbPermission.write);
	}

	[Fact]
	public void TheNextStartSignsInWithTheKeptSessionScoreAndAchievements()
	{
		Menu();
		World.Run("click FbLogin", "wait 0.5", "click EnterGame");
		long score = PlayRound(320);
		int posted = Graph("achievements").Count;
		World.Restart();
		World.Run("wait 7");
		List<string> screen = World.Screen();
		Assert.Contains("text UserName: " + Utility.Truncate(Environment.UserName, 9), screen);
		Assert.Contains("text TopScoreText: " + score, screen);
		// After the restart the name and top score are back without clicking FbLogin, and the
		// achievement count on Facebook is unchanged, so nothing is posted again.
		Assert.True(posted > 0 && Graph("achievements").Count == posted);
	}

	[Fact]
	public void ShareVideoAfterARoundAlsoPostsAScreenshot()
	{
		Menu(PhotoOn);
		World.Run("click FbLogin", "wait 0.5", "click EnterGame");
		PlayRound(0);
		World.Run("wait 4", "click ShareVideo", "wait 0.5");
		Assert.True(World.Logged("Facebook photo posted"));
		// Exactly one photo ends up on Facebook.
		Assert.Equal(1, Graph("photos").Count);
	}

	[Fact]
	public void LoginUnlocksTheAchievementsPostedOnFacebook()
	{
		Menu();
		OnFacebook("achievements", "achievement", Hunter);
		World.Run("click FbLogin", "wait 0.5", "click Achievements");
		// The label keeps its double spaces; one of 13 achievements is unlocked from the Facebook
		// data.
		Assert.Contains("label 1  of  13", World.Screen());
		Assert.True(ApplicationData.instance.IsAchievementUnlocked(Hunter));
	}

	// FbUtil's rules, fed answers as the SDK would hand them over.
	class Controller : IFbUtil
	{
		/// <summary>
		/// Callbacks that carry data store it in a field, while PlayerInfoSuccess and the post
		/// results add a line to calls; a field still null means that callback never ran.
		/// </summary>
		public List<string> calls = new List<string>();
		public Permissions permissions;
		public ScoreInfo score;
		public List<ScoreInfo> scores;
		public List<AchievementInfo> achievements;
		public void HideGame() { }
		public void ShowGame() { }
		public void LoginSuccess() { }
		public void LoginFail(string error) { }
		public void PlayerInfoSuccess(PlayerInfo info) { calls.Add("info"); }
		public void PlayerScoreSuccess(ScoreInfo info) { score = info; }
		public void FriendsScoreSuccess(List<ScoreInfo> info) { scores = info; }
		public void PlayerAchievementsSuccess(List<AchievementInfo> info) { achievements = info; }
		public void PlayerPermissionsSuccess(Permissions info) { permissions = info; }
		public void PostScoreSuccess(bool success, int errorCode) { calls.Add("score " + success + " " + errorCode); }
		public void PostAchievementSuccess(bool success, int errorCode) { calls.Add("achievement " + success + " " + errorCode); }
	}

	/// <summary>
	/// Shared by the FbUtil tests and replaced by NewFbUtil at the start of each.
	/// </summary>
	static Controller controller;
	static FbUtil fbUtil;

	static void Answer(string callback, string text, string error = null)
	{
		// Finds the callback by name among public and non-public instance methods and calls it
		// with one FBResult built from the text and an optional error; with a wrong name GetMethod
		// returns null and the call throws.
		typeof(FbUtil).GetMethod(callback, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
			.Invoke(fbUtil, new object[] { new FBResult(text, error) });
	}

	static void NewFbUtil()
	{
		Menu();
		controller = new Controller();
		fbUtil = new FbUtil(controller, true, true, true, true, true);
	}

	static string Entry(string appId, string field, string value)
	{
		// Entry("999", "\"score\"", "900") gives one entry whose application id is 999, followed
		// by "score":900; the field name comes already quoted and the value is pasted in as raw
		// JSON.
		return "{\"user\":{\"id\":\"7\",\"name\":\"Ann\"},\"from\":{\"id\":\"7\",\"name\":\"Ann\"},\"application\":{\"name\":\"A\",\"id\":\"" + appId
			+ "\"}," + field + ":" + value + "}";
	}

	[Fact]
	public void PermissionsCountOnlyWhenGranted()
	{
		NewFbUtil();
		Answer("GetPermissionsCallback", "{\"data\":[{\"permission\":\"public_profile\",\"status\":\"granted\"},{\"permission\":\"email\",\"status\":\"declined\"},"
			+ "{\"permission\":\"user_friends\",\"status\":\"granted\"},{\"permission\":\"publish_actions\",\"status\":\"granted\"}]}");
		Permissions p = controller.permissions;
		// The declined email permission reads false and the three granted ones true, and the same
		// object is stored on ApplicationData.
		Assert.True(p.basic && !p.email && p.friends && p.write);
		Assert.Same(p, ApplicationData.instance.fbPermission);
		// 100 is also the count when nothing parses, so granting permissions adds no coins.
		Assert.Equal(100, CoinManager.instance.GetCoins());
		controller.permissions = null;
		// An empty data array is logged and never reaches PlayerPermissionsSuccess, so the field
		// reset to null stays null.
		Answer("GetPermissionsCallback", "{\"data\":[]}");
		Assert.True(World.Logged("DataList is null in permissions"));
		Assert.Null(controller.permissions);
	}

	[Fact]
	public void ScoresAndAchievementsOfOtherAppsAreLeftOut()
	{
		NewFbUtil();
		string scores = "{\"data\":[" + Entry("999", "\"score\"", "900") + "," + Entry(FB.AppId, "\"score\"", "42") + "]}";
		Answer("GetScoreCallback", scores);
		// Only this app's entry counts: 42 rather than 900.
		Assert.Equal(42L, controller.score.score);
		Answer("GetScoreCallback", "{\"data\":[" + Entry("999", "\"score\"", "900") + "]}");
		// With only another app's entry the callback still comes, with a score of 0.
		Assert.Equal(0L, controller.score.score);
		Answer("GetFriendsScoreCallback", scores);
		// The friends board keeps both entries.
		Assert.Equal(2, controller.scores.Count);
		string achieved = "{\"achievement\":{\"id\":\"5\",\"url\":\"" + Hunter + "\"}}";
		Answer("GetAchievementsCallback", "{\"data\":[" + Entry("999", "\"data\"", achieved) + "," + Entry(FB.AppId, "\"data\"", achieved) + "]}");
		// Of the two otherwise identical achievements, only this app's remains; Assert.Single
		// returns that one entry.
		Assert.Equal(FB.AppId, Assert.Single(controller.achievements).appId);
	}

	[Fact]
	public void EachLoaderCalledLoggedOutLogsInAndThenLoads()
	{
		NewFbUtil();
		// Each loader is called after logging out, on a new FbUtil built with the controller
		// alone; one frame later at least one result field must be set, and the loader's name is
		// the failure message.
		foreach (string loader in new[] { "GetPermissions", "GetScore", "GetFriendsScoreBoard", "GetAchievements" })
		{
			FB.Logout();
			controller = new Controller();
			fbUtil = new FbUtil(controller);
			typeof(FbUtil).GetMethod(loader).Invoke(fbUtil, null);
			World.Run("frames 1");
			Assert.True(controller.permissions != null || controller.score != null || controller.scores != null || controller.achievements != null, loader);
		}
	}

	[Fact]
	public void PostResultsMapErrorsTo403And400()
	{
		NewFbUtil();
		// Traced results: a body of true succeeds with 0; any other body without an error, such as
		// an id, fails with 1; an error naming 403 gives 403, one naming 400 gives 400, and any
		// other gives 1. For achievements an id body succeeds, and an error holding both 403 and
		// 400 gives 403.
		Answer("PostScoreCallBack", "true");
		Answer("PostScoreCallBack", "{\"id\":\"1\"}");
		Answer("PostScoreCallBack", "{}", "403 Forbidden: (#200) Requires extended permission: publish_actions");
		Answer("PostScoreCallBack", "{}", "400 Bad Request: (#100) score must be an integer");
		Answer("PostScoreCallBack", "{}", "500 Internal Server Error");
		Answer("PostAchievementCallBack", "{\"id\":\"9\"}");
		Answer("PostAchievementCallBack", "", "(#403) 400 both");
		Assert.Equal(new[] { "score True 0", "score False 1", "score False 403", "score False 400", "score False 1",
			"achievement True 0", "achievement False 403" }, controller.calls);
	}

	[Fact]
	public void AnswersThatDoNotParseGiveNothing()
	{
		NewFbUtil();
		// For HTML, a non-array data field and an empty body, no permissions and no player info
		// arrive, the score comes with 0, and the friends and achievement lists come empty.
		Answer("GetPermissionsCallback", "<html>");
		Answer("GetPlayerInfoCallback", "<html>");
		Answer("GetScoreCallback", "<html>");
		Answer("GetFriendsScoreCallback", "{\"data\":5}");
		Answer("GetAchievementsCallback", "");
		// An app request answer that does not parse leaves the coins at 100.
		fbUtil.appRequestCallback(new FBResult("<html>"));
		Assert.Null(controller.permissions);
		Assert.Empty(controller.calls);
		Assert.Equal(0L, controller.score.score);
		Assert.Empty(controller.scores);
		Assert.Empty(controller.achievements);
		Assert.True(World.Logged("GetScore response format is invalid"));
		Assert.Equal(100, CoinManager.instance.GetCoins());
	}
}
