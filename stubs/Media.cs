// Stand-in for Unity's camera, audio, movie, renderer and Animator components: only the members
// that the game's scripts and the example call. Nothing is drawn or heard: art, sound and the
// movie are blank placeholders. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public Color backgroundColor;
		public static Camera main {
			get {
				foreach (GameObject g in Host.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera> () != null)
						return g.GetComponent<Camera> ();
				return null;
			}
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public void Play () {
			isPlaying = clip != null;
			if (isPlaying && !mute && !loop)
				Host.Played.Add (clip.name);
		}
		public void Stop () {
			isPlaying = false;
		}
	}

	public class Texture : Object {
	}

	// plays for its duration (seconds of real time), then stops by itself
	public class MovieTexture : Texture {
		public float duration = 1;
		public AudioClip audioClip;
		double start = -1;
		public bool isPlaying { get { return start >= 0 && Host.realTime - start < duration; } }
		public void Play () {
			start = Host.realTime;
		}
		public void Stop () {
			start = -1;
		}
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Sprite : Object {
	}

	public class Renderer : Component {
		public Material material = new Material ();
		public int sortingOrder;
		public bool enabled = true;
		// a blank sprite one unit wide and high, scaled with the object
		public Bounds bounds { get { return new Bounds { extents = transform.lossyScale * 0.5f }; } }
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	// Keeps its current state for the host to read. Play(s), SetTrigger(t) and SetInteger(p, v)
	// each enter a state (s, t or "p=v"); enabling the object enters the entry state. The scene
	// may give a state events (a method name and a delay): entering a state drops the events still
	// pending, and each is sent to the object after its delay of animator time (frame time x
	// speed, while the Animator is enabled and its object active); and a child that the state's
	// clip shows (sets active) when the state is entered.
	public class Animator : Behaviour {
		public float speed = 1;
		public string entry;
		public string state { get; private set; }
		readonly Dictionary<string, List<KeyValuePair<float, string>>> events = new Dictionary<string, List<KeyValuePair<float, string>>> ();
		readonly Dictionary<string, GameObject> shows = new Dictionary<string, GameObject> ();
		List<KeyValuePair<float, string>> pending;
		float clock;

		public void AddEvent (string state, string method, float delay) {
			List<KeyValuePair<float, string>> l;
			if (!events.TryGetValue (state, out l))
				events [state] = l = new List<KeyValuePair<float, string>> ();
			l.Add (new KeyValuePair<float, string> (delay, method));
			l.Sort ((a, b) => a.Key.CompareTo (b.Key));
		}
		public void AddShow (string state, GameObject child) {
			shows [state] = child;
		}
		public void Play (string stateName) {
			Enter (stateName);
		}
		public void SetTrigger (string name) {
			Enter (name);
		}
		// a trigger is taken at once here, so none is left to reset
		public void ResetTrigger (string name) {
		}
		public void SetInteger (string name, int value) {
			Enter (name + "=" + value);
		}
		internal void Enter (string s) {
			List<KeyValuePair<float, string>> l;
			state = s;
			clock = 0;
			pending = events.TryGetValue (s, out l) ? new List<KeyValuePair<float, string>> (l) : null;
			GameObject shown;
			if (shows.TryGetValue (s, out shown))
				shown.SetActive (true);
		}
		internal void Tick (float frameTime) {
			if (pending == null || !enabled)
				return;
			clock += frameTime * speed;
			List<KeyValuePair<float, string>> now = pending;
			while (now == pending && now.Count > 0 && now [0].Key <= clock) {
				string method = now [0].Value;
				now.RemoveAt (0);
				gameObject.SendMessage (method);
			}
		}
	}
}
