// The host's part for this game: loads the Boot scene, then reads commands from standard input
// until quit, Application.Quit or the end of input:
//   click BUTTON   press an active, interactable button (its name, or PARENT/NAME)
//   key NAME       press a key or axis for one frame (Jump, Fire1, Fire2, Escape)
//   wait SECONDS   let time pass
//   quit
// and after each prints the screen as text: the active UI objects with their texts, and the
// runner, the actors in view and the scenery while a level is on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text. Main builds the first scene with Scenes.Start, runs one frame with
/// Host.Step and prints the screen, then passes each trimmed, non-blank input line to Run until
/// "quit", Host.Quitted or the end of input. Run turns a command into a button invocation, a key
/// press or a wait on Host, then returns Show's rendering. Show describes the children of
/// root-level Canvas objects as indented lines through Describe and, while the Game scene is on,
/// adds the world through World. It lists the sounds gathered in Host.Played and clears them, so
/// each print shows only what the latest command produced.
/// </summary>
public static class Program {
	public static void Main () {
		Scenes.Start ();
		Host.Step ();
		Console.Write (Show ());
		string line;
		// Quitted is checked before reading, so a command that quits the game ends the loop
		// without waiting for another line.
		while (!Host.Quitted && (line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line == "")
				continue;
			// Echoing the command pairs each printed screen with the line that produced it.
			Console.WriteLine ("> " + line);
			if (line == "quit")
				break;
			Console.Write (Run (line));
		}
	}

