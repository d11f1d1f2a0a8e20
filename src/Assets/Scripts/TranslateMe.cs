/*
 * Sets its Text at Awake to the localized string StringId.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateMe : MonoBehaviour {
	public int StringId;
	void Awake () {
		Text t = GetComponent<Text> ();
		t.text = Language.Text (StringId);
	}
}
