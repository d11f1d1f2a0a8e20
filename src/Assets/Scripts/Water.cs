/*
 * Starts the Drawn sequence on any Runner whose collider enters this trigger.
 */
using UnityEngine;

public class Water : MonoBehaviour {
	void OnTriggerEnter2D (Collider2D co) {
		Runner ru = co.gameObject.GetComponentInParent<Runner> ();
		if (ru != null) {
			ru.Drawn ();
		}
	}
}
