/*
 * Forwards game-over calls to the game: setting up buttons, or stopping the game.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
	public void SetButtons () {
		Game.Instance.GameOverButtons ();
	}
	public void Stop () {
		Game.Instance.StopGame (true);
	}
}
