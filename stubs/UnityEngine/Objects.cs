// Stand-in for the Unity engine, not the engine: game objects, components and the player loop that
// the game's scripts call, written from those calls, so that the scripts run unchanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>A destroyed component is removed at the end of the frame.</summary>
		public static void Destroy (Object obj) {
			PlayerLoop.destroyed.Add ((Component)obj);
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			PlayerLoop.objects.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		/// <summary>Finds an object active in the hierarchy by its name.</summary>
		public static GameObject Find (string name) {
			return PlayerLoop.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	/// <summary>A child keeps its offset from its parent when the parent moves.</summary>
	public class Transform : Component {
		private Vector3 localPosition;
		private Transform parentTransform;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform = value;
				position = world;
			}
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		/// <summary>Calls the named method after that many seconds of game time.</summary>
		public void Invoke (string methodName, float time) {
			PlayerLoop.invokes.Add ((Time.now + time, this, methodName));
		}

		public static void print (object message) {
			Console.WriteLine (message);
		}

		internal void Call (string methodName) {
			GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
		}
	}

	/// <summary>
	/// The player loop that the host drives: one Frame runs one frame as Unity does. Start runs
	/// once before a behaviour's first Update, then Update on each active behaviour, then the
	/// Invokes that have come due, then the Destroys.
	/// </summary>
	public static class PlayerLoop {
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(double due, MonoBehaviour behaviour, string methodName)> invokes = new List<(double, MonoBehaviour, string)> ();
		internal static readonly List<Component> destroyed = new List<Component> ();

		/// <summary>Empties the world, for a new scene.</summary>
		public static void Clear () {
			objects.Clear ();
			invokes.Clear ();
			destroyed.Clear ();
			Time.now = 0;
			Input.Release ();
		}

		public static void Frame (float seconds) {
			Time.deltaTime = seconds;
			Time.now += seconds;
			foreach (MonoBehaviour behaviour in Active ()) {
				if (!behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					behaviour.Call ("Start");
				}
			}
			foreach (MonoBehaviour behaviour in Active ()) {
				if (behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.Call ("Update");
				}
			}
			var due = invokes.Where (i => i.due <= Time.now).OrderBy (i => i.due).ToList ();
			invokes.RemoveAll (i => i.due <= Time.now);
			foreach (var invoke in due) {
				if (invoke.behaviour.gameObject.components.Contains (invoke.behaviour)) {
					invoke.behaviour.Call (invoke.methodName);
				}
			}
			foreach (Component component in destroyed) {
				component.gameObject.components.Remove (component);
			}
			destroyed.Clear ();
			Input.Release ();
		}

		private static List<MonoBehaviour> Active () {
			return objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
		}
	}

	public static class Time {
		internal static double now;
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
	}

	public static class Input {
		private static bool clicked;
		/// <summary>In pixels from the bottom left of the screen.</summary>
		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && clicked;
		}

		/// <summary>The host's click, seen in the next frame only.</summary>
		public static void Click (float x, float y) {
			mousePosition = new Vector3 (x, y, 0);
			clicked = true;
		}

		internal static void Release () {
			clicked = false;
		}
	}
}
