// Stand-in for the game's Unity scenes, Boot and Game (Unity's scene files are not rebuilt): the
// objects that the scripts' inspector fields and look-ups name, wired as the scripts expect;
// blank placeholders for the art, the sounds and the movie; each button bound to the method it
// calls and named after it; animation events on the states whose animations call them;
// colliders from each actor's Left/Right/Top/Bottom and ground under the runner.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the Boot and Game scenes in code for Host. Start registers Boot and BuildGame under their
/// scene names and starts Boot, which holds only a camera, a Boot component and a LoadGame button.
/// BuildGame creates the camera, the Game component with the UI panels, labels and buttons it
/// refers to, the scenery layers with their chunk packs, the runner and the parked actors, and
/// assigns them to Game's fields. The small factories at the end do the wiring, with animation
/// events written as "State:Method:Delay" strings. Static fields carry state between factories
/// during a build, so BuildGame's order of steps matters.
/// </summary>
public static class Scenes {
	public const float GroundTop = 0.285f;	// ground top over a floor chunk's origin (street level)
	/// <summary>
	/// Set by BuildGame and BuildScenery; Program reads Game, Player and Scenery to print the
	/// world, and Game stays null until the Game scene has been built.
	/// </summary>
	public static Game Game;
	public static Runner Player;
	public static Transform Scenery;
	/// <summary>
	/// The parent of every spawnable actor. It is set in BuildActors before the first Spawnable
	/// call.
	/// </summary>
	static Transform pool;
	/// <summary>
	/// Counts the actors parked so far in this build; Spawnable uses it to give each actor its own
	/// x.
	/// </summary>
	static int parked;
	/// <summary>
	/// Created in BuildGame before BuildActors, because Spawnable copies both flashes into every
	/// actor it makes.
	/// </summary>
	static CrashShow crashFlash;
	static CrashShow kickFlash;

	// what Unity does at start: the Boot scene, with the Game scene ready for it to load
	public static void Start () {
		// Both builders are registered before the start, so Host can build the Game scene later by
		// name.
		Host.Register ("Boot", Boot);
		Host.Register ("Game", BuildGame);
		Host.Start ("Boot");
	}

	static void Boot () {
		Camera ();
		Boot boot = Obj ("Boot", null).AddComponent<Boot> ();
		Btn ("LoadGame", Ui ("Canvas", null).transform, boot.LoadGame);
	}

	static void Camera () {
		// The tag lets Camera.main, which Program.World uses, find this camera.
		GameObject cam = Obj ("Main Camera", null, 0, 0);
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ().backgroundColor = new Color (0.47f, 0.69f, 0.92f);
	}

