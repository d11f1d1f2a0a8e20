/*
 * Plays the HUD's fade and countdown animations. Prepare must run before any other method, because
 * it fetches the Animator they use. The end of the countdown calls Game.DoRun, and the end of the
 * fade-out hides the HUD.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	Animator Anim;
	Game Game;
	public void FadeIn () {
		Anim.Play ("HUDFadeIn");
	}
	public void FadeOut () {
		Anim.Play ("HUDFadeOut");
	}
	public void FadeOutDone () {
		gameObject.SetActive (false);
	}
	public void CountDown () {
		Anim.Play ("HUDCountDown");
	}
	public void CountDownDone () {
		Game.DoRun ();
	}
	public void Prepare (Game game) {
		Anim = GetComponent<Animator> ();
		Game = game;
	}
}
