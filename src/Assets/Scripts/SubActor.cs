/*
 * Forwards trigger contacts on a child collider to the parent Actor's SubCrash.
 */
using UnityEngine;

public class SubActor : MonoBehaviour {
	Actor Parent;
	void Awake () {
		Parent = GetComponentInParent<Actor> ();
	}
	protected virtual void OnTriggerEnter2D (Collider2D co) {
		Parent.SubCrash (co);
	}
}
