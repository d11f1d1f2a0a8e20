/*
 * Plays its audio source whenever any collider enters its trigger, unless the game is muted.
 */
using UnityEngine;

public class Beeper : MonoBehaviour {
	AudioSource Sound;

	void OnTriggerEnter2D (Collider2D co) {
		if (Game.Instance.Mute) {
			return;
		}

		Sound.Play();
	}

	void Awake() {
		Sound = GetComponent<AudioSource>();
	}
}
