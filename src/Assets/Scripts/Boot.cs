/*
 * Loads the scene named Game when LoadGame is called.
 */
using UnityEngine;

public class Boot : MonoBehaviour {
	public void LoadGame () {
		Application.LoadLevel ("Game");
	}
}
