/*
 * Loads one line table, Spanish or English by system language, and returns its lines by id.
 */
using UnityEngine;
using System;

public static class Language {
	static string[] LocalText;
	static Language () {
		string lg = "EN";
		switch (Application.systemLanguage) {
		case SystemLanguage.Spanish :
			lg = "ES"; break;
		}
		TextAsset txt = Resources.Load("Text/"+lg) as TextAsset;
		string[] separators = { "\n\r", "\r\n" };
		LocalText = txt.text.Split (separators,StringSplitOptions.RemoveEmptyEntries);
	}
	public static string Text (int id) {
		// Ids start at 1, and blank lines are dropped before ids are counted. A line that is just
		// "-" returns an empty string, and a literal \n becomes a newline.
		string line = LocalText [id - 1];
		if (line == "-")
			return string.Empty;
		return line.Replace ("\\n", "\n");
	}
}
