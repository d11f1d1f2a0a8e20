/*
 * An actor whose crash handling runs only for colliders tagged Player.
 */
using UnityEngine;

public class BulletSpray : Actor {
	protected override void OnTriggerEnter2D(Collider2D co) {
		if (co.tag == "Player") {
			base.OnTriggerEnter2D(co);
		}
	}
}