	static void BuildGame () {
		Camera ();
		GameObject go = Obj ("Game", null);
		// Kept both locally and in the static field, which Program checks before printing the
		// world.
		Game g = Game = go.AddComponent<Game> ();
		for (int i = 0; i < 4; i++)
			Sound (go, "theme" + i, true);
		Obj ("Facebook", null).AddComponent<Facebook.IOSFacebookLoader> ();

		GameObject movie = Obj ("MovieScreen", null);
		DesktopVideo video = movie.AddComponent<DesktopVideo> ();
		video.Movie = new MovieTexture { name = "intro", duration = 20, audioClip = Clip ("intro") };
		movie.AddComponent<Renderer> ();
		movie.AddComponent<AudioSource> ();
		g.MovieScreen = movie;

		Transform ui = Ui ("Canvas", null).transform;
		g.UISound = ui.gameObject.AddComponent<AudioSource> ();
		g.UISoundMenu = Clip ("menu");
		g.UISoundOption = Clip ("option");
		g.UIBackground = Ui ("Background", ui);
		g.UIBackground.AddComponent<BackgroundUI> ();
		// A null entry leaves the animator without a starting state; the event calls FadeOutEnded
		// 0.5 s into BackgroundFadeOut.
		Animate (g.UIBackground, null, "BackgroundFadeOut:FadeOutEnded:0.5");
		g.UITitle = Label ("Title", ui).gameObject;
		g.UITitle.SetActive (false);

		// Panels are built inactive unless their last argument is true, so they stay off the
		// screen and out of FindButton until the game shows them.
		g.UISplash = Panel ("Splash", ui, "splash");
		Btn ("Menu", g.UISplash.transform, g.Menu);
		Btn ("SysResetVote", g.UISplash.transform, g.SysResetVote);
		Btn ("SysReset", g.UISplash.transform, g.SysReset);
		g.UIUnbox = Panel ("Unbox", ui, "unbox");
		Btn ("Unbox", g.UIUnbox.transform, g.Unbox).AddComponent<Flash> ();
		g.UIRateUs = Panel ("RateUs", ui, "rateus");
		g.UIEnd = Panel ("End", ui, "end");
		Btn ("GameEnd", g.UIEnd.transform, g.GameEnd);

		g.UIMenu = Panel ("MenuItems", ui);
		Transform menu = g.UIMenu.transform;
		Label ("Label", Btn ("Store", menu, g.Store).transform, 157);
		Label ("Label", Btn ("Audio", menu, g.Audio).transform, 155);
		Label ("Label", Btn ("Gesture", menu, g.Gesture).transform, 156);
		Label ("Label", Btn ("Statistics", menu, g.Statistics).transform, 159);
		Btn ("Credits", menu, g.Credits);
		// A lambda is used because HowToPlay takes a bool argument.
		Btn ("HowToPlay", menu, () => g.HowToPlay (true));
		Btn ("FacebookConnect", menu, g.FacebookConnect);

		g.UIAudio = Panel ("AudioSettings", ui);
		g.UIMusicValue = Label ("Value", Btn ("ToggleMusic", g.UIAudio.transform, g.ToggleMusic).transform);
		g.UISoundFxValue = Label ("Value", Btn ("ToggleSound", g.UIAudio.transform, g.ToggleSound).transform);

		g.UIGesture = Panel ("GestureSettings", ui);
		g.UITapOpt = GestureOption ("TapGesture", g.UIGesture.transform, g.TapGesture);
		g.UISwipeOpt = GestureOption ("SwipeGesture", g.UIGesture.transform, g.SwipeGesture);
		g.UIButtonOpt = GestureOption ("ButtonGesture", g.UIGesture.transform, g.ButtonGesture);
		g.UIGestureOpt = Panel ("GestureOpt", ui);

		g.UIStoreAdvice = Panel ("StoreAdvice", ui);
		g.StoreAdviceDescrip = Label ("Advice", g.UIStoreAdvice.transform);
		// A second button named "Store"; on the text interface it is reached as
		// "StoreAdvice/Store" when the menu's Store button is also active.
		Btn ("Store", g.UIStoreAdvice.transform, g.Store);
		g.UIStore = Panel ("StoreItems", ui);
		Transform store = g.UIStore.transform;
		g.StorePanel = Ui ("Items", store).GetComponent<RectTransform> ();
		// Each row gets a StoreFile with its type and price, and Add and Remove buttons bound to
		// it.
		StoreRow (g.StorePanel, PowerUpType.Taco, 10);
		StoreRow (g.StorePanel, PowerUpType.Life, 25);
		StoreRow (g.StorePanel, PowerUpType.CoinReplace, 5);
		StoreRow (g.StorePanel, PowerUpType.Shield, 10);
		StoreRow (g.StorePanel, PowerUpType.Enchilada, 15);
		g.StoreCoins = Label ("Coins", store);
		g.StoreSpending = Label ("Bill", store);
		g.StoreBuyBtn = Btn ("StoreBuy", store, g.StoreBuy);
		g.StoreClearBtn = Btn ("StoreClear", store, g.StoreClear);
		g.UIStoreBuy = Panel ("StoreBuyConfirm", ui);
		Transform buy = g.UIStoreBuy.transform;
		g.StoreBuyTacos = Label ("Tacos", buy);
		g.StoreBuyLives = Label ("Lives", buy);
		g.StoreBuy10Coins = Label ("TenPesoCoins", buy);
		g.StoreBuyShields = Label ("Shields", buy);
		g.StoreBuyEnchiladas = Label ("Enchiladas", buy);
		g.StoreBuyBill = Label ("Bill", buy);
		Btn ("StoreBuyOk", buy, g.StoreBuyOk);

		g.UIStatistics = Panel ("StatisticsValues", ui);
		Transform stats = g.UIStatistics.transform;
		g.UIBestScoreVal = Label ("BestScore", stats);
		g.UIAverageScoreVal = Label ("AverageScore", stats);
		g.UIGlobalScoreVal = Label ("GlobalScore", stats);
		g.UIExperienceVal = Label ("Experience", stats);
		g.UIChacalsVal = Label ("Chacals", stats);
		g.UIVersionIDVal = Label ("Version", stats);
		Btn ("StatsStore", stats, g.StatsStore);
		g.UIStatsStore = Panel ("InventoryValues", ui);
		Transform inv = g.UIStatsStore.transform;
		g.UICoinsVal = Label ("Coins", inv);
		g.UILives = Label ("Lives", inv);
		g.UITacos = Label ("Tacos", inv);
		g.UI10Pesos = Label ("TenPesoCoins", inv);
		g.UIShields = Label ("Shields", inv);
		g.UIEnchiladas = Label ("Enchiladas", inv);

		g.UIHowToPlay = Panel ("HowToPlaySlides", ui);
		g.UIHowToPlay.AddComponent<HowToPlay> ();
		Animate (g.UIHowToPlay, "HowToPlaySlide", "HowToPlaySlide:ManualControl:2");
		// Slide2 is built active, but it shows only while its parent HowToPlaySlides is active.
		g.UIHTPSlide2 = Panel ("Slide2", g.UIHowToPlay.transform, "slide2", true);
		g.UIHowToPlay.GetComponent<Animator> ().AddShow ("HowToPlaySlide", g.UIHTPSlide2);
		g.UIHTPSlide3Tap = Panel ("Slide3Tap", g.UIHowToPlay.transform, "slide3tap");
		g.UIHTPSlide3Swp = Panel ("Slide3Swipe", g.UIHowToPlay.transform, "slide3swipe");
		g.UIHTPSlide3Kbd = Panel ("Slide3Keyboard", g.UIHowToPlay.transform, "slide3keyboard");
		g.UIOkBtn = Btn ("HowToPlayOk", g.UIHowToPlay.transform, g.HowToPlayOk);
		g.UICredits = Panel ("CreditsRoll", ui, "credits");
		g.UIFacebook = Panel ("FacebookPanel", ui, "facebook");
		g.UIFBMessage = Label ("Message", g.UIFacebook.transform);
		g.UIFBShare = Panel ("Share", g.UIFacebook.transform, "share");
		Btn ("Menu", g.UIFacebook.transform, g.Menu);

		g.UISelectLevel = Panel ("LevelSelection", ui);
		g.UILevelOpt = new LevelButton[8];
		Image[][] stars = new Image[8][];
		for (int i = 0; i < 8; i++) {
			// The per-iteration copy gives each closure its own index from 0 to 7; a for-loop
			// variable is shared, so capturing i would pass 8 to every button.
			int level = i;
			GameObject b = Btn ("Level" + (i + 1), g.UISelectLevel.transform, () => g.SelectLevel (level));
			LevelButton lb = g.UILevelOpt [i] = b.AddComponent<LevelButton> ();
			lb.bkNormal = Art ("level");
			lb.bkSelected = Art ("levelSelected");
			Picture ("Lock", b.transform, "lock");
			// The button's number label is one-based: index 0 shows "1".
			Label ("Number", b.transform).text = (i + 1).ToString ();
			stars [i] = Stars (b.transform);
		}
		// One five-star array per level, handed out to Game's per-level fields.
		g.StarsLevel1 = stars [0];
		g.StarsLevel2 = stars [1];
		g.StarsLevel3 = stars [2];
		g.StarsLevel4 = stars [3];
		g.StarsLevel5 = stars [4];
		g.StarsLevel6 = stars [5];
		g.StarsLevel7 = stars [6];
		g.StarsLevel8 = stars [7];
		g.UIStarEmpty = Art ("star");
		g.UIStarFull = Art ("starFull");
		g.UISelectedLevel = Panel ("SelectedLevel", ui, "selected");
		g.UISelectedLevel.AddComponent<SelectedLevel> ();
		Animate (g.UISelectedLevel, "SelectedLevel", "SelectedLevel:Done:2");
		Picture ("Colour", g.UISelectedLevel.transform, "colour");
		Label ("Number", g.UISelectedLevel.transform);
		Label ("Description", g.UISelectedLevel.transform);

		g.UIHUD = Panel ("HUD", ui);
		g.UIHUD.AddComponent<HUD> ();
		// The HUD has two events: CountDownDone 3 s into HUDCountDown and FadeOutDone 0.5 s into
		// HUDFadeOut.
		Animate (g.UIHUD, null, "HUDCountDown:CountDownDone:3", "HUDFadeOut:FadeOutDone:0.5");
		Transform hud = g.UIHUD.transform;
		g.UIScore = Label ("Score", hud);
		g.UILife = new Image[4];
		for (int i = 0; i < 4; i++)
			g.UILife [i] = Picture ("Life" + (i + 1), hud, null);
		g.sLifeOn = Art ("lifeOn");
		g.sLifeOff = Art ("lifeOff");
		g.sLifeExtra = Art ("lifeExtra");
		g.UIPicture = Picture ("Picture", hud, "runner");
		g.UIBriefcase = Picture ("Briefcase", hud, "briefcase").gameObject;
		g.UIShield = Picture ("Shield", hud, "shield").gameObject;
		g.UIMeters = Label ("Meters", hud).gameObject;
		g.UICues = Panel ("Cues", ui, "cues");
		g.UICues.AddComponent<Cues> ();
		Animate (g.UICues, "Cues", "Cues:Done:3");

		g.UIGameOver = Panel ("GameOver", ui);
		g.UIGameOver.AddComponent<GameOver> ();
		Animate (g.UIGameOver, null, "GameOverFadeIn:SetButtons:1");
		Transform over = g.UIGameOver.transform;
		g.UIOverTitle = Label ("Title", over);
		g.UIOverScoreVal = Label ("Score", over);
		g.UIOverBestVal = Label ("Best", over);
		g.UIOverCoinsVal = Label ("Coins", over);
		g.UIFreeCoins = Btn ("GetFreeCoins", over, g.GetFreeCoins);
		Picture ("Gift", g.UIFreeCoins.transform, "gift");
		Label ("Label", g.UIFreeCoins.transform);
		Label ("Message", g.UIFreeCoins.transform);
		g.UIFreeCoins.AddComponent<CoinButton> ();
		g.UIEarnCoins = Panel ("EarnCoins", over, "earn");
		g.UIFacebookBtn = Btn ("FacebookConnect", over, g.FacebookConnect);

		g.UILevelCompleted = Panel ("LevelCompleted", ui);
		Transform done = g.UILevelCompleted.transform;
		g.UICompletedText = Label ("Title", done);
		g.UICompletedDescr = Label ("Description", done);
		g.UICompletedHead = Picture ("Head", done, null);
		g.UICompletedHappy = Art ("happy");
		g.UICompletedAngry = Art ("angry");
		g.UICompletedStar = Stars (done);
		Btn ("LevelCompletedEnd", done, g.LevelCompletedEnd);
		g.UICycleCompleted = Panel ("CycleCompleted", ui);
		Transform cycle = g.UICycleCompleted.transform;
		g.UICycleCompletedVal = Label ("Description", cycle);
		g.UICycleCompletedHead = Picture ("ChacalHead", cycle, null);
		g.ChacalHead = new Sprite[] { Art ("chacal"), Art ("chacalDisguised"), Art ("chacalFurious") };
		g.UICycleStar = Stars (cycle);
		Btn ("LevelCompletedEnd", cycle, g.LevelCompletedEnd);
		g.UILevelUnlocked = Panel ("LevelUnlocked", ui);
		g.UILevelUnlockedTxt = Label ("Text", g.UILevelUnlocked.transform);
		Btn ("LevelUnlockedEnd", g.UILevelUnlocked.transform, g.LevelUnlockedEnd);
		g.UIPresent = Panel ("Present", ui);
		g.UIPresntCoins = Label ("Coins", g.UIPresent.transform);
		Btn ("GetFreeCoinsEnd", g.UIPresent.transform, g.GetFreeCoinsEnd);
		g.UIAdWatched = Panel ("AdWatched", ui);
		g.UIAdWatchedTitle = Label ("Title", g.UIAdWatched.transform);
		g.UIAdWatchedDescrip = Label ("Description", g.UIAdWatched.transform);
		g.UIAdWatchedToogle = Panel ("Toggle", g.UIAdWatched.transform);

		g.UIMenuBtn = Btn ("Menu", ui, g.Menu);
		g.UIHomeBtn = Btn ("Splash", ui, g.Splash);
		g.UIIntroBtn = Btn ("Intro", ui, g.Intro);
		g.UIPlayBtn = Btn ("Play", ui, g.Play);
		g.UIRewindBtn = Btn ("Rewind", ui, g.Rewind);
		// These buttons are hidden at build time; Intro and the other root buttons stay active.
		foreach (GameObject b in new GameObject[] { g.UIMenuBtn, g.UIHomeBtn, g.UIPlayBtn, g.UIRewindBtn, g.UIOkBtn })
			b.SetActive (false);
		g.TouchMe = Picture ("TouchMe", ui, "finger").gameObject;

		// The flashes must exist before BuildActors, and BuildScenery must set Scenery before any
		// layer or chunk is made under it.
		crashFlash = Flash ("CrashFlash");
		kickFlash = Flash ("KickFlash");
		g.BackgroundLayer = BuildScenery ();
		g.PlayerPrefab = BuildRunner ();
		BuildActors (g);
	}

