// The rules that the jobs rest on, reached through the paths of the game that use them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests {
	// LevelCompleted's StarRate: crashes, coins and briefcases make the stars and the failure reason
	[Theory]
	[InlineData (0, 1, 1, 2, 2, "Title: Perfect run! | Description: No crashes, and you caught the coins and the briefcases.", 5)]
	[InlineData (0, 0, 0, 2, 0, "Title: Level completed | Description: You made it to the end of the level.", 4)]
	[InlineData (0, 2, 0, 2, 2, "Title: Level failed | Description: You didn't catch a single briefcase.", 1)]
	[InlineData (4, 1, 1, 3, 0, "Title: Level failed | Description: Too many crashes.", 1)]
	[InlineData (2, 3, 1, 2, 2, "Title: Level failed | Description: Crashes, and too few briefcases.", 2)]
	[InlineData (2, 1, 1, 2, 0, "Title: Level failed | Description: Crashes, and too few coins.", 2)]
	[InlineData (2, 3, 1, 2, 0, "Title: Level failed | Description: Crashes, too few coins and too few briefcases.", 1)]
	public void LevelCompletedRatesCrashesCoinsAndBriefcases (int crashes, int briefcases, int caught, int coins, int got, string text, int stars) {
		Play.Start ();
		Play.Do ("click Unbox");
		Game g = Play.Game;
		if (crashes > 3)
			g.Reward (g.PfExtraLife.GetComponent<Actor> ());	// a fifth life, so that four crashes leave one
		for (int i = 0; i < crashes; i++)
			g.Crash (true, false);
		for (int i = 0; i < briefcases; i++)
			g.ItemSpawned (ActorType.Briefcase);
		for (int i = 0; i < caught; i++)
			g.Reward (g.PfCoin [6].GetComponent<Actor> ());
		for (int i = 0; i < coins; i++)
			g.ItemSpawned (ActorType.Coin);
		for (int i = 0; i < got; i++)
			g.Reward (g.PfCoin [i].GetComponent<Actor> ());
		g.LevelCompleted ();
		// If no line starts with LevelCompleted, Find gives null and the Contains below fails.
		string line = System.Array.Find (Program.Show ().Split ('\n'), l => l.StartsWith ("LevelCompleted"));
		Assert.Contains (text, line);
		Assert.Equal (stars, Play.Count (line, "<starFull>"));
	}

	[Fact]
	public void FreeCoinsComeBackOnceTheirMinutesHavePassed () {
		Play.GameOver ();
		Play.Do ("click GetFreeCoins", "click GetFreeCoinsEnd");
		// After 125 seconds the free coins are not back yet. With 190 more, 315 in all, they are.
		Play.Do ("wait 125", "click Play", "click Menu", "click Play");	// the store advice, then the game
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UIMenuBtn), 120));
		Assert.Contains ("Message: Free coins in 3 minutes", Program.Show ());
		Play.Do ("wait 190", "click Play", "click Menu", "click Play");
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UIMenuBtn), 120));
		Assert.DoesNotContain ("[GetFreeCoins] (off)", Program.Show ());
		Assert.Contains ("Coins: You got 15 free coins!", Play.Do ("click GetFreeCoins"));
	}

	[Fact]
	public void AStoredTacoComesOnlyOnceALifeIsLost () {
		Play.FirstLevel ();
		GameObject taco = Play.Game.PfExtraLife;
		Assert.True (Play.Until (() => taco.tag != "Respawn", 60));
		Assert.Equal (3, Play.Count (Program.Show (), "<lifeOn>"));
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UIMenuBtn), 120));
		// Keeping the prefs lets the menu show the tacos stored during the run above.
		Play.Start (false);
		Assert.Contains ("Tacos: 2 |", Play.Do ("click Menu", "click Statistics", "click StatsStore"));
	}

	[Fact]
	public void WithFullLivesTheChallengerCarriesACoinAndASurpriseIsAShield () {
		Play.FirstLevel ();
		Game g = Play.Game;
		// whatever the supply of power-ups, no surprise while the four lives are full
		Play.Until (() => {
			Assert.False (g.UILife [3].sprite != g.sLifeOff && g.CanSpawnSurprise ());
			return false;
		}, 40, true);
		Actor stall = g.SpawnEnemyRaw (g.W01Enemy [4], 3, -g.yBorder + 0.76f);
		// The gift is placed just behind and below the runner, so it is caught within the next 0.1
		// seconds.
		g.SpawnEnemyRaw (((Challenger)stall).Gift.gameObject, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		Assert.Contains ("Shield <shield>", Play.Do ("wait 0.1"));
		Assert.Equal ("shield", ((Surprise)((Challenger)stall).Gift).Selected.sprite.name);
	}

	[Fact]
	public void AJumpInTimeClearsAnEnemyAndLandsRunning () {
		Play.FirstLevel ();
		Actor dog = Play.Game.W01Enemy [0].GetComponent<Actor> ();
		// This waits until the dog is placed and within the distance at which autoplay acts.
		Assert.True (Play.Until (() => dog.tag != "Respawn" && dog.LeftBorder () - Runner.PlayerX <= dog.AutoPlayDx, 30));
		int lives = Play.Count (Program.Show (), "<lifeOn>");
		Play.Do ("key Jump");
		Assert.Equal ("Status=2", Play.State);
		Assert.True (Play.Until (() => dog.RightBorder () < Runner.PlayerX - Runner.PlayerLeft, 5));
		Assert.True (Play.Until (() => Play.State == "Status=1", 2));
		Assert.Equal (lives, Play.Count (Program.Show (), "<lifeOn>"));
		Assert.True (dog.Score);
	}

	[Fact]
	public void AnImmortalRunnerCrashesWithoutLosingALifeAndRunsOn () {
		Play.FirstLevel ();
		Game g = Play.Game;
		g.SpawnEnemyRaw (g.PfShield, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		Play.Do ("wait 0.1");
		Assert.True (Play.Until (() => Play.State == "CrashIm", 15));
		Assert.Equal (4, Play.Count (Program.Show (), "<lifeExtra>"));
		Assert.True (g.PlayerRunning ());
		Assert.True (Play.Until (() => !Scenes.Player.Immortal, 30));
		Assert.Equal (4, Play.Count (Program.Show (), "<lifeOn>"));
		// a shield caught while an enchilada's five seconds run lasts its own time
		g.SpawnEnemyRaw (g.PfImmortality, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		Play.Do ("wait 1");
		// The shield comes 1 second into the enchilada's 5. After 5 more seconds the enchilada is
		// over, yet the runner is still immortal.
		g.SpawnEnemyRaw (g.PfShield, Runner.PlayerX - 0.25f, Play.RunnerY - 0.5f);
		Play.Do ("wait 5");
		Assert.True (Scenes.Player.Immortal);
	}

	// the Near layer's inject packs put their two reserved chunks at every 2nd and 4th of five, and
	// in the truck chase (the layer's third pack) of six
	[Fact]
	public void TheScenerysChunksRecycleWithTheInjectedOnesInPlace () {
		Play.FirstLevel ();
		List<string> spawned = Spawned ("Near", 40);
		Assert.True (spawned.Count > 15);
		for (int i = 0; i < spawned.Count; i++) {
			// The chunks already in the layer are counted first. Fountains fall at indices 2, 7,
			// 12 and kiosks at 4, 9, 14.
			Assert.Equal (i % 5 == 2, spawned [i] == "Fountain");
			Assert.Equal (i % 5 == 4, spawned [i] == "Kiosk");
		}
		Play.Level (4);
		spawned = Spawned ("Near", 40);
		int w = spawned.FindIndex (n => n.StartsWith ("Warehouse"));
		// At least ten chunks after the first warehouse are needed, so the six-chunk pattern is
		// seen more than once.
		Assert.True (w >= 0 && spawned.Count > w + 10);
		for (int i = w; i < spawned.Count; i++) {
			if ((i - w) % 6 == 2)
				Assert.Equal ("Warehouse4", spawned [i]);
			if ((i - w) % 6 == 4)
				Assert.Equal ("Warehouse5", spawned [i]);
		}
	}

	// MetroPack: the stairs down once, the metro, the stairs up once, then the canals
	[Fact]
	public void TheMetroPackLeadsFromTheStairsDownToTheStairsUp () {
		Play.Level (2);
		string floor = string.Join (" ", Spawned ("Floor", 150));
		// Entrance comes only after streets, and Exit only after metro chunks. Canal2 needs a name
		// after it to match.
		Assert.Matches ("^(Street\\d )+Entrance (Metro\\d )+Exit Dock Pier Canal2 ", floor);
		Assert.Equal (1, Play.Count (floor, "Entrance"));
		Assert.Equal (1, Play.Count (floor, "Exit"));
	}

	// world 3: a player who jumps at each deck's end crosses the canals to the street after the last
	// deck; behind the game over screen the game's own autoplay crosses from deck to deck
	[Fact]
	public void TheCanalsAreCrossedFromDeckToDeckUpToTheStreet () {
		Play.Level (3);
		Assert.True (Play.Until (() => Play.State == "Drawn" || Play.Shown (Play.Game.UILevelCompleted), 150, true));
		// The player's run must end with the level completed, not with the runner drawn.
		Assert.NotEqual ("Drawn", Play.State);
		Play.Level (3);
		Assert.True (Play.Until (() => Play.Shown (Play.Game.UIMenuBtn), 150));
		Assert.True (Play.Until (() => Play.State == "Status=1", 10));
		// False means the runner was not drawn in the whole 40 seconds.
		Assert.False (Play.Until (() => Play.State == "Drawn", 40));
	}

	static List<string> Spawned (string layer, float seconds) {
		List<string> names = new List<string> ();
		foreach (Transform t in Scenes.Scenery.Find (layer))
			names.Add (t.name);
		Transform last = null;
		float x = 0;
		Play.Until (() => {
			Transform now = null;
			foreach (Transform t in Scenes.Scenery.Find (layer))
				now = t;
			// a new chunk, or the last one placed again at the end
			if (last != null && (now != last || now.position.x > x))
				names.Add (now.name);
			last = now;
			x = now.position.x;
			return false;
		}, seconds, true);
		return names;
	}

	[Fact]
	public void TheAnimatorQueueKeepsFourStatesInOrder () {
		AnimatorQueue<string> q = new AnimatorQueue<string> ();
		foreach (string s in new string[] { "a", "b", "c", "d", "e" })
			q.Enqueue (s);
		// The queue holds four, so the fifth enqueue is dropped and a fifth dequeue gives null.
		Assert.Equal (new string[] { "a", "b", "c", "d", null }, new string[] { q.Dequeue (), q.Dequeue (), q.Dequeue (), q.Dequeue (), q.Dequeue () });
	}

	[Fact]
	public void TextsAreLinesOfTheResourceWithEmptyAndBrokenOnes () {
		Assert.Equal ("Store", Language.Text (157));
		// An empty line of the resource gives an empty text.
		Assert.Equal ("", Language.Text (1));
		// The line's own newline is kept.
		Assert.Equal ("Before you play, you are short of:\n", Language.Text (190));
	}
}
