// Level 3, the game: the controller and its planes, the car, the spawners with their prefabs, the road.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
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
