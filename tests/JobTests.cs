// One test a job of ../shared/JOBS.md, run through example/'s scenes as a user would.
using System;
using System.Diagnostics;
using System.IO;
using Facebook;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the example's scenes through Play. It starts the game fresh, or with
/// Start(false) restarts it on the prefs file that the earlier run kept. It sends clicks, keys and
/// waits with Play.Do, or lets frames pass with Play.Until, and checks the screen text that these
/// return or that Program.Show prints. Host, Scenes and the prefs file are shared static state, so
/// the tests depend on Play's assembly setting that runs them one at a time. They also depend on
/// the random being seeded with 1 at every start, which fixes numbers such as scores. Until turns
/// its limit into 60 host steps a second and can let the autoplayer press keys.
/// </summary>
public class JobTests {
	[Fact]
	public void J01_TheBootButtonLoadsTheGameScene () {
		// Start deletes the saved data, seeds the random and clicks LoadGame; on a fresh start the
		// first Game screen offers Unbox.
		string s = Play.Start ();
		Assert.Equal ("Game", Host.Scene);
		// Same checks that Game.Instance is the very object the scenes built, not just an equal
		// one.
		Assert.Same (Play.Game, Game.Instance);
		Assert.Contains ("[Unbox]", s);
	}

	[Fact]
	public void J02_AFirstRunUnboxesAndSavesTheStarterPack () {
		Play.Start ();
		string s = Play.Do ("click Unbox");
		Assert.Contains ("Taco | Price: 10 pesos | Have: 3", s);
		Assert.Contains ("Life | Price: 25 pesos | Have: 0", s);
		Assert.Contains ("CoinReplace | Price: 5 pesos | Have: 3", s);
		Assert.Contains ("Shield | Price: 10 pesos | Have: 1", s);
		Assert.Contains ("Enchilada | Price: 15 pesos | Have: 1", s);
		// The restart keeps the prefs file, so the counts below can only come from what the
		// unboxing saved.
		Play.Start (false);
		s = Play.Do ("click Menu", "click Statistics", "click StatsStore");
		Assert.Contains ("Coins: 0 | Lives: 4 | Tacos: 3 | TenPesoCoins: 3 | Shields: 1 | Enchiladas: 1", s);
	}

	[Fact]
	public void J03_TheIntroVideoPlaysAndReturnsToTheSplash () {
		Play.Start ();
		string s = Play.Do ("click Unbox", "click Splash");
		Assert.Contains ("Splash <splash>", s);
		Assert.Contains ("music: theme0", s);
		// The intro turns the music off and hides the splash while the video plays; 21 seconds
		// later it has ended, and the splash and theme0 are back.
		s = Play.Do ("click Intro");
		Assert.Contains ("music: off | video: playing", s);
		Assert.DoesNotContain ("Splash <splash>", s);
		s = Play.Do ("wait 21");
		Assert.DoesNotContain ("video", s);
		Assert.Contains ("Splash <splash>", s);
		Assert.Contains ("music: theme0", s);
	}

	[Fact]
	public void J04_ScreensSwapAndEscapeGoesBackThenQuits () {
		Play.Start ();
		Play.Do ("click Unbox", "click Splash");
		Assert.Contains ("[Credits]", Play.Do ("click Menu"));
		string s = Play.Do ("click Credits");
		Assert.Contains ("CreditsRoll <credits>", s);
		Assert.DoesNotContain ("[Credits]", s);
		// Two screens are opened after the menu, so the first Escape returns to the menu (its
		// Credits button) and the second to the splash.
		Assert.Contains ("AudioSettings", Play.Do ("click Menu", "click Audio"));
		Assert.Contains ("[Credits]", Play.Do ("key Escape"));
		Assert.Contains ("Splash <splash>", Play.Do ("key Escape"));
		// A third Escape from the splash quits, which the host records in Quitted.
		Assert.False (Host.Quitted);
		Play.Do ("key Escape");
		Assert.True (Host.Quitted);
	}

