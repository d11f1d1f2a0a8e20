// Stand-in for the Unity player around the scripts: scenes, the frame loop, script messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, SendMessage), coroutines, time,
// input, the screen and Application. Host is what the example and the tests drive; the rest
// are Unity's members that the game's scripts call. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public const float FrameTime = 1f / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>> ();
		internal static readonly HashSet<string> pressed = new HashSet<string> (StringComparer.OrdinalIgnoreCase);
		internal static double time;
		internal static double realTime;
		static string pending;
		static int loading;
		static int frame;

		public static string Scene { get; private set; }
		public static bool Quitted { get; internal set; }
		// script errors, logged and passed over as Unity does
		public static readonly List<string> Errors = new List<string> ();
		// names of the clips played, not muted, since the list was last cleared
		public static readonly List<string> Played = new List<string> ();

		public static void Register (string name, Action build) {
			scenes [name] = build;
		}
		// a new start of the player: the first scene, with time and input at their beginning
		public static void Start (string scene) {
			Time.timeScale = 1;
			time = 0;
			realTime = 0;
			Quitted = false;
			pressed.Clear ();
			Errors.Clear ();
			PlayerPrefs.loaded = null;
			Load (scene);
		}
		internal static void LoadLater (string scene) {
			pending = scene;
		}
		static void Load (string name) {
			objects.Clear ();
			routines.Clear ();
			Scene = name;
			loading++;
			scenes [name] ();
			loading--;
			foreach (GameObject g in objects.ToArray ())
				Awaken (g);
		}
		// removes a template object from the scene: it stays as a prefab for Instantiate
		public static void Prefab (GameObject g) {
			objects.Remove (g);
			foreach (Transform c in g.transform.children)
				Prefab (c.gameObject);
		}
		public static IEnumerable<GameObject> Objects { get { return objects; } }

		public static void Press (string key) {
			pressed.Add (key);
		}
		public static void Wait (float seconds) {
			for (int i = (int)Math.Round (seconds / FrameTime); i > 0 && !Quitted; i--)
				Step ();
		}
		public static void Step () {
			if (pending != null) {
				string s = pending;
				pending = null;
				Load (s);
			}
			frame++;
			List<Component> live = Live ();
			foreach (Component c in live) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m.started && m.awoken && m.enabled && m.gameObject.activeInHierarchy) {
					m.started = true;
					Call (m, "Start");
				}
			}
			// Physics runs once per frame here, with that frame's time step; Unity steps physics
			// at its fixed timestep, which can be several times or not at all in a frame.
			Physics2D.Simulate (Time.deltaTime, live);
			Each (live, "Update");
			foreach (Routine r in routines.ToArray ())
				if (!r.done && r.frame < frame && time >= r.until)
					Advance (r);
			routines.RemoveAll (r => r.done);
			foreach (Component c in live)
				if (c is Animator && c.awoken && c.gameObject.activeInHierarchy)
					((Animator)c).Tick (Time.deltaTime);
			Each (live, "LateUpdate");
			time += Time.deltaTime;
			realTime += FrameTime;
			pressed.Clear ();
		}
		// the components of the objects active now
		internal static List<Component> Live () {
			List<Component> live = new List<Component> ();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy)
					live.AddRange (g.components);
			return live;
		}
		static void Each (List<Component> live, string message) {
			foreach (Component c in live) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.started && m.enabled && m.gameObject.activeInHierarchy)
					Call (m, message);
			}
		}

		// Awake, then OnEnable, for the components of an active object not yet awake
		internal static void Awaken (GameObject g) {
			foreach (Component c in g.components.ToArray ())
				if (g.activeInHierarchy)
					Awaken (c);
		}
		internal static void Awaken (Component c) {
			if (c.awoken || loading > 0)
				return;
			c.awoken = true;
			Call (c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && c.gameObject.activeInHierarchy)
				Enabled (b);
		}
		static void Enabled (Behaviour b) {
			Call (b, "OnEnable");
			Animator a = b as Animator;
			if (a != null && a.entry != null)
				a.Enter (a.entry);
		}
		internal static void Activated (GameObject g, bool was) {
			if (loading == 0 && was != g.activeInHierarchy)
				Walk (g, !was);
		}
		static void Walk (GameObject g, bool on) {
			foreach (Component c in g.components.ToArray ()) {
				if (g.activeInHierarchy != on)
					return;
				Behaviour b = c as Behaviour;
				if (on && !c.awoken)
					Awaken (c);
				else if (b != null && b.enabled && c.awoken) {
					if (on)
						Enabled (b);
					else
						Call (b, "OnDisable");
				}
				if (!on && c is MonoBehaviour)
					StopCoroutines ((MonoBehaviour)c);
			}
			foreach (Transform t in g.transform.children.ToArray ())
				if (t.gameObject.active)
					Walk (t.gameObject, on);
		}

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public double until;
			public int frame;
			public bool done;
		}
		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator steps) {
			if (!owner.gameObject.activeInHierarchy) {
				Fail ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return;
			}
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add (r);
			Advance (r);
		}
		static void Advance (Routine r) {
			bool more;
			try {
				more = r.steps.MoveNext ();
			} catch (Exception e) {
				more = false;
				Fail (e.ToString ());
			}
			if (!more) {
				r.done = true;
				return;
			}
			r.frame = frame;
			WaitForSeconds w = r.steps.Current as WaitForSeconds;
			r.until = w == null ? 0 : time + w.seconds - 1e-6;
		}
		internal static void StopCoroutines (MonoBehaviour owner) {
			foreach (Routine r in routines)
				if (r.owner == owner)
					r.done = true;
		}

		internal static void Send (GameObject g, string method, params object[] args) {
			bool found = false;
			foreach (Component c in g.components.ToArray ())
				if (c is MonoBehaviour && Find (c.GetType (), method, args.Length) != null) {
					found = true;
					Call (c, method, args);
				}
			if (!found && args.Length == 0)
				Fail ("SendMessage " + method + " has no receiver on " + g.name);
		}
		internal static void Call (Component c, string method, params object[] args) {
			MethodInfo m = Find (c.GetType (), method, args.Length);
			if (m == null)
				return;
			try {
				m.Invoke (c, args);
			} catch (TargetInvocationException e) {
				Fail (e.InnerException.ToString ());
			}
		}
		static MethodInfo Find (Type type, string name, int argc) {
			Dictionary<string, MethodInfo> known;
			if (!methods.TryGetValue (type, out known))
				methods [type] = known = new Dictionary<string, MethodInfo> ();
			MethodInfo m;
			if (known.TryGetValue (name, out m))
				return m != null && m.GetParameters ().Length == argc ? m : null;
			for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo i in t.GetMethods (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (i.Name == name && i.GetParameters ().Length == argc) {
						m = i;
						break;
					}
			return known [name] = m;
		}
		public static void Fail (string message) {
			Errors.Add (message);
			Console.Error.WriteLine ("error: " + message);
		}

		// Instantiate: the object tree with its components' fields copied, and references
		// inside the tree pointed at the copies; the copies then get Awake
		internal static GameObject Clone (GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			loading++;
			GameObject g = CloneTree (original, null, map);
			loading--;
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform))
					for (Type t = o.GetType (); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
							Object v = f.GetValue (o) as Object, n;
							if (v != null && map.TryGetValue (v, out n))
								f.SetValue (o, n);
						}
			if (g.activeInHierarchy)
				Walk (g, true);
			return g;
		}
		static GameObject CloneTree (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			// The copy keeps the original's name here, whereas Unity adds "(Clone)" to the name of
			// the copied root object.
			GameObject g = new GameObject (original.name);
			g.tag = original.tag;
			g.layer = original.layer;
			g.active = original.active;
			map [original] = g;
			map [original.transform] = g.transform;
			foreach (Component c in original.components)
				if (!(c is Transform)) {
					Component k = c.Copy ();
					g.Attach (k);
					map [c] = k;
				}
			Transform t = g.transform, o = original.transform;
			t.SetParent (parent, false);
			t.localPosition = o.localPosition;
			t.localScale = o.localScale;
			t.rotation = o.rotation;
			foreach (Transform c in o.children)
				CloneTree (c.gameObject, t, map);
			return g;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		/// <summary>
		/// Every frame lasts exactly 1/60 second times timeScale here, whereas Unity measures each
		/// frame's real duration.
		/// </summary>
		public static float deltaTime { get { return Host.FrameTime * timeScale; } }
	}

	public enum KeyCode {
		Escape
	}

	// keys and axes are down for the one frame that the host presses them
	public static class Input {
		public static bool GetKeyDown (KeyCode key) {
			return Host.pressed.Contains (key.ToString ());
		}
		public static bool GetKeyDown (string name) {
			return Host.pressed.Contains (name);
		}
		public static float GetAxisRaw (string axisName) {
			// A pressed axis reads 1 and any other reads 0 here, whereas Unity's raw axes can also
			// read -1 for the negative direction.
			return Host.pressed.Contains (axisName) ? 1 : 0;
		}
	}

	public static class Screen {
		public static int width = 1280;
		/// <summary>
		/// The screen size is fixed here, whereas Unity reports the size of the actual window or
		/// display.
		/// </summary>
		public static int height = 720;
	}

	public enum SystemLanguage {
		English,
		Spanish
	}

	public static class Application {
		public static string version = "1.0";
		public static void LoadLevel (string name) {
			Host.LoadLater (name);
		}
		public static void Quit () {
			// Quitting only sets Quitted here, which Wait checks; Unity closes the player instead.
			Host.Quitted = true;
		}
		// from the LANG setting: es... is Spanish, anything else English
		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable ("LANG") ?? "";
				return lang.StartsWith ("es", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Spanish : SystemLanguage.English;
			}
		}
		// the copy's genuineness check: always available, and this copy is never genuine
		public static bool genuineCheckAvailable { get { return true; } }
		public static bool genuine { get { return false; } }
	}
}
