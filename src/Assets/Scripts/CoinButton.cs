/*
 * Shows a coin button either as available and flashing, or as disabled with a red message chosen
 * from a code. Awake caches the first image's and first text's colours so that Set(0) can restore
 * them after greying. Set(0) starts the Flash coroutine, which blinks the second image and text
 * while the button stays interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CoinButton : MonoBehaviour {
	Button button;
	Image[] image;
	Text[] text;
	Color[] color;
	public void Set (int m) {
		if (m == 0) {
			button.interactable = true;
			image [0].color = color [0];
			text [0].color = color [1];
			text [1].color = new Color (1, 1, 0);
			text [1].text = Language.Text (204);
			StartCoroutine (Flash ());
		} else {
			button.interactable = false;
			image [0].color = new Color (0, 0, 0);
			image [1].enabled = true;
			text [0].color = new Color (0.5f, 0.5f, 0.5f);
			text [1].color = new Color (1, 0.1f, 0);
			// -1 and -2 pick fixed messages; any other non-zero value, e.g. 3, is shown between
			// strings 207 and 208.
			switch (m) {
			case -1:
				text [1].text = Language.Text (205); break;
			case -2:
				text [1].text = Language.Text (206); break;
			default:
				text [1].text = Language.Text (207) + m + Language.Text (208); break;
			}
			text [1].enabled = true;
		}
	}
	IEnumerator Flash () {
		WaitForSeconds on = new WaitForSeconds (0.7f);
		WaitForSeconds off = new WaitForSeconds (0.3f);
		// The loop hides the overlay for 0.3 s and shows it for 0.7 s. It exits once Set makes the
		// button non-interactable, or stops when OnDisable halts all coroutines.
		while (button.interactable) {
			image [1].enabled = false;
			text [1].enabled = false;
			yield return off;
			image [1].enabled = true;
			text [1].enabled = true;
			yield return on;
		}
	}
	void Awake () {
		button = GetComponent<Button> ();
		image = GetComponentsInChildren<Image> ();
		text = GetComponentsInChildren<Text> ();
		color = new Color[2];
		color [0] = image [0].color;
		color [1] = text [0].color;
	}
	void OnDisable () {
		StopAllCoroutines ();
	}
}
