// Stand-in for Unity's 2D physics, plain: box colliders in world space; gravity moves the
// bodies that are not kinematic, and they land on colliders that are not triggers;
// OnTriggerEnter2D and OnCollisionEnter2D once per new contact, to each collider's own object;
// a pair counts only when one of its colliders belongs to a Rigidbody2D (on its object or a
// parent). No other physics. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Simulate runs on the live components and moves each body whose object is active and which is
	/// not kinematic: it adds gravity to the body's velocity, moves the body by that velocity,
	/// lifts it onto the top of any solid box it came down onto during the step, and stops its
	/// fall. It then compares trigger overlaps and landings with those of the previous step, kept
	/// in static lists, and sends each new one once. OverlapCircleAll and RaycastAll test the same
	/// axis-aligned boxes, which BoxCollider2D builds from position, scale and offset.
	/// </summary>
	public class Collider2D : Behaviour {
		public bool isTrigger;
		internal virtual void Box (out Vector2 min, out Vector2 max) {
			min = max = transform.position;
		}
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D> ();
					if (b != null)
						return b;
				}
				return null;
			}
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 offset;
		public Vector2 size = new Vector2 (1, 1);
		internal override void Box (out Vector2 min, out Vector2 max) {
			Vector3 p = transform.position, s = transform.lossyScale;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hx = Math.Abs (size.x * s.x) / 2, hy = Math.Abs (size.y * s.y) / 2;
			min = new Vector2 (cx - hx, cy - hy);
			max = new Vector2 (cx + hx, cy + hy);
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public float distance;
	}

	/// <summary>
	/// This stub's Collision2D carries nothing, unlike Unity's, which reports the other collider,
	/// the contact points and the relative velocity.
	/// </summary>
	public class Collision2D {
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2 (0, -9.81f);
		static List<KeyValuePair<Collider2D, Collider2D>> touching = new List<KeyValuePair<Collider2D, Collider2D>> ();
		static List<KeyValuePair<Collider2D, Collider2D>> landed = new List<KeyValuePair<Collider2D, Collider2D>> ();

		static List<Collider2D> Colliders (IEnumerable<Component> live) {
			List<Collider2D> l = new List<Collider2D> ();
			foreach (Component c in live) {
				Collider2D k = c as Collider2D;
				if (k != null && k.enabled && k.gameObject.activeInHierarchy)
					l.Add (k);
			}
			return l;
		}
		static bool Overlap (Collider2D a, Collider2D b) {
			Vector2 a0, a1, b0, b1;
			a.Box (out a0, out a1);
			b.Box (out b0, out b1);
			return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y;
		}

		internal static void Simulate (float dt, List<Component> live) {
			List<Collider2D> all = Colliders (live);
			Rigidbody2D[] owner = all.ConvertAll (c => c.attachedRigidbody).ToArray ();
			List<KeyValuePair<Collider2D, Collider2D>> lands = new List<KeyValuePair<Collider2D, Collider2D>> ();
			foreach (Component c in live) {
				Rigidbody2D body = c as Rigidbody2D;
				if (body == null || body.isKinematic || !c.gameObject.activeInHierarchy)
					continue;
				body.velocity = new Vector2 (body.velocity.x + gravity.x * body.gravityScale * dt, body.velocity.y + gravity.y * body.gravityScale * dt);
				List<Collider2D> own = new List<Collider2D> ();
				for (int j = 0; j < all.Count; j++)
					if (owner [j] == body && !all [j].isTrigger)
						own.Add (all [j]);
				float[] before = new float[own.Count];
				for (int i = 0; i < own.Count; i++) {
					Vector2 min, max;
					own [i].Box (out min, out max);
					before [i] = min.y;
				}
				Transform t = body.transform;
				t.position = t.position + (Vector3)(body.velocity * dt);
				float lift = 0;
				for (int i = 0; i < own.Count; i++) {
					Vector2 a0, a1;
					own [i].Box (out a0, out a1);
					for (int j = 0; j < all.Count; j++) {
						Collider2D other = all [j];
						Vector2 b0, b1;
						if (other.isTrigger || owner [j] == body)
							continue;
						other.Box (out b0, out b1);
						if (a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && before [i] >= b1.y - 1e-3f) {
							lift = Math.Max (lift, b1.y - a0.y);
							lands.Add (new KeyValuePair<Collider2D, Collider2D> (own [i], other));
						}
					}
				}
				if (lift > 0) {
					t.position = t.position + new Vector3 (0, lift);
					if (body.velocity.y < 0)
						body.velocity = new Vector2 (body.velocity.x, 0);
				}
			}
			List<KeyValuePair<Collider2D, Collider2D>> now = new List<KeyValuePair<Collider2D, Collider2D>> ();
			for (int i = 0; i < all.Count; i++) {
				Collider2D a = all [i];
				if (owner [i] == null)
					continue;
				for (int j = 0; j < all.Count; j++) {
					Collider2D b = all [j];
					// a pair of two bodies is taken once
					if (owner [j] == owner [i] || (!a.isTrigger && !b.isTrigger) || (owner [j] != null && j < i))
						continue;
					if (Overlap (a, b))
						now.Add (new KeyValuePair<Collider2D, Collider2D> (a, b));
				}
			}
			Tell (now, touching, "OnTriggerEnter2D");
			Tell (lands, landed, "OnCollisionEnter2D");
			touching = now;
			landed = lands;
		}
		static void Tell (List<KeyValuePair<Collider2D, Collider2D>> now, List<KeyValuePair<Collider2D, Collider2D>> before, string message) {
			bool trigger = message == "OnTriggerEnter2D";
			foreach (KeyValuePair<Collider2D, Collider2D> p in now) {
				if (before.Contains (p))
					continue;
				foreach (Collider2D c in new Collider2D[] { p.Key, p.Value }) {
					Collider2D other = c == p.Key ? p.Value : p.Key;
					if (!c.enabled || !other.enabled || !c.gameObject.activeInHierarchy)
						continue;
					if (trigger)
						Host.Send (c.gameObject, message, other);
					else
						Host.Send (c.gameObject, message, new Collision2D ());
				}
			}
		}

		public static Collider2D[] OverlapCircleAll (Vector2 point, float radius) {
			List<Collider2D> l = new List<Collider2D> ();
			foreach (Collider2D c in Colliders (Host.Live ())) {
				Vector2 min, max;
				c.Box (out min, out max);
				float dx = point.x - Math.Max (min.x, Math.Min (point.x, max.x));
				float dy = point.y - Math.Max (min.y, Math.Min (point.y, max.y));
				if (dx * dx + dy * dy <= radius * radius)
					l.Add (c);
			}
			return l.ToArray ();
		}

		// the hits along the ray, nearest first; a collider around the origin is hit at 0
		public static RaycastHit2D[] RaycastAll (Vector2 origin, Vector2 direction, float distance) {
			Vector3 d = ((Vector3)direction).normalized;
			List<RaycastHit2D> l = new List<RaycastHit2D> ();
			foreach (Collider2D c in Colliders (Host.Live ())) {
				Vector2 min, max;
				c.Box (out min, out max);
				float near = 0, far = distance;
				if (Slab (origin.x, d.x, min.x, max.x, ref near, ref far) && Slab (origin.y, d.y, min.y, max.y, ref near, ref far))
					l.Add (new RaycastHit2D { collider = c, distance = near });
			}
			l.Sort ((a, b) => a.distance.CompareTo (b.distance));
			return l.ToArray ();
		}
		static bool Slab (float o, float d, float min, float max, ref float near, ref float far) {
			if (Math.Abs (d) < 1e-6f)
				return o >= min && o <= max;
			float t0 = (min - o) / d, t1 = (max - o) / d;
			near = Math.Max (near, Math.Min (t0, t1));
			far = Math.Min (far, Math.Max (t0, t1));
			return near <= far;
		}
	}
}
