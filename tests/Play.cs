// Drives example/'s scenes as a user does (its commands, keys and time), with saved data of the
// tests' own and a seeded random, and a player who jumps and kicks the way the game's autoplay does.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public static class Play {
	/// <summary>
	/// One prefs file serves every test and Start deletes it, so the tests run one at a time.
	/// </summary>
	public static readonly string Prefs = Path.Combine (Path.GetTempPath (), "runner-tests-prefs.txt");
	public static Game Game { get { return Scenes.Game; } }

	// the tests expect the English texts, whatever the machine's language
	[ModuleInitializer]
	internal static void English () {
		// A module initializer runs before any test in the module, so the language is set before
		// the first text is read.
		Environment.SetEnvironmentVariable ("LANG", "en_US.UTF-8");
	}

	// a start of the game, past the Boot scene's button
	public static string Start (bool fresh = true) {
		// The path is set before the delete, so a fresh start removes the tests' own file.
		PlayerPrefs.path = Prefs;
		if (fresh)
			File.Delete (Prefs);
		// Seed 1 makes the spawns repeat from run to run.
		UnityEngine.Random.InitState (1);
		Scenes.Start ();
		Host.Step ();
		return Do ("click LoadGame");
	}
	public static string Do (params string[] commands) {
		string screen = "";
		foreach (string c in commands) {
			screen = Program.Run (c);
			// A click on a button that isn't on screen shows "no button", which fails the test at
			// that command.
			Assert.DoesNotContain ("no button", screen);
		}
		Assert.Empty (Host.Errors);
		return screen;
	}
	// the first level from a first start, as a new user gets to it, up to the run
	public static string FirstLevel () {
		Start ();
		return Do ("click Unbox", "click Splash", "click Menu", "click Play", "wait 2.5", "click HowToPlayOk", "click HowToPlayOk", "wait 6");
	}
	// level n (1-8) from its level button's method, after unboxing, up to the run
	public static string Level (int n) {
		Start ();
		Do ("click Unbox", "click Splash", "click Menu");
		Game.SelectLevel (n - 1);
		return Do ("wait 6");
	}
	// lets time pass until done() or the time is up; the player plays when asked to
	public static bool Until (Func<bool> done, float seconds, bool player = false) {
		// There are 60 steps a second, so 120 seconds is 7200 steps, with done() checked before
		// each one.
		for (int i = (int)(seconds * 60); i > 0; i--) {
			if (done ())
				return true;
			if (player)
				Player ();
			Host.Step ();
		}
		Assert.Empty (Host.Errors);
		// This checks once more after the last step.
		return done ();
	}
	// a first level played with no key until the game over screen has its buttons
	public static string GameOver () {
		FirstLevel ();
		Assert.True (Until (() => Shown (Game.UIMenuBtn), 120));
		return Program.Show ();
	}
	// the first level played to its end by the player
	public static string FirstLevelCompleted () {
		FirstLevel ();
		Assert.True (Until (() => Shown (Game.UILevelCompleted), 120, true));
		return Program.Show ();
	}
	public static int Count (string screen, string part) {
		// Split gives one piece more than there are matches, so "a<x>b<x>" gives 3 pieces and a
		// count of 2.
		return screen.Split (part).Length - 1;
	}
	public static bool Shown (GameObject ui) {
		return ui.activeInHierarchy;
	}
	public static Transform FirstChunk {
		get {
			// This is the first child of Floor, or null when the layer is empty.
			foreach (Transform t in Scenes.Scenery.Find ("Floor"))
				return t;
			return null;
		}
	}
	public static string State { get { return Scenes.Player.GetComponent<Animator> ().state; } }
	public static float RunnerY { get { return Scenes.Player.transform.position.y; } }

	// jumps or kicks for the nearest enemy, jumps off the end of a deck, and for a coin or a
	// power-up when no enemy is near
	static void Player () {
		Actor enemy = null, item = null;
		// 10 is the cap, so nothing farther than 10 units ahead is chased.
		float dx = 10, rx = 10, near = 10;
		bool deckEnds = false;
		foreach (GameObject g in Host.Objects) {
			Actor a = g.GetComponent<Actor> ();
			// Inactive and Respawn-tagged objects are skipped, and the tests wait on that tag to
			// know an actor is placed.
			if (a == null || !g.activeInHierarchy || g.tag == "Respawn")
				continue;
			float x = a.LeftBorder () - Runner.PlayerX;
			// The deck ends when the runner is still over a TrajineraTandem2 whose right border is
			// less than 0.6 ahead.
			if (a is TrajineraTandem2 && x < 0 && a.RightBorder () - Runner.PlayerX < 0.6f && a.RightBorder () > Runner.PlayerX)
				deckEnds = true;
			if (a.Type == ActorType.Enemy) {
				if (a.Score && x > 0 && x < dx) {
					dx = x;
					enemy = a;
				}
				// Speed shortens the reach, so an enemy 3 ahead at speed 1 counts as 1.5. Enemies
				// up to one unit behind still count.
				if (a.Score && x > -1)
					near = Math.Min (near, x / (1 + a.Speed));
			} else if (x > 0 && x < rx) {
				rx = x;
				item = a;
			}
		}
		// An enemy in reach comes first; a coin or power-up is jumped for only when no enemy is
		// nearer than 6.5 by that measure.
		if (enemy != null && dx <= enemy.AutoPlayDx)
			Host.Press (enemy.AutoPlay == ActorAction.Jump ? "Jump" : "Fire1");
		else if (deckEnds || (item != null && rx <= item.AutoPlayDx && near > 6.5f))
			Host.Press ("Jump");
	}
}