	static GameObject[] BuildScenery () {
		Scenery = Obj ("Scenery", null).transform;
		// Each layer gets a y position and a scroll speed; the Cloud chunks get a random gap of 0
		// to 2 between them.
		CloudControl cloud = Layer<CloudControl> ("Clouds", 0.6f, 0.1f);
		Pack<UniversalPackRandom> (cloud, Chunks ("Cloud", 4, 5, 0, 2));
		FarControl far = Layer<FarControl> ("Far", 3, 0.25f);
		Pack<UniversalPackRandom> (far, Chunks ("Skyline", 4, 5));
		Pack<UniversalPackAdditional> (far, Chunks ("Hills", 4, 5));
		MiddleControl middle = Layer<MiddleControl> ("Middle", 2, 0.5f);
		Pack<UniversalPackSecuential> (middle, Chunks ("Building", 4, 5));
		Pack<UniversalPackAdditional> (middle, Chunks ("Trees", 4, 5));
		NearControl near = Layer<NearControl> ("Near", 1.5f, 0.75f);
		GameObject[] shops = Chunks ("Shop", 7, 5);
		// The last two of the seven shop chunks are renamed, and the Fountain gets a looping
		// sound.
		shops [5].name = "Fountain";
		Sound (shops [5], "fountain", true);
		shops [6].name = "Kiosk";
		// Reserved is set to 2 on this pack and on the warehouse pack.
		Pack<UniversalPackInjectFirst> (near, shops).Reserved = 2;
		Pack<UniversalPackRandom> (near, Chunks ("Reeds", 4, 5));
		Pack<UniversalPackInjectAdditional> (near, Chunks ("Warehouse", 6, 5)).Reserved = 2;

		// The floor layer scrolls at speed 1, and the front layer faster at 1.2.
		FloorControl floor = Layer<FloorControl> ("Floor", 0.475f, 1);
		floor.SpaceTop = 1;
		floor.SpaceBottom = 0.6f;
		floor.MetroFrontHeight = 0.22f;
		Pack<FloorPack> (floor, Grounds (Chunks ("Street", 4, 5)));
		// The metro pack's PrefabList is an array of eight empty entries; its parts are the
		// prefabs set on the fields below.
		MetroPack metro = Pack<MetroPack> (floor, new GameObject[8]);
		metro.pTop = new GameObject[] { Part ("Ceiling0"), Part ("Ceiling1") };
		metro.pWall = new GameObject[] { Part ("Wall0"), Part ("Wall1") };
		metro.pFront = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			metro.pFront [i] = Part ("Platform" + i);
			// A 5 by 0.22 platform box centred at -0.11, so its top lies at the part's origin:
			// -0.11 + 0.11 = 0.
			Box (metro.pFront [i], 5, 0.22f, 0, -0.11f, false);
		}
		metro.pStationSign = Obj ("StationSign", Scenery);
		metro.pStationSign.AddComponent<SpriteRenderer> ();
		metro.pStationSign2 = Obj ("StationSign2", Scenery);
		metro.pStationSign2.AddComponent<SpriteRenderer> ();
		// Parts have no BackgroundPrefab, so Grounds gives them a width of 5; it returns the
		// array, hence [0].
		metro.pFloor1 = Grounds (Part ("Floor1")) [0];
		metro.pFloor2 = Grounds (Part ("Floor2")) [0];
		metro.pFloorTransition = Grounds (Part ("Landing")) [0];
		metro.pTopTransition = Part ("CeilingLanding");
		metro.pStepMetro = Part ("Step");
		metro.pStairTriggerDn = StairTrigger ("StairDown");
		metro.pStairTriggerUp = StairTrigger ("StairUp");
		// a dock ten wide, in two chunks so that the street after the last canal comes within a jump
		GameObject[] canal = Chunks ("Canal", 5, 5);
		canal [0].name = "Dock";
		canal [1].name = "Pier";
		// Dock and Pier are both grounded, so they form one solid stretch ten wide.
		Grounds (canal [0], canal [1]);
		for (int i = 2; i < 5; i++) {
			canal [i].AddComponent<Water> ();
			// A water trigger centred at 0.285 - 0.8 = -0.515 and one high, so its top lies at
			// -0.015, 0.3 below street level.
			Box (canal [i], 5, 1, 0, GroundTop - 0.3f - 0.5f, true);
		}
		Pack<UniversalPackAdditional> (floor, canal);
		Pack<UniversalPackAdditional> (floor, Grounds (Chunks ("Road", 4, 5)));

