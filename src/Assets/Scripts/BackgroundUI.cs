/*
 * Drives the background Animator through named states and triggers. When the fade-out animation
 * reports its end through FadeOutEnded, the game is told it is ready to play.
 */
using UnityEngine;

public class BackgroundUI : MonoBehaviour {
	public Game Game;
	Animator Anim;
	void Start () {
		Anim = GetComponent<Animator> ();
		// Any Inspector-assigned Game is replaced by the shared instance.
		Game = Game.Instance;
	}
	public void FadeOut () {
		Anim.Play ("BackgroundFadeOut");
	}
	public void FadeOutEnded () {
		Game.ReadyToPlay ();
	}
	public void FadeIn () {
		Anim.Play ("BackgroundFadeIn");
	}
	public void Crash () {
		Anim.Play ("BackgroundCrash");
	}
	public void Gray () {
		Anim.SetTrigger ("Gray");
	}
	public void Black () {
		Anim.SetTrigger ("Black");
	}
}
