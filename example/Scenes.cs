// The scenes: builds levels 0 to 3 and the prefabs in code, as the game's scene files would.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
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
		SetField(Add<Toast>("Toast"), "mySkin", new GUISkin());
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
		// The top score before the controller: its Start clears it, then the controller's Start shows the saved one.
		ScoreText("TopScore", menu);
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

	// Level 3, the game: the controller and its planes, the car, the spawners with their prefabs, the road.
	// Sets a field the scene file would set, private [SerializeField] ones too.
	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	static Sprite NewSprite(string name)
	{
		return Sprite.Create(Tex(name), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
	}

	static SpriteRenderer SpriteObj(string name, GameObject parent, float x = 0, float y = 0)
	{
		SpriteRenderer sr = Add<SpriteRenderer>(name, parent);
		sr.sprite = NewSprite(name);
		sr.transform.localPosition = new Vector3(x, y, 0);
		return sr;
	}

	static BoxCollider2D Trigger(GameObject go, float w, float h, float cy = 0)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(w, h);
		box.center = new Vector2(0, cy);
		return box;
	}

	static CircleCollider2D Circle(GameObject go, float r)
	{
		CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
		circle.isTrigger = true;
		circle.radius = r;
		return circle;
	}

	// An effect: a particle system with its renderer, sorted above the road, turned at random.
	static GameObject Effect(string name)
	{
		GameObject fx = EngineHost.Prefab(name);
		fx.AddComponent<ParticleSystemRenderer>();
		fx.AddComponent<ParticleSystem>();
		fx.AddComponent<VFXSorter>().sortingLayer = "Animations";
		fx.AddComponent<SetParticleSortingLayer>();
		fx.AddComponent<RandomRotation>();
		return fx;
	}

	// An enemy prefab: tag Enemy, a sprite (seen for the explosion), a body, the spin when killed, its script.
	static T EnemyPrefab<T>(string name, GameObject explosion, GameObject scorePopup) where T : Enemy
	{
		GameObject go = EngineHost.Prefab(name);
		go.tag = "Enemy";
		go.AddComponent<SpriteRenderer>().sprite = NewSprite(name);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<RotatingBackground>();
		T enemy = go.AddComponent<T>();
		enemy.explosion = explosion;
		enemy.globalScoreGameObj = scorePopup;
		return enemy;
	}

	// A gift: swings as it falls, flies to the car on touch.
	static GameObject Gift<T>(string name, GameObject explosion, GameObject popup) where T : EnemyGifts
	{
		GameObject go = EnemyPrefab<T>(name, explosion, popup).gameObject;
		Circle(go, 0.3f);
		go.AddComponent<RotatePendulum>();
		return go;
	}

	static void Game()
	{
		GameObject[] prefabs = GamePrefabs();
		GameObject explosion = prefabs[0], collisionFx = prefabs[1];

		// The controller first, so its Awake lays out the planes before the help plane's OnEnable.
		GameObject gcObj = Obj("GameController", null, "GameController");
		GameController gc = gcObj.AddComponent<GameController>();
		gcObj.AddComponent<AudioSource>();

		// The road: backgrounds, the scrolling road, the night overlay, its edges.
		GameObject road = Obj("Road");
		road.AddComponent<SpriteRenderer>();
		road.AddComponent<AnimateTextureUVs>().uvAnimationRate = new Vector2(0f, 0.5f);
		Animator roadAnimator = road.AddComponent<Animator>();
		SpriteRenderer bg1 = SpriteObj("Background1", null, 0, 0), bg2 = SpriteObj("Background2", null, 0, 10.24f);
		bg1.gameObject.AddComponent<SpriteResize>();
		bg2.gameObject.AddComponent<SpriteResize>();
		RoadBgInitializer bgInit = Add<RoadBgInitializer>("RoadBgInitializer");
		bgInit.beach = NewSprite("beach");
		bgInit.bg1 = bg1; bgInit.bg2 = bg2;
		SpriteRenderer nightOverlay = SpriteObj("NightOverlay", null);
		foreach (float x in new float[] { -2.4f, 2.4f })
		{
			GameObject edge = Obj(x < 0 ? "BoundaryLeft" : "BoundaryRight", null, "Boundary");
			edge.transform.position = new Vector3(x, 0, 0);
			edge.AddComponent<Boundary>();
			Trigger(edge, 0.5f, 10.24f);
		}
		// Below the road, low enough that the car's drag handle never reaches it.
		GameObject destroyer = Obj("Destroyer");
		destroyer.transform.position = new Vector3(0, -8f, 0);
		destroyer.AddComponent<Destroyer>();
		Trigger(destroyer, 12f, 2f);

		// The car.
		GameObject car = Obj("Player", null, "Player");
		car.transform.position = new Vector3(0, -3f, 0);
		car.AddComponent<SpriteRenderer>();
		car.AddComponent<Rigidbody2D>();
		Trigger(car, 0.8f, 1.7f);
		car.AddComponent<InputMonoBehaviour>();
		LightManager lights = car.AddComponent<LightManager>();
		lights.headLight = SpriteObj("HeadLight", car, 0, 1.5f).gameObject;
		lights.spotLight = SpriteObj("SpotLight", car, 0, 2.5f).gameObject;
		lights.starObj = SpriteObj("Star", car).gameObject;
		lights.magnetObj = SpriteObj("Magnet", car).gameObject;
		lights.powerCollected = car.AddComponent<AudioSource>();
		Collision collision = Add<Collision>("CollisionAnim", car);
		collision.collisionPrefab = collisionFx;
		PlayerController player = car.AddComponent<PlayerController>();
		player.explosion = explosion;
		player.collisionAnimator = collision;
		player.collisionAudioSource = car.AddComponent<AudioSource>();
		// The finger holds the car from below: the handle covers the car and the road under it.
		player.drag = Obj("DragHandle", car);
		player.drag.transform.localPosition = new Vector3(0, 0, -0.1f); // nearer the camera: picked before the car
		Trigger(player.drag, 1.6f, 3f, -0.6f);

		// The spawners above the road.
		GameObject spawner = Obj("EnemySpawner");
		spawner.transform.position = new Vector3(0, 6.5f, 0);
		EnemySpawner enemies = spawner.AddComponent<EnemySpawner>();
		enemies.enemies = new GameObject[] { prefabs[2], prefabs[3], prefabs[4] };
		enemies.enemyWeight = new int[] { 1, 1, 3 };
		CoinSpawner coins = Add<CoinSpawner>("CoinSpawner");
		coins.transform.position = new Vector3(0, 6f, 0);
		coins.enemies = new GameObject[] { prefabs[5], prefabs[6], prefabs[7] };
		coins.enemyWeight = new int[] { 18, 1, 1 };

		// Day and night.
		BackgroundManager bgManager = Add<BackgroundManager>("BackgroundManager");
		bgManager.nightOverlay = nightOverlay;
		bgManager.playerLights = lights;
		bgManager.animator = roadAnimator;
		GameAudioManager music = bgManager.gameObject.AddComponent<GameAudioManager>();
		music.dayAudio = Add<AudioSource>("DayMusic", bgManager.gameObject);
		music.nightAudio = Add<AudioSource>("NightMusic", bgManager.gameObject);
		bgManager.bgAudioManager = music;

		// The GUI plane: pause, score, coins. The layover holds play.
		GameObject guiPlane = Obj("GuiPlane", gcObj);
		gc.pauseButton = Button("Pause", guiPlane, gcObj, "OnPause");
		gc.score = ScoreText("Score", guiPlane);
		gc.coinStatusGUIPlane = CoinCounter(guiPlane);
		GameObject layover = Obj("LayoverPlane", gcObj);
		gc.playButton = Button("Play", layover, gcObj, "OnPlay");
		GameObject recording = Obj("RecordingPlane", gcObj);
		Add<GUITexture>("RecordingIcon", recording).texture = Tex("recording");

		// Continue: its price, continue and no thanks; buying coins when short.
		GameObject continuePlane = Obj("ContinuePlane", gcObj);
		CoinsPanel("ContinuePrice", continuePlane, CoinEventsManager.BonusEvents.None, CoinEventsManager.IncBuyEvents.Continue);
		Button("Continue", continuePlane, gcObj, "Continue");
		Button("NoThanks", continuePlane, gcObj, "GameOver");
		BuyCoinsPlane buyCoins = Add<BuyCoinsPlane>("BuyCoinsPlane", gcObj);
		buyCoins.mySkin = new GUISkin();
		buyCoins.closeButtonTexture = Tex("Close");

		// Game over: the panels, replay, menu and the video buttons.
		GameObject gameOver = Obj("GameOverPlane", gcObj);
		GameOverController goc = gameOver.AddComponent<GameOverController>();
		goc.mySkin = new GUISkin();
		SetField(goc, "highScorePic", Tex("highScore"));
		SetField(goc, "highscoreAnim", Obj("HighScoreAnim", gameOver));
		SetField(goc, "achievAnim", Obj("AchievementAnim", gameOver));
		SetField(goc, "everyPlayShareBonusUI", CoinsPanel("EveryplayShareBonus", gameOver, CoinEventsManager.BonusEvents.EveryplayShare, CoinEventsManager.IncBuyEvents.None).gameObject);
		SetField(goc, "menuButton", Button("Menu", gameOver, gameOver, "MenuButtonClick"));
		SetField(goc, "reloadButton", Button("Replay", gameOver, gameOver, "ReloadButtonClick"));
		SetField(goc, "everyPlayShareButton", Button("ShareVideo", gameOver, gameOver, "ShareVideoButtonClick"));
		SetField(goc, "everyPlayWatchVideoButton", Button("WatchVideo", gameOver, gameOver, "WatchVideoButtonClick"));
		SetField(goc, "bgroundSprite", SpriteObj("GameOverBg", gameOver));
		SetField(goc, "bgroundSpriteColor", SpriteObj("GameOverBgColor", gameOver));
		SetField(goc, "scoreGUI", Text("GameOverScore", gameOver, 0.5f, 0.8f));
		GUIText replayText = Text("ReplayText", gameOver, 0.5f, 0.3f);
		replayText.text = "Share your replay";
		SetField(goc, "everyPlayReplayText", replayText);

		// The help plane, built active and after the controller: its OnEnable stops time for a new
		// player or closes it at once (starting the round) for the others.
		GameObject help = Obj("HelpPlane", gcObj);
		help.AddComponent<HelpPlane>().gc = gc;
		HelpPlaneText helpText = help.AddComponent<HelpPlaneText>();
		helpText.tiltIcon = SpriteObj("TiltIcon", help);
		helpText.dragIcon = SpriteObj("DragIcon", help);
		helpText.moveHelp = Text("MoveHelp", help, 0.5f, 0.6f);
		helpText.switchHelp = Text("SwitchHelp", help, 0.5f, 0.5f);
		helpText.settingHelp = Text("SettingHelp", help, 0.5f, 0.4f);
		GUITexture settingIcon = Add<GUITexture>("HelpSetting", help);
		settingIcon.texture = Tex("setting");
		settingIcon.transform.position = new Vector3(0.85f, 0.4f, 0);
		settingIcon.transform.localScale = new Vector3(0.1f, 0.06f, 1);
		HitGuiElement settingHit = settingIcon.gameObject.AddComponent<HitGuiElement>();
		settingHit.reciever = help;
		settingHit.methodName = "SettingButtonPressed";
		// Its close button: a GUITexture button on unscaled time, since time stops under the help.
		GUITexture closeIcon = Add<GUITexture>("HelpClose", help);
		closeIcon.transform.position = new Vector3(0.9f, 0.92f, 0);
		closeIcon.transform.localScale = new Vector3(0.1f, 0.06f, 1);
		WelrinorButton close = closeIcon.gameObject.AddComponent<WelrinorButton>();
		close.myGuiTexture = closeIcon;
		close.normal = Tex("close");
		close.hover = Tex("closeHover");
		close.reciever = help;
		close.methodName = "CloseButtonPressed";

		gc.flipShader = bgManager;
		gc.gameOverPlane = gameOver;
		gc.guiPlane = guiPlane;
		gc.layoverPlane = layover;
		gc.recordingPlane = recording;
		gc.continuePlane = continuePlane;
		gc.buyCoinsPlane = buyCoins.gameObject;
		gc.helpPlane = help;
		gc.playerController = player;
		gc.enemySpawner = spawner;
	}

	// The prefabs, built once as assets are (again after a fresh world destroyed them): explosion,
	// collision effect, truck, dragon, UFO, coin, star, magnet.
	static GameObject[] gamePrefabs;
	static GameObject[] GamePrefabs()
	{
		if (gamePrefabs != null && Array.TrueForAll(gamePrefabs, p => p != null)) return gamePrefabs;
		GameObject explosion = Effect("Explosion");
		GameObject collisionFx = Effect("CollisionEffect");
		GameObject popup = EngineHost.Prefab("ScorePopup");
		popup.AddComponent<Animator>();
		popup.AddComponent<AnimateOnEnable>();

		EnemyTruck truck = EnemyPrefab<EnemyTruck>("Truck", explosion, popup);
		Trigger(truck.gameObject, 0.9f, 2.1f);
		truck.gameObject.AddComponent<AudioSource>();
		truck.gameObject.AddComponent<PlayAudioPlayerDistance>().playerDistance = 4f; // the horn
		truck.spotLight = Obj("TruckSpotLight", truck.gameObject);
		EnemyDragon dragon = EnemyPrefab<EnemyDragon>("Dragon", explosion, popup);
		Trigger(dragon.gameObject, 0.9f, 1.2f);
		dragon.gameObject.AddComponent<AudioSource>();
		EnemyUfo ufo = EnemyPrefab<EnemyUfo>("Ufo", explosion, popup);
		Circle(ufo.gameObject, 0.4f);

		GameObject coin = Gift<EnemyCoin>("Coin", explosion, popup);
		GameObject star = Gift<EnemyStar>("StarGift", explosion, popup);
		GameObject magnet = Gift<EnemyGiftMagnet>("MagnetGift", explosion, popup);

		return gamePrefabs = new GameObject[] { explosion, collisionFx, truck.gameObject, dragon.gameObject, ufo.gameObject, coin, star, magnet };
	}
}
