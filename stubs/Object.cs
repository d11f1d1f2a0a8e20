// Stand-in for Unity's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): only the members that the game's scripts and the example call,
// behaving as Unity documents them. Written from those callers; not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static T Instantiate<T> (T original) where T : Object {
			// Only a GameObject can be copied here, since the argument is cast to one; Unity also
			// accepts a component and returns the matching component of the copied object.
			return (T)(Object)Host.Clone ((GameObject)(Object)original);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			Attach (new Transform ());
			Host.objects.Add (this);
		}
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			active = value;
			Host.Activated (this, was);
		}
		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			Transform t = c as Transform;
			if (t != null) {
				// a RectTransform takes the place of the Transform, as in Unity
				components.Remove (transform);
				t.localPosition = transform.localPosition;
				transform = t;
			}
			Attach (c);
			if (activeInHierarchy)
				Host.Awaken (c);
			return c;
		}
		internal void Attach (Component c) {
			c.gameObject = this;
			components.Add (c);
			if (c is Transform && transform == null)
				transform = (Transform)c;
		}
		public T GetComponent<T> () where T : class {
			foreach (Component c in components)
				if (c is T)
					return c as T;
			return null;
		}
		public T[] GetComponents<T> () where T : class {
			List<T> l = new List<T> ();
			foreach (Component c in components)
				if (c is T)
					l.Add (c as T);
			return l.ToArray ();
		}
		public T GetComponentInChildren<T> () where T : class {
			T[] all = GetComponentsInChildren<T> ();
			return all.Length > 0 ? all [0] : null;
		}
		// as in Unity, objects that are not active are left out
		public T[] GetComponentsInChildren<T> () where T : class {
			List<T> l = new List<T> ();
			if (activeInHierarchy)
				Collect (this, l);
			return l.ToArray ();
		}
		static void Collect<T> (GameObject g, List<T> l) where T : class {
			l.AddRange (g.GetComponents<T> ());
			foreach (Transform c in g.transform.children)
				if (c.gameObject.active)
					Collect (c.gameObject, l);
		}
		public T GetComponentInParent<T> () where T : class {
			if (!activeInHierarchy)
				return null;
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T> ();
				if (c != null)
					return c;
			}
			return null;
		}
		public void SendMessage (string methodName) {
			Host.Send (this, methodName);
		}
	}

	public class Component : Object {
		internal bool awoken;
		internal bool started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : class {
			return gameObject.GetComponent<T> ();
		}
		public T[] GetComponents<T> () where T : class {
			return gameObject.GetComponents<T> ();
		}
		public T GetComponentInChildren<T> () where T : class {
			return gameObject.GetComponentInChildren<T> ();
		}
		public T[] GetComponentsInChildren<T> () where T : class {
			return gameObject.GetComponentsInChildren<T> ();
		}
		public T GetComponentInParent<T> () where T : class {
			return gameObject.GetComponentInParent<T> ();
		}
		internal Component Copy () {
			// Every field is copied shallowly here, private ones included, so lists and other
			// objects stay shared with the original; Unity copies the serialized fields and gives
			// the copy its own lists.
			Component c = (Component)MemberwiseClone ();
			c.awoken = false;
			c.started = false;
			return c;
		}
	}

	public class Behaviour : Component {
		bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				if (awoken && gameObject.activeInHierarchy)
					Host.Call (this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine (IEnumerator routine) {
			Host.StartCoroutine (this, routine);
		}
		public void StopAllCoroutines () {
			Host.StopCoroutines (this);
		}
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Transform : Component, IEnumerable {
		Transform up;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation;

		public Transform parent { get { return up; } set { SetParent (value); } }
		public int childCount { get { return children.Count; } }
		// the children, as they are when the enumeration starts
		public IEnumerator GetEnumerator () {
			return children.ToArray ().GetEnumerator ();
		}
		public void SetParent (Transform p) {
			SetParent (p, true);
		}
		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 w = position;
			bool was = gameObject.activeInHierarchy;
			if (up != null)
				up.children.Remove (this);
			up = p;
			if (p != null)
				p.children.Add (this);
			if (worldPositionStays)
				position = w;
			Host.Activated (gameObject, was);
		}
		public Vector3 lossyScale { get { return up == null ? localScale : Vector3.Scale (up.lossyScale, localScale); } }
		// world position follows the parent chain (its positions and scales)
		public Vector3 position {
			// World position here follows parent positions and scales but ignores rotation,
			// whereas Unity also rotates the offset by the parents' rotations.
			get { return up == null ? localPosition : up.position + Vector3.Scale (up.lossyScale, localPosition); }
			set {
				if (up == null) {
					localPosition = value;
					return;
				}
				Vector3 d = value - up.position, s = up.lossyScale;
				localPosition = new Vector3 (s.x == 0 ? d.x : d.x / s.x, s.y == 0 ? d.y : d.y / s.y, s.z == 0 ? d.z : d.z / s.z);
			}
		}
		public Transform Find (string path) {
			Transform t = this;
			foreach (string n in path.Split ('/')) {
				t = t.children.Find (c => c.name == n);
				if (t == null)
					return null;
			}
			return t;
		}
		public Transform FindChild (string name) {
			return Find (name);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchorMin;
		public Vector2 anchorMax;
		public Vector2 anchoredPosition;
	}
}