	public static string Run (string command) {
		// The line splits in two at most, at the first run of spaces, so a button name containing
		// spaces stays whole; Main passes trimmed non-blank lines, so w[0] exists, and the second
		// part may keep leading spaces, which the next line trims.
		string[] w = command.Split (new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? w [1].Trim () : "";
		switch (w [0]) {
		case "click":
			Button b = FindButton (arg);
			if (b == null)
				return "no button " + arg + " on the screen\n";
			// as Unity's event system does, an exception from the button's method is logged
			try {
				b.onClick.Invoke ();
			} catch (Exception e) {
				Host.Fail (e.ToString ());
			}
			// One frame runs after the button's method, so the printed screen shows its effects.
			Host.Step ();
			break;
		case "key":
			// The key is pressed and then one frame runs, so it counts for that single frame.
			Host.Press (arg);
			Host.Step ();
			break;
		case "wait":
			float s;
			// Parsing with the invariant culture accepts "0.5" whatever the system locale; text
			// that is not a number prints the usage and leaves time untouched.
			if (!float.TryParse (arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s))
				return "wait SECONDS\n";
			Host.Wait (s);
			break;
		// An unknown command prints the help and no screen.
		default:
			return "commands: click BUTTON, key NAME, wait SECONDS, quit\n";
		}
		return Show ();
	}

	public static Button FindButton (string name) {
		// The first match in Host.Objects order wins. Scenes builds two buttons named "Store", so
		// "Store" picks whichever comes first and "StoreAdvice/Store" picks the one under
		// StoreAdvice.
		foreach (GameObject g in Host.Objects) {
			Button b = g.GetComponent<Button> ();
			// Buttons that are not interactable, or that sit under an inactive parent, cannot be
			// clicked, just as on screen.
			if (b != null && b.interactable && g.activeInHierarchy
				&& (g.name == name || (g.transform.parent != null && g.transform.parent.name + "/" + g.name == name)))
				return b;
		}
		return null;
	}

	public static string Show () {
		if (Host.Quitted)
			return "(the game has quit)\n";
		List<string> lines = new List<string> ();
		foreach (GameObject g in Host.Objects)
			if (g.name == "Canvas" && g.transform.parent == null)
				foreach (Transform t in g.transform)
					Describe (t.gameObject, "", lines);
		if (Scenes.Game != null && Host.Scene == "Game")
			World (lines);
		if (Host.Played.Count > 0)
			lines.Add ("sounds: " + string.Join (", ", Host.Played));
		// Clearing on every Show keeps sounds from being reported twice.
		Host.Played.Clear ();
		return string.Join ("\n", lines) + "\n\n";
	}

	// a line for an object and its childless children, then lines for the others
	static void Describe (GameObject g, string indent, List<string> lines) {
		// activeSelf is enough here because callers stop at inactive parents; an inactive object
		// hides its whole subtree.
		if (!g.activeSelf)
			return;
		// A slot is reserved before recursing, so this object's line comes before the lines of its
		// nested children and can be dropped afterwards if it stays empty.
		int at = lines.Count;
		lines.Add (null);
		string mine = Own (g);
		StringBuilder d = new StringBuilder (mine);
		foreach (Transform c in g.transform) {
			if (!c.gameObject.activeSelf)
				continue;
			// A child with active children gets its own line, indented two more spaces; a leaf
			// child is merged into this line, joined with " | ".
			if (HasActiveChild (c)) {
				Describe (c.gameObject, indent + "  ", lines);
				continue;
			}
			string own = Own (c.gameObject);
			if (own != "")
				d.Append (d.Length > 0 ? " | " : "").Append (own);
		}
		// An object with nothing of its own is named only when something shows under it. A store
		// row "Taco" whose labels are empty gives "Taco | [Add] | [Remove]".
		if (mine == "" && (d.Length > 0 || lines.Count > at + 1))
			d.Insert (0, d.Length > 0 ? g.name + " | " : g.name);
		// If nothing is shown for the object, its reserved slot is removed.
		if (d.Length == 0)
			lines.RemoveAt (at);
		else
			lines [at] = indent + d;
	}
	static bool HasActiveChild (Transform t) {
		foreach (Transform c in t)
			if (c.gameObject.activeSelf)
				return true;
		return false;
	}
	/// <summary>
	/// The line is built from the Button, Text, Image and Animator on the object: a button with a
	/// non-white image gives "[Name] #RRGGBB", a text replaces this with "Name: text", and an
	/// animator state is appended in braces.
	/// </summary>
	static string Own (GameObject g) {
		string d = "";
		Button b = g.GetComponent<Button> ();
		Text t = g.GetComponent<Text> ();
		Image i = g.GetComponent<Image> ();
		Animator a = g.GetComponent<Animator> ();
		if (b != null)
			d = "[" + g.name + "]" + (b.interactable ? "" : " (off)") + (i != null ? Colour (i.color) : "");
		if (t != null && t.enabled && t.text != "")
			d = (d == "" ? g.name : d) + ": " + t.text.Replace ("\n", " / ") + Colour (t.color);
		else if (b == null && i != null && i.enabled && i.sprite != null)
			d = g.name + " <" + i.sprite.name + ">" + Colour (i.color);
		if (a != null && a.state != null)
			d = (d == "" ? g.name : d) + " {" + a.state + "}";
		return d;
	}
	static string Colour (Color c) {
		// Pure white is omitted and alpha is ignored. The sky (0.47, 0.69, 0.92) prints as "
		// #78B0EB": 119.85 rounds to 120, 175.95 to 176 and 234.6 to 235.
		if (c.r == 1 && c.g == 1 && c.b == 1)
			return "";
		return " #" + Hex (c.r) + Hex (c.g) + Hex (c.b);
	}
	static string Hex (float f) {
		return ((int)Math.Round (f * 255)).ToString ("X2");
	}

	static void World (List<string> lines) {
		Game game = Scenes.Game;
		Camera cam = Camera.main;
		List<string> music = new List<string> ();
		foreach (AudioSource s in game.GetComponents<AudioSource> ())
			if (s.isPlaying && !s.mute)
				music.Add (s.clip.name);
		int lights = 0;
		// Scenes puts one inactive "Front10" child under each lamp and post chunk, so this counts
		// the lit ones.
		foreach (GameObject g in Host.Objects)
			if (g.name == "Front10" && g.activeInHierarchy)
				lights++;
		DesktopVideo video = game.MovieScreen.GetComponent<DesktopVideo> ();
		lines.Add (string.Format (CultureInfo.InvariantCulture, "sky{0} | lights on: {1} | music: {2}{3}", Colour (cam.backgroundColor), lights,
			music.Count > 0 ? string.Join (", ", music) : "off", video.gameObject.activeInHierarchy && video.Movie.isPlaying ? " | video: playing" : ""));
		List<string> floor = new List<string> ();
		// With no active floor chunks, no level is running and only the sky line is printed.
		foreach (Transform t in Scenes.Scenery.Find ("Floor"))
			if (t.gameObject.activeSelf)
				floor.Add (t.name + At (t.position));
		if (floor.Count == 0)
			return;
		List<string> actors = new List<string> ();
		foreach (GameObject g in Host.Objects) {
			Actor a = g.GetComponent<Actor> ();
			// Actors tagged "Respawn" are still parked and are skipped; only those whose
			// LeftBorder() is under 7 are listed.
			if (a != null && g.activeInHierarchy && g.tag != "Respawn" && a.LeftBorder () < 7)
				actors.Add (g.name + At (a.transform.position));
		}
		Runner r = Scenes.Player;
		lines.Add ("runner" + At (r.transform.position) + " {" + r.GetComponent<Animator> ().state + "} | camera y " + cam.transform.position.y.ToString ("0.00", CultureInfo.InvariantCulture));
		lines.Add ("actors: " + (actors.Count > 0 ? string.Join (", ", actors) : "none"));
		lines.Add ("floor: " + string.Join (", ", floor));
		List<string> layers = new List<string> ();
		foreach (Transform l in Scenes.Scenery)
			if (l.name != "Floor" && l.gameObject.activeSelf && l.childCount > 0) {
				List<string> chunks = new List<string> ();
				foreach (Transform t in l)
					chunks.Add (t.name);
				layers.Add (l.name + " " + string.Join (" ", chunks));
			}
		lines.Add ("scenery: " + string.Join (" | ", layers));
	}
	static string At (Vector3 p) {
		// Two decimals in the invariant culture: (1.234, -0.5) prints " (1.23, -0.50)".
		return string.Format (CultureInfo.InvariantCulture, " ({0:0.00}, {1:0.00})", p.x, p.y);
	}
}
