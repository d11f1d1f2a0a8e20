/*
 * Styles a level-select button as locked, unlocked or selected. Awake caches the first image's and
 * text's colours so that the unlocked states can undo the greying. The selected state sets
 * FlashIt, which makes OnEnable and OnDisable show and hide the game's touch-me marker over this
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
public enum LevelButtonStatus {
	Locked,
	Unlocked,
	Selected
}
public class LevelButton : MonoBehaviour {
	public Sprite bkNormal;
	public Sprite bkSelected;
	RectTransform rect;
	Button button;
	Text text;
	Image[] image;
	Color[] color;
	bool FlashIt;
	public void Set (LevelButtonStatus s) {
		switch (s) {
		case LevelButtonStatus.Locked:
			Color grey = new Color (0.5f, 0.5f, 0.5f);
			image [0].sprite = bkNormal;
			image [0].color = grey;
			// The second child image is enabled only in the locked state.
			image [1].enabled = true;
			text.color = grey;
			button.interactable = false;
			FlashIt = false;
			break;
		case LevelButtonStatus.Unlocked:
			image [0].sprite = bkNormal;
			image [0].color = color [0];
			image [1].enabled = false;
			text.color = color [1];
			button.interactable = true;
			FlashIt = false;
			break;
		case LevelButtonStatus.Selected:
			image [0].sprite = bkNormal;
			image [0].color = color [0];
			image [1].enabled = false;
			text.color = color [1];
			button.interactable = true;
			FlashIt = true;
			break;
		}
	}
	void Awake () {
		rect = GetComponent<RectTransform> ();
		button = GetComponent<Button> ();
		text = GetComponentInChildren<Text> ();
		image = GetComponentsInChildren<Image> ();
		color = new Color[2];
		color [0] = image [0].color;
		color [1] = text.color;
	}
	/// <summary>
	/// The marker appears only on enable. Setting Selected on a button that is already enabled
	/// shows nothing until the button is enabled again.
	/// </summary>
	void OnEnable () {
		if (FlashIt)
			Game.Instance.ShowTouchMe (rect);
	}
	/// <summary>
	/// FlashIt is read at disable time, so the latest Set decides whether the marker is hidden.
	/// </summary>
	void OnDisable () {
		if (FlashIt)
			Game.Instance.HideTouchMe ();
	}
}
