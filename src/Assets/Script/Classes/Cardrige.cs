using UnityEngine;

public class Cardrige : SubActor {
	/// <summary>
	/// Only the player's collider reaches the SubActor handling.
	/// </summary>
	protected override void OnTriggerEnter2D(Collider2D co) {
		if (co.tag == "Player") {
			base.OnTriggerEnter2D(co);		// changes speed, stubs on SubCrash
		}
	}
}
