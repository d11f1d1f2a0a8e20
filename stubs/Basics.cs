// Stand-in for Unity's value types and small services (Vector2, Vector3, Quaternion, Color,
// Bounds, Mathf, Random, Debug, PlayerPrefs, Resources, TextAsset): only the members that the
// game's scripts and the example call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;
		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}
		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 (v.x, v.y);
		}
		public static Vector2 operator * (Vector2 v, float d) {
			return new Vector2 (v.x * d, v.y * d);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public Vector3 (float x, float y) : this (x, y, 0) {
		}
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this / m : new Vector3 ();
			}
		}
		public static Vector3 Scale (Vector3 a, Vector3 b) {
			return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}
		public static Vector3 operator / (Vector3 a, float d) {
			return new Vector3 (a.x / d, a.y / d, a.z / d);
		}
	}

	public struct Quaternion {
		/// <summary>
		/// Quaternion.identity is an empty value with no fields here, unlike Unity, whose identity
		/// is the rotation (0, 0, 0, 1).
		/// </summary>
		public static Quaternion identity { get { return new Quaternion (); } }
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;
		public Color (float r, float g, float b) : this (r, g, b, 1) {
		}
		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color white { get { return new Color (1, 1, 1); } }
	}

	public struct Bounds {
		public Vector3 extents;
	}

	public static class Mathf {
		public static float Ceil (float f) {
			return (float)Math.Ceiling (f);
		}
	}

	public static class Random {
		static System.Random generator = new System.Random ();
		public static void InitState (int seed) {
			generator = new System.Random (seed);
		}
		// max excluded; min when max <= min
		public static int Range (int min, int max) {
			return max <= min ? min : generator.Next (min, max);
		}
		/// <summary>
		/// Values come from NextDouble, so 1 is never returned here, unlike Unity, whose
		/// Random.value includes both 0 and 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble (); } }
	}

	public static class Debug {
		public static void Log (object message) {
			// The message only goes to standard error here, not to Unity's Console window and
			// player log.
			Console.Error.WriteLine (message);
		}
	}

	// kept in a file, so that a new start reads what the last one saved; the file's path is a
	// setting (PLAYERPREFS, else PlayerPrefs.txt in the working folder)
	public static class PlayerPrefs {
		public static string path = Environment.GetEnvironmentVariable ("PLAYERPREFS") ?? "PlayerPrefs.txt";
		internal static string loaded;
		static readonly Dictionary<string, string> values = new Dictionary<string, string> ();

		static Dictionary<string, string> Values () {
			if (loaded != path) {
				loaded = path;
				values.Clear ();
				if (File.Exists (path))
					foreach (string line in File.ReadAllLines (path)) {
						int t = line.IndexOf ('\t');
						if (t > 0)
							values [line.Substring (0, t)] = line.Substring (t + 1);
					}
			}
			return values;
		}
		public static string GetString (string key) {
			string v;
			return Values ().TryGetValue (key, out v) ? v : "";
		}
		public static void SetString (string key, string value) {
			Values () [key] = value;
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> kv in values)
				lines.Add (kv.Key + "\t" + kv.Value);
			// Each set rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
			// on PlayerPrefs.Save or when the application quits.
			File.WriteAllLines (path, lines);
		}
		public static void DeleteAll () {
			Values ().Clear ();
			File.Delete (path);
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	// the resources are the build output's Resources/<path>.txt
	public static class Resources {
		public static Object Load (string path) {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists (file))
				return null;
			return new TextAsset { name = Path.GetFileName (path), text = File.ReadAllText (file) };
		}
	}
}
