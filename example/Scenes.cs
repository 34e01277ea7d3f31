// The scenes: builds levels 0 to 3 and the prefabs in code, as the game's scene files would.
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterLevel(0, Loader);
		EngineHost.RegisterLevel(1, StartBonus);
		EngineHost.RegisterLevel(2, MainMenu);
		EngineHost.RegisterLevel(3, Game);
	}

	// A new object, under parent when one is given.
	static GameObject Obj(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		return go;
	}

	static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component
	{
		return Obj(name, parent, tag).AddComponent<T>();
	}

	static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	static GUIText Text(string name, GameObject parent, float x, float y, int heightRatio = 30)
	{
		GUIText text = Add<GUIText>(name, parent);
		text.transform.position = new Vector3(x, y, 0);
		text.gameObject.AddComponent<AutoFontResize>().heightRatio = heightRatio;
		return text;
	}

	static EasyButton Button(string name, GameObject parent, GameObject receiver, string method)
	{
		EasyButton button = Add<EasyButton>(name, parent);
		button.NormalTexture = Tex(name);
		button.receiverGameObject = receiver;
		button.upMethodName = method;
		return button;
	}

	// A coins panel: the counter, both descriptions, the backgrounds and the coin pictures.
	static CoinsUIManager CoinsPanel(string name, GameObject parent, CoinEventsManager.BonusEvents bonus,
		CoinEventsManager.IncBuyEvents incBuy, string left = null, string right = null)
	{
		GameObject go = Obj(name, parent);
		CoinsUIManager panel = go.AddComponent<CoinsUIManager>();
		panel.bonusEventValue = bonus;
		panel.incBuyEventValue = incBuy;
		panel.background = CoinsUIManager.Background.Normal;
		panel.coinPic = CoinsUIManager.CoinPic.PlusCoin;
		panel.DescriptionLeft = left;
		panel.DescriptionRight = right;
		panel.coinsUIObject = go;
		panel.leftPeekBg = Obj("LeftPeekBg", go);
		panel.rightPeekBg = Obj("RightPeekBg", go);
		panel.normalBg = Obj("NormalBg", go);
		panel.upPeekBg = Obj("UpPeekBg", go);
		panel.plusCoinPic = Obj("PlusCoinPic", go);
		panel.normalCoinPic = Obj("NormalCoinPic", go);
		panel.coinCountGUIText = Text(name + "Coins", go, 0.5f, 0.5f);
		panel.descriptionGUITextLeft = Text(name + "Left", go, 0.3f, 0.5f);
		panel.descriptionGUITextRight = Text(name + "Right", go, 0.7f, 0.5f);
		go.AddComponent<LocalizeCoinsUIDescription>();
		return panel;
	}

	static GameObject CoinCounter(GameObject parent)
	{
		GameObject go = Obj("Coins", parent);
		go.AddComponent<UpdateCoins>();
		Text("CoinsText", go, 0.85f, 0.95f);
		return go;
	}

	static Score ScoreText(string name, GameObject parent)
	{
		Score score = Add<Score>(name, parent);
		score.scoreGuiText = Text(name + "Text", score.gameObject, 0.5f, 0.9f);
		return score;
	}

	// Level 0: the kept singletons, then the loader.
	static void Loader()
	{
		Add<InitializeTextStrings>("InitializeTextStrings");
		ApplicationData data = Add<ApplicationData>("ApplicationData");
		data.bumpPic = Tex("bump"); data.bumpPicLocked = Tex("bumpLocked");
		data.scorePic = Tex("score"); data.scorePicLocked = Tex("scoreLocked");
		data.timeSurvivalPic = Tex("timeSurvival"); data.timeSurvivalPicLocked = Tex("timeSurvivalLocked");
		Add<LocalAnalytics>("LocalAnalytics");
		Add<CoinManager>("CoinManager");
		Add<TipManager>("TipManager");
		Add<Tip>("Tip").tipSkin = new GUISkin();
		Add<Dialog>("Dialog").dialogSkin = new GUISkin();
		Add<Toast>("Toast");
		ShoppingItemList items = Add<ShoppingItemList>("ShoppingItemList");
		items.coinImage = Tex("coin");
		items.extralifeImage = Tex("extralife");
		OpenIABState iab = Add<OpenIABState>("OpenIABState");
		iab.googlePlay = new OpenIABState.GooglePlay();
		ShoppingPlane shop = Add<ShoppingPlane>("ShoppingPlane", iab.gameObject);
		shop.restoreButton = Button("Restore", shop.gameObject, shop.gameObject, "RestoreTransactions");
		shop.restoreButton.enable = false; // ShoppingPlane turns it on only on iOS
		shop.closeButtonTexture = Tex("Close");
		Add<AdvManager>("AdvManager");
		Add<ChartBoostListener>("ChartBoostListener");
		Add<UnityAdsState>("UnityAdsState");
		Add<EveryplayState>("EveryplayState");
		Add<LocalNotifications>("LocalNotifications");
		Add<ScreenResize>("ScreenResize");
		Add<GameService>("GameService");
		Add<WelrinorGoogleAnalytics>("WelrinorGoogleAnalytics");
		Add<EasyTouch>("EasyTouch");
		Add<LoadAppData>("LoadAppData");
	}

	// Level 1: the start bonus panel; the loader goes on to the menu after its delay.
	static void StartBonus()
	{
		CoinsPanel("StartBonus", null, CoinEventsManager.BonusEvents.StartBonus, CoinEventsManager.IncBuyEvents.None).AutoCheckVisibility = false;
		Add<LoadAppData>("LoadAppData").addDelay = true;
	}

	// Level 2: the main menu, its panels and the demo car.
	static void MainMenu()
	{
		GameObject menu = Obj("MainMenu");
		MainMenuController controller = menu.AddComponent<MainMenuController>();
		Button("EnterGame", menu, menu, "EnterGamePressed");
		controller.settingButton = Button("Settings", menu, menu, "SettingPressed");
		Button("Achievements", menu, menu, "AchievementPressed");
		Button("Shop", menu, menu, "ShoppingPressed");
		controller.fbConnectButton = Button("FbLogin", menu, menu, "FbLoginPressed");
		Button("FbInvite", menu, menu, "FbInvitePressed");
		Button("FbShare", menu, menu, "FbSharePressed");
		controller.watchVideosButton = Button("WatchVideos", menu, menu, "WatchVideosPressed");
		controller.rateMeLeftButton = Button("RateMeLeft", menu, menu, "RateMePressed");
		controller.rateMeRightButton = Button("RateMeRight", menu, menu, "RateMePressed");
		Button("MoreApps", menu, menu, "MoreAppsPressed");
		Button("Leaderboard", menu, menu, "LeaderboardButtonPressed");
		AttachEasyButton badge = Add<AttachEasyButton>("FbLoginBadge", menu);
		badge.easyButton = controller.fbConnectButton;

		GUITexture pic = Add<GUITexture>("ProfilePic", menu, "ProfilePic");
		pic.texture = Tex("profile");
		pic.transform.position = new Vector3(0.1f, 0.85f, 0);
		pic.transform.localScale = new Vector3(0.15f, 0.1f, 1);
		AspectRatioMaintainer square = pic.gameObject.AddComponent<AspectRatioMaintainer>(); // the picture is 100 x 100
		square.origWidth = 100; square.origHeight = 100;
		SpriteObj("Title", menu, 0, 3.2f).gameObject.AddComponent<AlightLeft>(); // the title sprite, kept at the left edge
		Text("UserName", menu, 0.3f, 0.85f).tag = "MainMenuUserNameLabel";
		ScoreText("TopScore", menu);
		CoinCounter(menu);
		CoinsPanel("FbLoginBonus", menu, CoinEventsManager.BonusEvents.FbLogin, CoinEventsManager.IncBuyEvents.None);
		CoinsPanel("FbInviteBonus", menu, CoinEventsManager.BonusEvents.FbInvite, CoinEventsManager.IncBuyEvents.None);
		CoinsPanel("FbShareBonus", menu, CoinEventsManager.BonusEvents.FbShare, CoinEventsManager.IncBuyEvents.None);
		LeaderBoard board = Add<LeaderBoard>("LeaderBoard", menu, "LeaderBoard");
		board.crown = Tex("crown");
		board.numPlayersInView = 3;
		board.width = 1; board.height = 0.2f;
		board.mySkin = new GUISkin();
		GameObject footer = Obj("Footer", menu);
		footer.AddComponent<Footer>();
		GUIText footerText = Text("FooterText", footer, 0.5f, 0.03f);
		footerText.transform.localScale = new Vector3(1, 0.06f, 1); // the bottom strip, where a tap opens the link
		footerText.gameObject.AddComponent<AnimateGuiText>();

		ToggleAudio music = Add<ToggleAudio>("Music");
		music.gameObject.AddComponent<AudioSource>();
		controller.backgroundMusic = music;

		PlayerController car = DemoCar();
		Setting setting = Add<Setting>("SettingPlane", null, "SettingPlane");
		setting.mainMenu = controller;
		setting.mainMenuSound = music;
		setting.playerLightManager = car.GetComponent<LightManager>();
		setting.playerController = car;
		setting.closeButtonTexture = Tex("Close");
		setting.subHeading = ""; // Setting sets only its heading
		setting.parentPlane = menu;
		Achievements achievements = Add<Achievements>("AchievementPlane", null, "AchievementPlane");
		achievements.closeButtonTexture = Tex("Close");
		achievements.parentPlane = menu;
	}

	// The menu's car: it shows the light and drag settings as they change.
	static PlayerController DemoCar()
	{
		GameObject car = Obj("DemoCar");
		car.AddComponent<InputMonoBehaviour>();
		car.AddComponent<SpriteRenderer>();
		car.AddComponent<Rigidbody2D>(); // PlayerController sets its velocity each frame
		Collision collision = Add<Collision>("CollisionAnim", car); // it hides its own object until a bump
		collision.collisionPrefab = EngineHost.Prefab("CollisionEffect");
		LightManager lights = car.AddComponent<LightManager>();
		lights.headLight = Obj("HeadLight", car);
		lights.spotLight = Obj("SpotLight", car);
		lights.starObj = Obj("Star", car);
		lights.magnetObj = Obj("Magnet", car);
		lights.powerCollected = car.AddComponent<AudioSource>();
		PlayerController player = car.AddComponent<PlayerController>();
		player.collisionAnimator = collision;
		player.collisionAudioSource = lights.powerCollected;
		player.drag = Obj("DragHandle", car);
		player.drag.AddComponent<BoxCollider2D>();
		car.AddComponent<RotateOnPlayerMoment>();
		return player;
	}
}
