/*
 * Shows the game's touch-me marker over this rect while enabled and hides it when disabled.
 */
using UnityEngine;

public class Flash : MonoBehaviour {
	RectTransform rect;
	void Awake () {
		rect = GetComponent<RectTransform> ();
	}
	void OnEnable () {
		Game.Instance.ShowTouchMe (rect);
	}
	void OnDisable () {
		Game.Instance.HideTouchMe ();
	}
}