	[Fact]
	public void J05_AudioSettingsSwitchAndAreSaved () {
		Play.Start ();
		Play.Do ("click Unbox", "click Splash", "click Menu", "click Audio");
		string s = Play.Do ("click ToggleMusic");
		Assert.Contains ("[ToggleMusic] | Value: OFF", s);
		Assert.Contains ("music: off", s);
		s = Play.Do ("click ToggleSound");
		Assert.Contains ("[ToggleSound] | Value: OFF", s);
		Assert.DoesNotContain ("sounds:", Play.Do ("click Menu"));
		// After the restart both toggles still read OFF and the music stays off, until ToggleMusic
		// turns it back to theme0.
		Play.Start (false);
		s = Play.Do ("click Menu", "click Audio");
		Assert.Contains ("[ToggleMusic] | Value: OFF", s);
		Assert.Contains ("[ToggleSound] | Value: OFF", s);
		Assert.Contains ("music: off", s);
		s = Play.Do ("click ToggleMusic");
		Assert.Contains ("[ToggleMusic] | Value: ON", s);
		Assert.Contains ("music: theme0", s);
	}

	[Fact]
	public void J06_TheChosenControlIsHighlightedAndItsSlideShown () {
		Play.Start ();
		Play.Do ("click Unbox", "click Splash", "click Menu", "click Gesture");
		string s = Play.Do ("click SwipeGesture");
		// #FFFF00 marks the chosen control; picking Tap takes the mark off Swipe.
		Assert.Contains ("[SwipeGesture] #FFFF00", s);
		s = Play.Do ("click TapGesture");
		Assert.Contains ("[TapGesture] #FFFF00", s);
		Assert.DoesNotContain ("[SwipeGesture] #FFFF00", s);
		// The OK button only appears after a wait (see J10), so 2.5 seconds pass first; the third
		// slide then matches the tap control.
		s = Play.Do ("click Menu", "click HowToPlay", "wait 2.5", "click HowToPlayOk");
		Assert.Contains ("Slide3Tap <slide3tap>", s);
	}

	[Fact]
	public void J07_TheStoreBillsAndBuysWithTheCoins () {
		// GameOver plays the first level with no key until the game-over buttons show; the free
		// coins then give 10.
		Play.GameOver ();
		Play.Do ("click GetFreeCoins", "click GetFreeCoinsEnd", "click Menu");
		string s = Play.Do ("click Store");
		Assert.Contains ("Coins: 10 | Bill: 0", s);
		Assert.Contains ("CoinReplace | Price: 5 pesos | Have: 2", s);
		// Two shields at 10 each bill 20, more than the 10 coins, so the bill is red and only
		// StoreClear is offered; removing one makes it 10, green, and StoreBuy appears.
		Assert.Contains ("Bill: 20 #C74040 | [StoreClear]", Play.Do ("click Shield/Add", "click Shield/Add"));
		s = Play.Do ("click Shield/Remove");
		Assert.Contains ("Bill: 10 #40C740 | [StoreBuy] | [StoreClear]", s);
		Assert.Contains ("Shield | Price: 10 pesos | Have: 1 | Buy: 1", s);
		s = Play.Do ("click StoreBuy");
		Assert.Contains ("Tacos: 0 | Lives: 0 | TenPesoCoins: 0 | Shields: 1 | Enchiladas: 0 | Bill: 10 pesos", s);
		s = Play.Do ("click StoreBuyOk");
		// Paying takes the coins from 10 to 0 and the shields from 1 to 2.
		Assert.Contains ("Coins: 0 | Bill: 0", s);
		Assert.Contains ("Shield | Price: 10 pesos | Have: 2 | Buy: 0", s);
		Assert.Contains ("CoinReplace | Price: 5 pesos | Have: 2 | Buy: 0", s);
		Play.Start (false);
		// Lives 1 and Tacos 2 here compare with the 4 and 3 that J02 reads right after unboxing.
		Assert.Contains ("Coins: 0 | Lives: 1 | Tacos: 2 | TenPesoCoins: 2 | Shields: 2", Play.Do ("click Menu", "click Statistics", "click StatsStore"));
	}

	[Fact]
	public void J08_PlayingWithFewSuppliesGivesTheStoreAdvice () {
		Play.GameOver ();
		// The advice names what is short, here a taco, and its Store button leads to the store
		// items.
		string s = Play.Do ("click Play");
		Assert.Contains ("Advice: Before you play, you are short of: / a taco to fill your lives | [Store]", s);
		Assert.Contains ("StoreItems", Play.Do ("click Store"));
	}

	[Fact]
	public void J09_StatisticsShowTheScoresAndTheInventory () {
		Play.FirstLevelCompleted ();
		string s = Play.Do ("click LevelCompletedEnd", "click LevelUnlockedEnd", "wait 2.1", "click Menu", "click Statistics");
		// With one game played, the best, average and global scores are all 281, the same number
		// that the coins show.
		Assert.Contains ("StatisticsValues | BestScore: 281 | AverageScore: 281 | GlobalScore: 281 | Experience: 0 | Chacals: 0 | Version: 1.0", s);
		s = Play.Do ("click StatsStore");
		Assert.Contains ("Title: Inventory", s);
		Assert.Contains ("Coins: 281 | Lives: 4 | Tacos: 3 | TenPesoCoins: 2 | Shields: 1 | Enchiladas: 1", s);
	}

