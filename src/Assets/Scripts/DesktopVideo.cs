/*
 * Plays a MovieTexture on this object's renderer, and plays its audio track unless the game is
 * muted. After Play, Update waits for the movie to finish, then hides the object and calls
 * Game.Splash. Stop hides the object without calling Splash.
 */
using UnityEngine;

public class DesktopVideo : MonoBehaviour {
	public MovieTexture Movie;
	bool Playing;
	Game Game;
	void Start () {
		Renderer r = GetComponent<Renderer> ();
		r.material.mainTexture = Movie;
		Game = Game.Instance;
		Playing = false;
	}
	public void Play () {
		Playing = true;
		gameObject.SetActive (true);
		Movie.Play ();
		if (Game.Mute)
			return;
		AudioSource audio = GetComponent<AudioSource> ();
		audio.clip = Movie.audioClip;
		audio.Play ();
	}
	public void Stop () {
		Movie.Stop ();
		gameObject.SetActive (false);
	}
	void Update () {
		if (Playing && !Movie.isPlaying) {
			Playing = false;
			Movie.Stop ();
			gameObject.SetActive (false);
			Game.Splash ();
		}
	}
}
