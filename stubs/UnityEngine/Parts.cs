// Stand-in for the Unity engine, not the engine: renderer, camera, sound, saved settings, text and
// the math that the game's scripts call, written from those calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 size;
	}

	/// <summary>Draws nothing; the art is a blank placeholder of a size.</summary>
	public class Renderer : Component {
		public Vector3 spriteSize = new Vector3 (1, 1, 0);

		/// <summary>
		/// Here bounds is the sprite size times the object's own localScale only, ignoring
		/// rotation, the parents' scale and position; Unity's Renderer.bounds is the world-space
		/// box, with a centre.
		/// </summary>
		public Bounds bounds {
			get {
				Vector3 scale = transform.localScale;
				return new Bounds { size = new Vector3 (spriteSize.x * scale.x, spriteSize.y * scale.y, spriteSize.z * scale.z) };
			}
		}
	}

	/// <summary>An orthographic camera over a screen of pixelWidth by pixelHeight pixels.</summary>
	public class Camera : Component {
		public float orthographicSize = 5;
		public int pixelWidth;
		public int pixelHeight;

		/// <summary>
		/// This stub returns the camera of the first active object that has one, whatever its tag,
		/// unlike Unity, which returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get { return PlayerLoop.objects.Where (o => o.activeInHierarchy).Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null); }
		}

		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public Vector3 ScreenToWorldPoint (Vector3 pixels) {
			Vector3 centre = transform.position;
			return new Vector3 (centre.x + (pixels.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
				centre.y + (pixels.y / pixelHeight - 0.5f) * 2f * orthographicSize, centre.z + pixels.z);
		}
	}

	public class AudioClip : Object {
	}

	/// <summary>The speaker's stand-in: Play prints the clip's name.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;

		public void Play () {
			Console.WriteLine ("sound: " + clip.name);
		}
	}

	/// <summary>Kept in a small key=value file, so that values last between launches.</summary>
	public static class PlayerPrefs {
		public static string path = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");

		public static int GetInt (string key, int defaultValue = 0) {
			return Read ().TryGetValue (key, out string value) ? int.Parse (value) : defaultValue;
		}

		public static void SetInt (string key, int value) {
			Dictionary<string, string> values = Read ();
			values[key] = value.ToString ();
			File.WriteAllLines (path, values.Select (v => v.Key + "=" + v.Value));
		}

		private static Dictionary<string, string> Read () {
			if (!File.Exists (path)) {
				return new Dictionary<string, string> ();
			}
			return File.ReadAllLines (path).Select (l => l.Split ('=', 2)).Where (p => p.Length == 2).ToDictionary (p => p[0], p => p[1]);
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

		public static Vector3 back { get { return new Vector3 (0, 0, -1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp (t, 0f, 1f);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			float half = angle * MathF.PI / 360f;
			float s = MathF.Sin (half) / MathF.Sqrt (axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			return new Quaternion (axis.x * s, axis.y * s, axis.z * s, MathF.Cos (half));
		}

		/// <summary>Lerps along the shorter way and normalizes the result.</summary>
		public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp (t, 0f, 1f);
			float side = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion (a.x + (side * b.x - a.x) * t, a.y + (side * b.y - a.y) * t,
				a.z + (side * b.z - a.z) * t, a.w + (side * b.w - a.w) * t);
			float length = MathF.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion (q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	public static class Mathf {
		public const float PI = MathF.PI;

		public static float Sin (float f) {
			return MathF.Sin (f);
		}

		public static float Cos (float f) {
			return MathF.Cos (f);
		}
	}

	public static class Random {
		private static readonly System.Random generator = new System.Random ();

		/// <summary>The upper bound is excluded.</summary>
		public static int Range (int min, int max) {
			return generator.Next (min, max);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}
}