	[Fact]
	public void J10_HowToPlayShowsItsSlidesThenTheGameOrTheMenu () {
		Play.Start ();
		string s = Play.Do ("click Unbox", "click Splash", "click Menu", "click Play");
		Assert.Contains ("Slide2 <slide2>", s);
		// The OK button shows between 1.5 and 2.1 seconds into the slide: absent at 1.5, present
		// 0.6 seconds later.
		Assert.DoesNotContain ("[HowToPlayOk]", Play.Do ("wait 1.5"));
		Assert.Contains ("[HowToPlayOk]", Play.Do ("wait 0.6"));
		Assert.Contains ("Slide3Keyboard <slide3keyboard>", Play.Do ("click HowToPlayOk"));
		s = Play.Do ("click HowToPlayOk");
		Assert.Contains ("Number: 1 | Description: Run through the streets of the city.", s);
		// Opened from the menu after the restart, the same two OKs lead back to the menu and
		// select no level.
		Play.Start (false);
		s = Play.Do ("click Menu", "click HowToPlay", "wait 2.5", "click HowToPlayOk", "click HowToPlayOk");
		Assert.Contains ("[Credits]", s);
		Assert.DoesNotContain ("SelectedLevel", s);
		// Escape closes the slides without OK, and the next HowToPlay starts again at Slide2.
		Assert.DoesNotContain ("[HowToPlayOk]", Play.Do ("click HowToPlay", "wait 2.5", "key Escape"));
		Assert.Contains ("Slide2 <slide2>", Play.Do ("click HowToPlay"));
	}

	[Fact]
	public void J11_TheLevelButtonsShowLockedUnlockedAndSelectedLevelsThenStartOne () {
		Play.FirstLevelCompleted ();
		Play.Start (false);
		string s = Play.Do ("click Menu", "click Play");
		// The trailing newline ends each match at that button's line: level 1 has four of five
		// stars full, level 2 is open with a finger and empty stars, and level 3 is off, grey and
		// locked.
		Assert.Contains ("[Level1] | Number: 1 | Star1 <starFull> | Star2 <starFull> | Star3 <starFull> | Star4 <starFull> | Star5 <star>\n", s);
		Assert.Contains ("[Level2] | Number: 2 | Star1 <star> | Star2 <star> | Star3 <star> | Star4 <star> | Star5 <star> | TouchMe <finger>\n", s);
		Assert.Contains ("[Level3] (off) #808080 | Lock <lock> | Number: 3 #808080", s);
		s = Play.Do ("click Level2");
		Assert.Contains ("Number: 2 | Description: Down the stairs and through the metro.", s);
		// State is the runner Animator's state, which the stub names parameter=value, so Status=1
		// follows SetInteger("Status", 1) once the countdown has run.
		Assert.Contains ("HUD {HUDCountDown}", Play.Do ("wait 2.6"));
		Play.Do ("wait 3");
		Assert.Equal ("Status=1", Play.State);
	}

	[Fact]
	public void J12_TheRunScrollsSpawnsJumpsAndPauses () {
		string s = Play.FirstLevel ();
		Assert.Equal ("Status=1", Play.State);
		// FirstChunk is Floor's first child; a different one 2 seconds later shows that chunks
		// scroll and are replaced.
		string before = Play.FirstChunk.name;
		Play.Do ("wait 2");
		Assert.NotEqual (before, Play.FirstChunk.name);
		Assert.DoesNotContain ("actors: none", Program.Show ());
		float y = Play.RunnerY;
		// A jump enters Status=2 and raises the runner more than a unit in 0.3 seconds; Until then
		// allows 2 seconds for the return to Status=1.
		Play.Do ("key Jump", "wait 0.3");
		Assert.Equal ("Status=2", Play.State);
		Assert.True (Play.RunnerY > y + 1);
		Assert.True (Play.Until (() => Play.State == "Status=1", 2));
		s = Play.Do ("key Escape");
		Assert.Contains ("Title: Paused", s);
		Assert.Contains ("[Play]", s);
		// While paused the floor keeps its x; after Play the countdown shows again, and once it is
		// over the floor moves.
		float x = Play.FirstChunk.position.x;
		Play.Do ("wait 1");
		Assert.Equal (x, Play.FirstChunk.position.x);
		Assert.Contains ("HUD {HUDCountDown}", Play.Do ("click Play", "wait 0.6"));
		Play.Do ("wait 3.5");
		Assert.NotEqual (x, Play.FirstChunk.position.x);
	}

