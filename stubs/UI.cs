// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button) and UnityEngine.Events: only
// the members that the game's scripts and the example call. Nothing is drawn: the example
// prints the texts. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction ();

	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction> ();
		public void AddListener (UnityAction call) {
			calls.Add (call);
		}
		public void Invoke () {
			foreach (UnityAction call in calls.ToArray ())
				call ();
		}
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
	}

	public class Button : Selectable {
		public ButtonClickedEvent onClick = new ButtonClickedEvent ();
		public class ButtonClickedEvent : UnityEvent {
		}
	}
}
