/*
 * Forwards ManualControl to the shared game's HowToPlay2 step.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour {
	Game Game;
	void Start () {
		Game = Game.Instance;
	}
	public void ManualControl () {
		Game.HowToPlay2 ();
	}
}