		FrontControl front = Layer<FrontControl> ("Front", 0.3f, 1.2f);
		Pack<UniversalPackRandom> (front, Lights (Chunks ("Lamp", 4, 5)));
		Pack<UniversalPackRandom> (front, Lights (Chunks ("Post", 4, 5)));
		// The six layers go back to Game.BackgroundLayer in this order, from clouds to front.
		return new GameObject[] { cloud.gameObject, far.gameObject, middle.gameObject, near.gameObject, floor.gameObject, front.gameObject };
	}

	static GameObject BuildRunner () {
		GameObject r = Obj ("Runner", null);
		// The Player tag identifies the runner.
		r.tag = "Player";
		Runner ru = Player = r.AddComponent<Runner> ();
		ru.sJump = Clip ("jump");
		ru.sKick = Clip ("kick");
		ru.sCrash = Clip ("crash");
		ru.sDrawn = Clip ("splash");
		ru.sDown = Clip ("down");
		ru.sUp = Clip ("up");
		r.AddComponent<Rigidbody2D> ();
		// The runner's box is PlayerW wide and centred on its pivot in y, spanning -0.5 to 0.5,
		// unlike actors, whose boxes sit on their base.
		Box (r, Runner.PlayerW, 1, (Runner.PlayerRight - Runner.PlayerLeft) / 2, 0, false);
		// The state name "Status=4" is passed whole, because Animate splits only at ':'.
		Animate (r, null, "Crash:CrashRun:1.5", "CrashIm:CrashRun:0.5", "Drawn:EndDrawn:1.5", "DrawnIm:EndDrawn:1",
			"Status=4:DrawnRecoverEnd:0.5", "Chacal:GotChacal:2");
		r.AddComponent<AudioSource> ();
		// Head sits 0.3 up under Body and carries the normal and attack head sprites.
		Transform head = Obj ("Head", Obj ("Body", r.transform).transform, 0, 0.3f).transform;
		Obj ("HeadNormal", head).AddComponent<SpriteRenderer> ().sprite = Art ("head");
		Obj ("HeadAttack", head).AddComponent<SpriteRenderer> ().sprite = Art ("headAttack");
		// The runner becomes Game.PlayerPrefab, and Player points at this same object.
		return r;
	}

	static void BuildActors (Game g) {
		// parked restarts at zero, so every build parks its first actor at x 100.
		pool = g.Pool = Obj ("Actors", null).transform;
		parked = 0;
		// a long float the runner runs along, carrying chickens; a runner that misses it hits its bumper
		Convoy convoy = Enemy<Convoy> ("Convoy", 20, 0.5f);
		// Unlike other enemies, the convoy's box is solid, so the runner can stand on it.
		convoy.GetComponent<BoxCollider2D> ().isTrigger = false;
		convoy.AutoPlayDx = 0.8f;
		// The bumper sits at x -10, the convoy's left edge given its width of 20. Its 0.3 by 0.45
		// box, offset by (0.15, 0.225), spans 0 to 0.3 across and 0 to 0.45 up from there.
		Box (Obj ("Bumper", convoy.transform, -10, 0), 0.3f, 0.45f, 0.15f, 0.225f, true).gameObject.AddComponent<SubActor> ();
		// The chickens are parked like any actor and are listed as the convoy's riders.
		convoy.EnemyList = Objects (Enemy<Actor> ("Chicken1", 0.5f, 0.6f), Enemy<Actor> ("Chicken2", 0.5f, 0.6f));
		Animate (convoy.gameObject, null, "Crash:EndCrash:0.5");
		Challenger stall = Enemy<Challenger> ("Stall", 2, 1);
		stall.AutoPlayDx = 1;
		stall.xAdjust = new float[] { 0.5f, 0 };
		stall.yAdjust = new float[] { 1.6f, 2.2f };
		Surprise gift = Item<Surprise> ("Gift", ActorType.Surprise, 0);
		gift.GiftObject = new Sprite[] { Art ("taco"), Art ("enchilada"), Art ("shield") };
		gift.GiftType = new ActorType[] { ActorType.ExtraLife, ActorType.Immortality, ActorType.Shield };
		gift.Selected = Obj ("Selected", gift.transform).AddComponent<SpriteRenderer> ();
		stall.Gift = gift;
		stall.Coin = Item<Actor> ("StallCoin", ActorType.Coin, 1);
		Actor bike = Enemy<Actor> ("Bike", 1.4f, 1);
		bike.Speed = 0.4f;
		bike.AutoPlayDx = 2;
		// The bike's jump, kick and briefcase distances are all set to 12.
		bike.MinDistanceJmp = bike.MinDistanceKck = bike.MinDistanceBrf = 12;
		g.W01Enemy = Objects (Enemy<Actor> ("Dog", 0.8f, 0.6f), Kickable (Enemy<Actor> ("TrashCan", 0.6f, 0.9f)), bike, convoy, stall, Enemy<Actor> ("Cat", 0.7f, 0.5f));

		Actor turnstile = Enemy<Actor> ("Turnstile", 0.5f, 0.9f);
		GameObject beeper = Obj ("Beeper", turnstile.transform);
		beeper.AddComponent<Beeper> ();
		Sound (beeper, "beep");
		// The beeper's trigger, centred at 2.15 and 2.5 high, spans 0.9 to 3.4, starting at the
		// top of the 0.9-high turnstile.
		Box (beeper, 0.5f, 2.5f, 0, 2.15f, true);
		g.W02Enemy = Objects (turnstile, Kickable (Enemy<Actor> ("Suitcase", 0.6f, 0.9f)), Enemy<Actor> ("Guard", 0.7f, 1), Enemy<Actor> ("Vendor", 1.2f, 1),
			Enemy<Actor> ("Drunk", 0.7f, 1), Kickable (Enemy<Actor> ("Bag", 0.6f, 0.9f)));

		// The same mariachi and crate objects go into every trajinera's lists; they are not copied
		// per trajinera.
		GameObject[] mariachis = Objects (Kickable (Enemy<Actor> ("Mariachi1", 0.6f, 0.9f)), Kickable (Enemy<Actor> ("Mariachi2", 0.6f, 0.9f)),
			Kickable (Enemy<Actor> ("Mariachi3", 0.6f, 0.9f)));
		GameObject[] crates = Objects (Kickable (Enemy<Actor> ("Crate1", 0.6f, 0.9f)), Kickable (Enemy<Actor> ("Crate2", 0.6f, 0.9f)));
		g.W03Enemy = Objects (Trajinera<TrajineraTandem2> ("Trajinera1", mariachis, crates), Trajinera<TrajineraTandem2> ("Trajinera2", mariachis, crates),
			Trajinera<TrajineraTandem3> ("Trajinera3", mariachis, crates), Trajinera<TrajineraTandem3> ("Trajinera4", mariachis, crates),
			Trajinera<TrajineraTandem2> ("Trajinera5", mariachis, crates));

		ChacalTruck truck = Enemy<ChacalTruck> ("Truck", 3, 1.6f);
		truck.Reward = 50;
		truck.AutoPlayDx = 1;
		// GetComponent returns the first source, the "truck" sound Spawnable added, which loops; a
		// second source then holds the explosion.
		truck.GetComponent<AudioSource> ().loop = true;
		Sound (truck.gameObject, "explosion");
		Animate (truck.gameObject, null, "Crash:End:1.5");
		Chacal chacal = Enemy<Chacal> ("Chacal", 0.8f, 1.4f);
		// The chacal's speed is negative, unlike the other actors set here.
		chacal.Speed = -1;
		chacal.Reward = 100;
		Animate (chacal.gameObject, null, "Damage:EndDamage:0.5", "Kick:EndKick:0.5", "Throw:ThrowDynamite:0.5");
		// Two boxes of the same size: Hit carries the "Chacal" tag, and Body carries a ChacalBody.
		Box (Obj ("Hit", chacal.transform), 0.8f, 1.4f, 0, 0.7f, true).gameObject.tag = "Chacal";
		Box (Obj ("Body", chacal.transform), 0.8f, 1.4f, 0, 0.7f, true).gameObject.AddComponent<ChacalBody> ();
		chacal.Head = Obj ("Head", chacal.transform, 0, 1.2f).AddComponent<SpriteRenderer> ();
		chacal.HeadNormal = new Sprite[] { Art ("chacal"), Art ("chacalDisguised"), Art ("chacalFurious") };
		chacal.HeadDamaged = new Sprite[] { Art ("chacalHurt"), Art ("chacalDisguisedHurt"), Art ("chacalFuriousHurt") };
		chacal.Briefcase = Obj ("Briefcase", chacal.transform, 0.3f, 0.5f).AddComponent<SpriteRenderer> ();
		chacal.DynamiteTr = Obj ("Hand", chacal.transform, -1, 1.8f).transform;
		chacal.DynamiteTr.gameObject.AddComponent<SpriteRenderer> ();
		DynamitePool dynamites = Obj ("DynamitePool", null).AddComponent<DynamitePool> ();
		dynamites.Money = Art ("money");
		dynamites.TNT = Art ("tnt");
		dynamites.Dynamite = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			Dynamite d = Kickable (Enemy<Dynamite> ("Dynamite" + (i + 1), 0.4f, 0.9f));
			d.Reward = 10;
			// The dynamite's rigidbody is kinematic, so physics does not move it.
			d.gameObject.AddComponent<Rigidbody2D> ().isKinematic = true;
			d.gameObject.AddComponent<SpriteRenderer> ();
			d.Truck = truck.gameObject;
			d.Chacal = chacal.gameObject;
			d.sHit = Clip ("hit");
			Animate (d.gameObject, null, "Crash:EndHit:0.3");
			dynamites.Dynamite [i] = d.gameObject;
		}
		chacal.Pool = dynamites;
		// The shooter and the thrower are children of the truck, placed above it at x -0.8 and
		// 0.6.
		Guarro1 shooter = Obj ("Guarro1", truck.transform, -0.8f, 1.6f).AddComponent<Guarro1> ();
		Animate (shooter.gameObject, null, "Shoot:ShootSound:0.3", "Shoot:Shoot:0.4");
		Sound (shooter.gameObject, "shot");
		shooter.SprayTr = Obj ("Gun", shooter.transform, -1.6f, -1.4f).transform;
		shooter.Spray = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			BulletSpray spray = Enemy<BulletSpray> ("Spray" + (i + 1), 0.8f, 0.5f);
			spray.Speed = 1;
			spray.AutoPlayDx = 3;
			Box (Obj ("Shell", spray.transform), 0.2f, 0.2f, 0.6f, 0.25f, true).gameObject.AddComponent<Cardrige> ();
			shooter.Spray [i] = spray.gameObject;
		}
		Guarro2 thrower = Obj ("Guarro2", truck.transform, 0.6f, 1.6f).AddComponent<Guarro2> ();
		Animate (thrower.gameObject, null, "Throw:ThrowDynamite:0.5");
		thrower.Pool = dynamites;
		thrower.DynamiteTr = Obj ("Hand", thrower.transform, -2.7f, 0.4f).transform;
		thrower.DynamiteTr.gameObject.AddComponent<SpriteRenderer> ();
		truck.Guarro1Tr = shooter.transform;
		truck.Guarro2Tr = thrower.transform;
		truck.Chacal = chacal.transform;
		g.W04Enemy = Objects (truck);

		// Six replaceable coins fill slots 0 to 5, and two briefcases worth 20 fill slots 6 and 7.
		GameObject[] coins = new GameObject[8];
		for (int i = 0; i < 6; i++) {
			ReplaceableCoin c = Item<ReplaceableCoin> ("Coin" + (i + 1), ActorType.Coin, 1);
			// A replaceable coin keeps NewReward 10 and the "coin10" art for its replacement.
			c.NewReward = 10;
			c.Replacement = Art ("coin10");
			Obj ("Sprite", c.transform).AddComponent<SpriteRenderer> ().sprite = Art ("coin");
			coins [i] = c.gameObject;
		}
		coins [6] = Item<Actor> ("Briefcase1", ActorType.Briefcase, 20).gameObject;
		coins [7] = Item<Actor> ("Briefcase2", ActorType.Briefcase, 20).gameObject;
		g.PfCoin = coins;
		g.PfExtraLife = Item<PowerUp> ("Taco", ActorType.ExtraLife, 0).gameObject;
		g.PfImmortality = Item<PowerUp> ("Enchilada", ActorType.Immortality, 0).gameObject;
		g.PfShield = Item<PowerUp> ("Shield", ActorType.Shield, 0).gameObject;
	}

	// ---- the parts the scenes are made of

	static GameObject Obj (string name, Transform parent, float x = 0, float y = 0) {
		// With a null parent the object stays at the root; SetParent with false keeps local
		// values, and the position is then set locally.
		GameObject g = new GameObject (name);
		g.transform.SetParent (parent, false);
		g.transform.localPosition = new Vector3 (x, y, 0);
		return g;
	}
	static GameObject Ui (string name, Transform parent) {
		// A RectTransform is added and no position is set, so UI objects stay at their parent's
		// origin.
		GameObject g = new GameObject (name);
		g.AddComponent<RectTransform> ();
		g.transform.SetParent (parent, false);
		return g;
	}
	static GameObject Panel (string name, Transform parent, string sprite = null, bool on = false) {
		GameObject g = Ui (name, parent);
		if (sprite != null)
			g.AddComponent<Image> ().sprite = Art (sprite);
		g.SetActive (on);
		return g;
	}
	static Text Label (string name, Transform parent, int id = 0) {
		GameObject g = Ui (name, parent);
		Text t = g.AddComponent<Text> ();
		// Only a positive id adds a TranslateMe with that StringId.
		if (id > 0)
			g.AddComponent<TranslateMe> ().StringId = id;
		return t;
	}
	static Image Picture (string name, Transform parent, string sprite) {
		Image i = Ui (name, parent).AddComponent<Image> ();
		if (sprite != null)
			i.sprite = Art (sprite);
		return i;
	}
	static GameObject Btn (string name, Transform parent, UnityAction call) {
		GameObject g = Ui (name, parent);
		// The button's Image has no sprite, so Program describes it by its name in brackets.
		g.AddComponent<Image> ();
		g.AddComponent<Button> ().onClick.AddListener (call);
		return g;
	}
	static GameObject GestureOption (string name, Transform parent, UnityAction call) {
		GameObject g = Btn (name, parent, call);
		Label ("Icon", g.transform);
		Label ("Caption", g.transform);
		return g;
	}
	static Image[] Stars (Transform parent) {
		Image[] s = new Image[5];
		for (int i = 0; i < 5; i++)
			s [i] = Picture ("Star" + (i + 1), parent, "star");
		return s;
	}
	static void StoreRow (Transform parent, PowerUpType type, int price) {
		// The row is named after the enum value, for example "Taco", and holds seven empty labels.
		GameObject row = Ui (type.ToString (), parent);
		foreach (string t in new string[] { "Name", "Description", "Price", "HaveLabel", "Have", "BuyLabel", "Buy" })
			Label (t, row.transform);
		StoreFile f = row.AddComponent<StoreFile> ();
		f.Type = type;
		f.Price = price;
		Btn ("Add", row.transform, f.Add);
		Btn ("Remove", row.transform, f.Remove);
	}
	static Sprite Art (string name) {
		// Each call makes a new Sprite, so two Art("star") calls give distinct objects with the
		// same name.
		return new Sprite { name = name };
	}
	static AudioClip Clip (string name) {
		return new AudioClip { name = name };
	}
	static AudioSource Sound (GameObject g, string clip, bool loop = false) {
		AudioSource s = g.AddComponent<AudioSource> ();
		s.clip = Clip (clip);
		s.loop = loop;
		return s;
	}
	// events: "State:Method:Delay"
	static Animator Animate (GameObject g, string entry, params string[] events) {
		// An existing Animator, such as the one Spawnable adds, is reused, and its entry is
		// overwritten even with null.
		Animator a = g.GetComponent<Animator> () ?? g.AddComponent<Animator> ();
		a.entry = entry;
		foreach (string e in events) {
			string[] p = e.Split (':');
			// "Crash:EndCrash:0.5" becomes state Crash, method EndCrash and a delay of 0.5 parsed
			// in the invariant culture; a string with fewer than two ':' throws
			// IndexOutOfRangeException.
			a.AddEvent (p [0], p [1], float.Parse (p [2], System.Globalization.CultureInfo.InvariantCulture));
		}
		return a;
	}
	static BoxCollider2D Box (GameObject g, float w, float h, float x, float y, bool trigger) {
		BoxCollider2D b = g.AddComponent<BoxCollider2D> ();
		b.size = new Vector2 (w, h);
		// The offset is relative to the object's pivot, so a centre of height / 2 puts the box's
		// bottom on the pivot.
		b.offset = new Vector2 (x, y);
		b.isTrigger = trigger;
		return b;
	}
	static CrashShow Flash (string name) {
		GameObject g = Obj (name, null);
		// A root object whose sprite shares its name; it enters the Flash state and calls End
		// after 0.5 s.
		g.AddComponent<SpriteRenderer> ().sprite = Art (name);
		Animate (g, "Flash", "Flash:End:0.5");
		return g.AddComponent<CrashShow> ();
	}

	static T Layer<T> (string name, float y, float speed) where T : Background, new() {
		// Layers go under Scenery, which BuildScenery must set first.
		T b = Obj (name, Scenery).AddComponent<T> ();
		b.Enabled = true;
		b.PositionY = y;
		b.ScrollSpeed = speed;
		return b;
	}
	static T Pack<T> (Background layer, GameObject[] chunks) where T : BackgroundPack, new() {
		// One layer can carry several packs, and each pack holds its own list of chunks.
		T p = layer.gameObject.AddComponent<T> ();
		p.PrefabList = chunks;
		return p;
	}
	static GameObject[] Chunks (string name, int count, float width, float spaceMin = 0, float spaceMax = 0) {
		GameObject[] l = new GameObject[count];
		for (int i = 0; i < count; i++) {
			// Chunks are named with their index, from "Cloud0" to "Cloud3", and share one sprite
			// name.
			l [i] = Obj (name + i, Scenery);
			l [i].AddComponent<SpriteRenderer> ().sprite = Art (name);
			BackgroundPrefab p = l [i].AddComponent<BackgroundPrefab> ();
			p.Width = width;
			// A random gap is used only when spaceMax exceeds spaceMin; the defaults of 0 and 0
			// turn it off.
			p.RandomSpace = spaceMax > spaceMin;
			p.SpaceMin = spaceMin;
			p.SpaceMax = spaceMax;
		}
		return l;
	}
	// a ground box the chunk's width, its top at street level
	static GameObject[] Grounds (params GameObject[] chunks) {
		foreach (GameObject c in chunks) {
			BackgroundPrefab p = c.GetComponent<BackgroundPrefab> ();
			// The box is centred at 0.285 - 0.5 = -0.215 and is one high, so its top lies at 0.285
			// and its bottom at -0.715; an object without a BackgroundPrefab gets a width of 5.
			Box (c, p == null ? 5 : p.Width, 1, 0, GroundTop - 0.5f, false);
		}
		return chunks;
	}
	static GameObject[] Lights (GameObject[] chunks) {
		foreach (GameObject c in chunks) {
			c.AddComponent<FrontLights> ();
			// Each chunk gets one inactive "Front10" child; Program counts the active ones as
			// lights.
			Obj ("Front10", c.transform).SetActive (false);
		}
		return chunks;
	}
	// a prefab for MetroPack to instantiate
	static GameObject Part (string name) {
		// The part is not put under any parent and is registered with Host.Prefab.
		GameObject g = new GameObject (name);
		g.AddComponent<SpriteRenderer> ().sprite = Art (name);
		Host.Prefab (g);
		return g;
	}
	static GameObject StairTrigger (string name) {
		GameObject g = Part (name);
		g.AddComponent<StairTrigger> ();
		// A thin trigger, 0.2 wide and one high, centred on the part.
		Box (g, 0.2f, 1, 0, 0, true);
		return g;
	}

	static GameObject[] Objects (params Actor[] actors) {
		GameObject[] l = new GameObject[actors.Length];
		for (int i = 0; i < actors.Length; i++)
			l [i] = actors [i].gameObject;
		return l;
	}
	// an actor waiting to be spawned: parked far from the others, its pivot at its base, its
	// box from Left/Right/Top/Bottom
	static T Spawnable<T> (string name, ActorType type, float width, float height, int reward) where T : Actor, new() {
		// Each actor gets its own x spot: the third actor parked (parked = 2) goes to (150, -50).
		// The "Respawn" tag keeps parked actors out of Program's actor list.
		GameObject g = Obj (name, pool, 100 + 25 * parked++, -50);
		g.tag = "Respawn";
		T a = g.AddComponent<T> ();
		a.Type = type;
		// The half-width goes into Left, Right and RightFull alike: width 0.6 gives 0.3 for each.
		a.Left = a.Right = a.RightFull = width / 2;
		a.Top = height;
		a.Reward = reward;
		a.AutoPlay = ActorAction.Jump;
		a.AutoPlayDx = 1.5f;
		a.MinDistanceBrf = 2;
		a.MinDistanceMov = 5;
		a.MinDistanceJmp = 4.5f;
		a.MinDistanceKck = 4;
		a.DieClip = Clip ("hit");
		a.CrashOn = crashFlash;
		a.KickOn = kickFlash;
		Box (g, width, height, 0, height / 2, true);
		g.AddComponent<Animator> ();
		// The actor's sound is named after it in lower case: "TrashCan" plays "trashcan".
		Sound (g, name.ToLowerInvariant ());
		return a;
	}
	static T Enemy<T> (string name, float width, float height) where T : Actor, new() {
		// Every enemy is worth 5 unless the caller changes Reward afterwards.
		return Spawnable<T> (name, ActorType.Enemy, width, height, 5);
	}
	static T Kickable<T> (T a) where T : Actor {
		// Kickable changes the actor itself and returns it, so it can be nested inside
		// Objects(...) calls.
		a.Dies = true;
		a.AutoPlay = ActorAction.Kick;
		a.AutoPlayDx = 1;
		return a;
	}
	static T Item<T> (string name, ActorType type, int reward) where T : Actor, new() {
		// Items are 0.5 square boxes and get shorter approach distances than enemies.
		T a = Spawnable<T> (name, type, 0.5f, 0.5f, reward);
		a.AutoPlayDx = 1;
		a.MinDistanceBrf = 1.5f;
		a.MinDistanceJmp = 2;
		a.MinDistanceKck = 1.5f;
		return a;
	}
	// a deck the runner stands on (solid, not a trigger), carrying a mariachi, and crates on a tandem of three
	static T Trajinera<T> (string name, GameObject[] riders, GameObject[] obstacles) where T : TrajineraTandem2, new() {
		// A 9 by 0.4 deck whose box is made solid below, so the runner can stand on it.
		T t = Enemy<T> (name, 9, 0.4f);
		t.GetComponent<BoxCollider2D> ().isTrigger = false;
		t.AutoPlayDx = 2.4f;
		t.MinDistanceJmp = t.MinDistanceKck = t.MinDistanceMov = 1.5f;
		t.MinDistanceBrf = 0;
		t.EnemyList = riders;
		t.Anchore = Obj ("Anchor", t.transform, 2, 0).transform;
		t.xAdjust = 0.5f;
		// Only a TrajineraTandem3 gets the obstacle list and a second anchor at x -1.
		TrajineraTandem3 t3 = t as TrajineraTandem3;
		if (t3 != null) {
			t3.ObstacleList = obstacles;
			t3.AnchoreObst = Obj ("ObstacleAnchor", t.transform, -1, 0).transform;
		}
		return t;
	}
}
