using UnityEngine;

public class ChacalBody : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D co) {
		if (co.tag == "Player") {
			Game.Instance.ChacalCaptured(GetComponents<Collider2D>());
		}
	}
}