	[Fact]
	public void J13_RewardsRaiseTheScoreAndGivePowers () {
		Play.FirstLevel ();
		Game g = Play.Game;
		float y = Play.RunnerY - 0.5f;
		// A coin placed a quarter unit left of the runner and half a unit below its y is touched
		// within 0.1 seconds, for 10 points.
		g.SpawnEnemyRaw (g.PfCoin [0], Runner.PlayerX - 0.25f, y);
		Assert.Contains ("Score: 10 |", Play.Do ("wait 0.1"));
		// The crash leaves 3 of 4 lives on, the extra life restores the fourth, and the shield
		// turns all four icons to lifeExtra and makes the player Immortal.
		Assert.True (Play.Until (() => Play.State == "Crash", 20));
		Assert.Equal (3, Play.Count (Program.Show (), "<lifeOn>"));
		g.SpawnEnemyRaw (g.PfExtraLife, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		Assert.Equal (4, Play.Count (Play.Do ("wait 0.1"), "<lifeOn>"));
		g.SpawnEnemyRaw (g.PfShield, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		string s = Play.Do ("wait 0.1");
		Assert.Contains ("Shield <shield>", s);
		Assert.Equal (4, Play.Count (s, "<lifeExtra>"));
		Assert.True (Scenes.Player.Immortal);
	}

	[Fact]
	public void J14_ACrashCostsALifeThenTheRunnerRunsOn () {
		Play.FirstLevel ();
		Assert.True (Play.Until (() => Play.State == "Crash", 20));
		string s = Program.Show ();
		// On a crash the background plays BackgroundCrash and the fourth life goes off; 1.6
		// seconds later the runner is in Status=1 and the floor moves on.
		Assert.Contains ("Background {BackgroundCrash}", s);
		Assert.Contains ("Life3 <lifeOn> | Life4 <lifeOff>", s);
		float x = Play.FirstChunk.position.x;
		Assert.Contains ("Status=1", Play.Do ("wait 1.6"));
		Play.Do ("wait 0.5");
		Assert.NotEqual (x, Play.FirstChunk.position.x);
		// Left alone the runner loses lives until game over, when only the first life icon is
		// still on.
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UIGameOver), 60));
		Assert.Contains ("Life1 <lifeOn> | Life2 <lifeOff>", Program.Show ());
	}

	[Fact]
	public void J14_ADrownedRunnerComesBackOnTheNextTrajinera () {
		// Level(3) calls SelectLevel(2), as Level passes n - 1.
		Play.Level (3);
		Assert.True (Play.Until (() => Play.State == "Drawn", 30));
		Assert.True (Play.RunnerY < -1.8f);
		Assert.Contains ("Life4 <lifeOff>", Program.Show ());
		Assert.True (Play.Until (() => Play.State == "Status=1", 10));
		// Back in Status=1, the runner's y holds to two decimals for half a second above -1.55, so
		// it stands on something rather than still sinking.
		float deck = Play.RunnerY;
		Play.Do ("wait 0.5");
		Assert.Equal (deck, Play.RunnerY, 2);
		Assert.True (deck > -1.55f);
	}

	[Fact]
	public void J15_GameOverGivesFreeCoinsThenAWait () {
		string s = Play.GameOver ();
		Assert.Contains ("GameOver {GameOverFadeIn} | Title: Game over | Score: 0 | Best: 0 | Coins: 0", s);
		Assert.Contains ("[GetFreeCoins]", s);
		Assert.DoesNotContain ("[GetFreeCoins] (off)", s);
		// After the free coins, the button turns off and black and a red message names a 5-minute
		// wait.
		Assert.Contains ("Coins: You got 10 free coins!", Play.Do ("click GetFreeCoins"));
		s = Play.Do ("click GetFreeCoinsEnd");
		Assert.Contains ("Coins: 10", s);
		Assert.Contains ("[GetFreeCoins] (off) #000000 | Gift <gift> | Message: Free coins in 5 minutes #FF1A00", s);
	}

	[Fact]
	public void J16_ReachingTheEndRatesTheLevelAndUnlocksTheNext () {
		string s = Play.FirstLevelCompleted ();
		// Four full stars and a happy head rate the finished level; its end leads to the unlock
		// notice and then a "Well played" game-over screen.
		Assert.Contains ("LevelCompleted | Title: Level completed | Description: You made it to the end of the level. | Head <happy> | Star1 <starFull> | Star2 <starFull> | Star3 <starFull> | Star4 <starFull> | Star5 <star>", s);
		Assert.Contains ("LevelUnlocked | Text: Level 2 unlocked: the metro", Play.Do ("click LevelCompletedEnd"));
		s = Play.Do ("click LevelUnlockedEnd");
		Assert.Contains ("GameOver {GameOverPopIn} | Title: Well played", s);
	}

	[Fact]
	public void J17_TheStairsLeadDownIntoTheMetroAndUpToTheCanals () {
		Play.Level (2);
		Camera cam = Camera.main;
		// On level 2 with autoplay, the camera follows the runner below -5.6, the runner goes
		// under -7, and the screen text later shows a y of -8.33.
		Assert.True (Play.Until (() => cam.transform.position.y < -5.6f, 30, true));
		Assert.True (Play.RunnerY < -7);
		Assert.True (Play.Until (() => Program.Show ().Contains (", -8.33)"), 10, true));
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UILevelCompleted), 120, true));
		// After completion the camera is back at exactly 0 and the runner above -2, on the floor
		// printed as Exit.
		Assert.True (Play.Until (() => cam.transform.position.y == 0, 20));
		Assert.True (Play.RunnerY > -2);
		Assert.Contains ("floor: Exit", Program.Show ());
	}

	[Fact]
	public void J17_TheTruckChaseCountsDownAndKickedDynamiteHitsTheTruck () {
		Play.Level (4);
		// The meters text is read as a number after trimming its trailing m, so it must be lower
		// when the truck explodes than at the start.
		UnityEngine.UI.Text meters = Play.Game.UIMeters.GetComponent<UnityEngine.UI.Text> ();
		Assert.True (Play.Until (() => Play.Shown (meters.gameObject), 10));
		string start = meters.text;
		Actor truck = Play.Game.W04Enemy [0].GetComponent<Actor> ();
		Assert.True (Play.Until (() => truck.Anim.state == "Explode", 60, true));
		Assert.True (int.Parse (meters.text.TrimEnd ('m')) < int.Parse (start.TrimEnd ('m')));
		// the level started anew: the truck's restart rests its shooter and thrower, and the thrower throws again
		Animator shooter = ((ChacalTruck)truck).Guarro1Tr.GetComponent<Animator> ();
		Animator thrower = ((ChacalTruck)truck).Guarro2Tr.GetComponent<Animator> ();
		// Escape pauses, then SelectLevel(3) starts level 4 again; a pooled dynamite whose tag is
		// no longer Respawn shows that a new throw was made.
		Play.Do ("key Escape");
		Play.Game.SelectLevel (3);
		Assert.True (Play.Until (() => !shooter.enabled && !thrower.enabled, 6));
		GameObject[] dynamite = ((ChacalTruck)truck).Guarro2Tr.GetComponent<Guarro2> ().Pool.Dynamite;
		Assert.True (Play.Until (() => Array.Exists (dynamite, d => d.tag != "Respawn"), 30));
	}

	[Fact]
	public void J18_TheBeatenChacalIsCapturedAndLevelEightEndsTheGame () {
		Play.Level (4);
		// Autoplay has up to 200 seconds to catch the chacal on level 4, and 600 on level 8, whose
		// end shows the game's end screen and fills its first star.
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UICycleCompleted), 200, true));
		Assert.Contains ("CycleCompleted | Description: You caught the Chacal! The streets are safe again. | ChacalHead <chacal>", Program.Show ());
		Play.Level (8);
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UICycleCompleted), 600, true));
		Assert.Contains ("Description: You caught the Chacal for good. You completed the game!", Program.Show ());
		Assert.Contains ("End <end> | [GameEnd]", Play.Do ("click LevelCompletedEnd"));
		Assert.Contains ("GameOver {GameOverPopIn}", Play.Do ("click GameEnd"));
		Assert.Equal ("starFull", Play.Game.StarsLevel8 [0].sprite.name);
	}

	[Fact]
	public void J19_TheRunnerPlaysByItselfBehindTheGameOverScreen () {
		// Behind the game-over screen the floor moves and the runner runs and jumps with no key
		// pressed; once the menu opens, the floor stops.
		Play.GameOver ();
		float x = Play.FirstChunk.position.x;
		Play.Do ("wait 2");
		Assert.NotEqual (x, Play.FirstChunk.position.x);
		Assert.True (Play.Until (() => Play.State == "Status=1", 5));
		Assert.True (Play.Until (() => Play.State == "Status=2", 20));
		Play.Do ("click Menu");
		x = Play.FirstChunk.position.x;
		Play.Do ("wait 1");
		Assert.Equal (x, Play.FirstChunk.position.x);
	}

	[Fact]
	public void J20_TheSkyDarkensAndTheFrontLightsGoOnAtNight () {
		string s = Play.GameOver ();
		// At game over no front light is on; within 240 seconds some are on and the sky's blue has
		// dropped by more than 0.2.
		Assert.Contains ("lights on: 0", s);
		Color day = Camera.main.backgroundColor;
		Assert.True (Play.Until (() => !Program.Show ().Contains ("lights on: 0"), 240));
		Assert.True (Camera.main.backgroundColor.b < day.b - 0.2f);
	}

	[Fact]
	public void J21_TextsComeFromTheSpanishResourceWhenTheSystemIsSpanish () {
		// In this process the texts are English, because Play's module initializer sets LANG.
		Play.Start ();
		Assert.Contains ("[Store] | Label: Store", Play.Do ("click Unbox", "click Splash", "click Menu"));
		string prefs = Path.GetTempFileName ();
		// A second process runs the program with a Spanish LANG and a prefs file of its own, which
		// is deleted first so the run starts fresh, and it takes its commands on standard input.
		ProcessStartInfo p = new ProcessStartInfo ("dotnet", typeof(Program).Assembly.Location) {
			RedirectStandardInput = true,
			RedirectStandardOutput = true
		};
		p.Environment ["LANG"] = "es_ES.UTF-8";
		p.Environment ["PLAYERPREFS"] = prefs;
		File.Delete (prefs);
		using (Process run = Process.Start (p)) {
			run.StandardInput.Write ("click LoadGame\nclick Unbox\nclick Splash\nclick Menu\n");
			run.StandardInput.Close ();
			string s = run.StandardOutput.ReadToEnd ();
			run.WaitForExit ();
			Assert.Contains ("[Store] | Label: Tienda", s);
			Assert.Contains ("[Gesture] | Label: Controles", s);
			Assert.Contains ("Price: 10 pesos", s);
		}
		File.Delete (prefs);
	}

	[Fact]
	public void J22_TheSystemResetWaitsForTheStatusThatAllowsIt () {
		Play.Start ();
		Play.Do ("click Unbox", "click Splash");
		// Seven votes and the reset leave the game running, and the restart on the kept prefs goes
		// straight to the splash, not to Unbox.
		for (int i = 0; i < 7; i++)
			Play.Do ("click SysResetVote");
		Play.Do ("click SysReset");
		// the copy is not genuine: the game runs with a status that keeps the reset off
		Assert.False (Host.Quitted);
		Play.Start (false);
		Assert.Contains ("Splash <splash>", Program.Show ());
	}

	[Fact]
	public void J23_TheFacebookPanelShowsAndTheLoaderHandsTheSDKItsIOSFacebook () {
		// FB.facebook has a private setter, so reflection clears it first; after Start it must
		// hold the IOSFacebook that the loader's Start stored.
		typeof(FB).GetProperty ("facebook").SetValue (null, null);
		Play.Start ();
		Assert.IsType<IOSFacebook> (FB.facebook);
		string s = Play.Do ("click Unbox", "click Splash", "click Menu", "click FacebookConnect");
		Assert.Contains ("FacebookPanel <facebook> | [Menu]", s);
	}

	[Fact]
	public void J24_EveryValueIsSavedEncryptedAndReadBack () {
		Play.Start ();
		Play.Do ("click Unbox", "click Splash", "click Menu", "click Audio", "click ToggleSound");
		// The raw file must not contain the key names or the value "*mute*", yet after a restart
		// the game reads them back: splash shown, sound off, music on.
		string saved = File.ReadAllText (Play.Prefs);
		foreach (string plain in new string[] { "Unboxed", "Jack", "StoreTacos", "MuteSound", "*mute*" })
			Assert.DoesNotContain (plain, saved);
		Play.Start (false);
		Assert.Contains ("Splash <splash>", Program.Show ());
		string s = Play.Do ("click Menu", "click Audio");
		Assert.Contains ("[ToggleSound] | Value: OFF", s);
		Assert.Contains ("[ToggleMusic] | Value: ON", s);
	}
}
