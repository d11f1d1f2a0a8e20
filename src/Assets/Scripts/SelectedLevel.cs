/*
 * Shows the selected level's number, colour and description. Done hides the panel and restarts the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedLevel : MonoBehaviour {
	Image[] image;
	Text[] text;
	public void Set (int num, Color cb, string descrip) {
		image [1].color = cb;
		text [0].text = num.ToString ();
		text [1].text = descrip;
	}
	public void Done () {
		gameObject.SetActive (false);
		Game.Instance.RestartGame ();
	}
	void Awake () {
		image = GetComponentsInChildren<Image> ();
		text = GetComponentsInChildren<Text> ();
	}
}
