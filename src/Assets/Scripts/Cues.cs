/*
 * Hides its own GameObject when Done is called.
 */
using UnityEngine;

public class Cues : MonoBehaviour {
	public void Done () {
		gameObject.SetActive (false);
	}
}
